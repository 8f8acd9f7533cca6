/*
 * Exposes the core's extra charge collection for a list window.
 */
using System.Collections.ObjectModel;

using QualaTix.Core;
using QualaTix.Models;
using QualaTix.Common;

namespace QualaTix.ViewModels
{
    public class ExtraChargeListWindowVM : BaseViewModel
    {
        ObservableCollection<ExtraChargeInfo> _CompanyExtraCharge;
        public ObservableCollection<ExtraChargeInfo> CompanyExtraCharge
        {
            get { return _CompanyExtraCharge; }
            set { _CompanyExtraCharge = value; OnPropertyChanged("CompanyExtraCharge"); }
        }

        public ExtraChargeListWindowVM()
        {
            // An empty core collection leaves the property null. Otherwise it holds the same
            // collection object, so later changes in the core show in the window.
            if (BrideVexCore.Instance.ExtraCharge.Count > 0)
                CompanyExtraCharge = BrideVexCore.Instance.ExtraCharge;
        }

    }
}
