namespace QualaTix.Views.Properties
{
    /// <summary>
    /// The views' user settings: window places and sizes, the on-screen keyboard, the widget and
    /// the order-list layout. All are written back by the views, so all are user-scoped.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsUpgrade
        {
            get { return ((bool)(this["IsUpgrade"])); }
            set { this["IsUpgrade"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("VirtualKeyboard.exe")]
        public string VirtualKeyboardName
        {
            get { return ((string)(this["VirtualKeyboardName"])); }
            set { this["VirtualKeyboardName"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("800")]
        public int VirtualKeyboardWidth
        {
            get { return ((int)(this["VirtualKeyboardWidth"])); }
            set { this["VirtualKeyboardWidth"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        public int VirtualKeyboardHeight
        {
            get { return ((int)(this["VirtualKeyboardHeight"])); }
            set { this["VirtualKeyboardHeight"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsMainWindowMaximized
        {
            get { return ((bool)(this["IsMainWindowMaximized"])); }
            set { this["IsMainWindowMaximized"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double MainWindowLeft
        {
            get { return ((double)(this["MainWindowLeft"])); }
            set { this["MainWindowLeft"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double MainWindowTop
        {
            get { return ((double)(this["MainWindowTop"])); }
            set { this["MainWindowTop"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double MainWindowWidth
        {
            get { return ((double)(this["MainWindowWidth"])); }
            set { this["MainWindowWidth"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double MainWindowHeight
        {
            get { return ((double)(this["MainWindowHeight"])); }
            set { this["MainWindowHeight"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsUseWidget
        {
            get { return ((bool)(this["IsUseWidget"])); }
            set { this["IsUseWidget"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double WidgetWindowTop
        {
            get { return ((double)(this["WidgetWindowTop"])); }
            set { this["WidgetWindowTop"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double WidgetWindowLeft
        {
            get { return ((double)(this["WidgetWindowLeft"])); }
            set { this["WidgetWindowLeft"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OrderListColumnSetting
        {
            get { return ((string)(this["OrderListColumnSetting"])); }
            set { this["OrderListColumnSetting"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsOrderListNumberDescending
        {
            get { return ((bool)(this["IsOrderListNumberDescending"])); }
            set { this["IsOrderListNumberDescending"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("14")]
        public int OrderListContentFontSize
        {
            get { return ((int)(this["OrderListContentFontSize"])); }
            set { this["OrderListContentFontSize"] = value; }
        }
    }
}
