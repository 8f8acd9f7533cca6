/*
 * Wraps a WPF WebBrowser that shows a map page so a view model can drive it through bindings.
 * Setting MapUrl navigates, and setting ExecuteScript runs script once the page has reported,
 * through the scripting bridge object, that it finished loading. The bridge's load callback sets
 * IsMapLoaded and replays any pending ExecuteScript. Its destination callback parses the page's
 * string into DestinationInfoEventArgs, stores it in a property and raises OnGetDestinationInfo.
 * Unloading detaches the bridge handlers and disposes the browser.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Security.Permissions;
using System.Security.Policy;
using QualaTix.Common;

namespace QualaTix.CustomControl
{
    /// <summary>
    /// MvvmWebBrowser.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MvvmWebBrowser : UserControl
    {
        #region Event Declare

        public event EventHandler<DestinationInfoEventArgs> OnGetDestinationInfo;

        #endregion

        #region Dependency Property

        /// <summary>
        /// Binds two-way by default, so the bound view-model value turns true when the page signals
        /// load; ExecuteScriptChanged runs nothing while it is false.
        /// </summary>
        public static readonly DependencyProperty IsMapLoadedProperty = DependencyProperty.Register("IsMapLoaded", typeof(bool), typeof(MvvmWebBrowser), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public bool IsMapLoaded
        {
            get { return (bool)this.GetValue(IsMapLoadedProperty); }
            set { this.SetValue(IsMapLoadedProperty, value); }
        }

        public static readonly DependencyProperty MapUrlProperty = DependencyProperty.Register("MapUrl", typeof(string), typeof(MvvmWebBrowser), new PropertyMetadata(string.Empty, new PropertyChangedCallback(MapUrlChanged)));
        public string MapUrl
        {
            get { return (string)this.GetValue(MapUrlProperty); }
            set { this.SetValue(MapUrlProperty, value); }
        }

        /// <summary>
        /// A script runs only when the value changes, because WPF skips the callback for an equal
        /// value, so setting the same string twice does not run it again.
        /// </summary>
        public static readonly DependencyProperty ExecuteScriptProperty = DependencyProperty.Register("ExecuteScript", typeof(string), typeof(MvvmWebBrowser), new PropertyMetadata(new PropertyChangedCallback(ExecuteScriptChanged)));
        public string ExecuteScript
        {
            get { return (string)this.GetValue(ExecuteScriptProperty); }
            set { this.SetValue(ExecuteScriptProperty, value); }
        }
        
        /// <summary>
        /// Holds the most recently parsed destination so it can be read through a binding as well
        /// as through the event.
        /// </summary>
        public static readonly DependencyProperty DestinationInfoEventArgsProperty = DependencyProperty.Register("DestinationInfoEventArgs", typeof(DestinationInfoEventArgs), typeof(MvvmWebBrowser), new PropertyMetadata(null));
        public DestinationInfoEventArgs DestinationInfoEventArgs
        {
            get { return (DestinationInfoEventArgs)this.GetValue(DestinationInfoEventArgsProperty); }
            set { this.SetValue(DestinationInfoEventArgsProperty, value); }
        }

        private static void MapUrlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as MvvmWebBrowser;
            // A null or empty URL is ignored, so clearing the binding does not navigate the
            // browser.
            if (e.NewValue == null) return;
            if (string.IsNullOrEmpty(e.NewValue.ToString())) return;
            control.webMap.Navigate(e.NewValue.ToString());
        }

        private static void ExecuteScriptChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as MvvmWebBrowser;
            if (e.NewValue == null) return;
            if (string.IsNullOrEmpty(e.NewValue.ToString())) return;
            // A script set before load is not lost here: it stays in the property and the load
            // handler runs it.
            if (!control.IsMapLoaded) return;

            control.ExecuteJavaScript(control.webMap, e.NewValue.ToString());
        }

        #endregion

        /// <summary>
        /// Exposed to the page through ObjectForScripting, so page script calls its methods to
        /// signal load and to send destinations.
        /// </summary>
        public RecevieJavaScriptFuntion recevieJavaScriptFuntion;

        #region Constructor

        public MvvmWebBrowser()
        {
            this.InitializeComponent();
            // Runs on every construction, but the registry value is only written when none exists
            // yet.
            SetBrowserEmulation();

            recevieJavaScriptFuntion = new RecevieJavaScriptFuntion();
            recevieJavaScriptFuntion.OnLoadedEnd += RecevieJavaScriptFuntion_OnLoadedEnd;
            recevieJavaScriptFuntion.OnGetDestinationData += RecevieJavaScriptFuntion_OnGetDestinationData;

            webMap.ObjectForScripting = recevieJavaScriptFuntion;
        }
        #endregion

        private void webMap_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Reaches the underlying COM browser through the non-public ActiveXInstance property;
            // setting Silent stops it from showing script error dialogs on each navigation.
            dynamic fiComWebBrowser = webMap.GetType().InvokeMember("ActiveXInstance", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null, webMap, new object[] { });
            fiComWebBrowser.Silent = true;
        }

        private void RecevieJavaScriptFuntion_OnLoadedEnd(object sender, EventArgs e)
        {
            // Set before any script runs, so ExecuteScript changes made from here on pass the load
            // check.
            IsMapLoaded = true;

            // Hides the page's scrollbars by setting overflow to hidden on the root element.
            this.webMap.InvokeScript("execScript", new object[] { "document.documentElement.style.overflow ='hidden'", "JavaScript" });

            if (!string.IsNullOrEmpty(ExecuteScript))
                ExecuteJavaScript(webMap, ExecuteScript);
        }

        private void RecevieJavaScriptFuntion_OnGetDestinationData(object sender, EventArgs e)
        {
            // The bridge passes the raw page string as the sender, so ToString recovers it; the
            // DestinationInfoEventArgs constructor parses it and throws if there are too few
            // segments.
            string strValue = sender.ToString();
            this.DestinationInfoEventArgs = new DestinationInfoEventArgs(strValue);

            OnGetDestinationInfo?.Invoke(this, this.DestinationInfoEventArgs);
        }

        private void ExecuteJavaScript(WebBrowser web, string script)
        {
            if (string.IsNullOrEmpty(script))
                return;

            try
            {
                Logger.Debug("ExecuteJavaScript : {0}", script);
                // The call returns before the script runs, because the work is queued on a task
                // and marshalled back to the UI dispatcher; the surrounding try/catch covers only
                // the scheduling, so errors from InvokeScript surface on the task.
                Task.Factory.StartNew(() =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        web.InvokeScript("execScript", new object[] { script, "JavaScript" });
                    });
                });
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            recevieJavaScriptFuntion.OnLoadedEnd -= RecevieJavaScriptFuntion_OnLoadedEnd;
            recevieJavaScriptFuntion.OnGetDestinationData -= RecevieJavaScriptFuntion_OnGetDestinationData;

            webMap.Dispose();
        }

        private void SetBrowserEmulation()
        {
            // Per-user key, keyed by executable name, created if it does not exist.
            string srtKeyPath = @"SOFTWARE\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";
            string strAppName = System.Diagnostics.Process.GetCurrentProcess().ProcessName + ".exe";
            int intIEVersion = 0;
            try
            {
                using (RegistryKey oBrowserKeys = Registry.CurrentUser.CreateSubKey(srtKeyPath))
                {
                    using (RegistryKey oIEKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer"))
                    {
                        // The value is chosen by the major-version prefix, so "11.0.x" gives 11001
                        // and "9.x" gives 9999. An unlisted version leaves 0 and nothing is
                        // written. A missing key or value throws, and the catch below prints the
                        // message.
                        string svcVersion = oIEKey.GetValue("svcVersion").ToString();
                        if (svcVersion.StartsWith("11."))
                            intIEVersion = 11001;
                        else if (svcVersion.StartsWith("10."))
                            intIEVersion = 10001;
                        else if (svcVersion.StartsWith("9."))
                            intIEVersion = 9999;
                        else
                        {
                            Logger.Debug("현재 시스템에는 Internet Explorer 11이 설치되어 있지 않습니다.");
                            intIEVersion = 0;
                        }

                        if (intIEVersion > 0)
                        {
                            // An existing value for this executable is never overwritten.
                            if (oBrowserKeys.GetValue(strAppName) == null)
                                oBrowserKeys.SetValue(strAppName, intIEVersion, RegistryValueKind.DWord);
                        }

                        oIEKey.Close();
                    }

                    oBrowserKeys.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

    }
}
