/*
 * COM-visible bridge that the map page calls into. GetLoadEnd marks loading as done and raises
 * OnLoadedEnd. GetDestinationInMap forwards the page's destination string as the event sender,
 * with null event arguments.
 */
using System;
using System.Security.Permissions;
using System.Windows.Controls;
using System.Runtime.InteropServices;

namespace QualaTix.CustomControl
{
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class RecevieJavaScriptFuntion
    {
        public event EventHandler OnLoadedEnd;
        public event EventHandler OnGetDestinationData;

        public bool IsLoadedEnd { get; set; }

        public void GetLoadEnd()
        {
            this.IsLoadedEnd = true;
            this.OnLoadedEnd?.Invoke(this, null);
        }

        public void GetDestinationInMap(string data)
        {
            this.OnGetDestinationData?.Invoke(data, null);
        }
    }


}
