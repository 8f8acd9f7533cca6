namespace QualaTix.Properties
{
    /// <summary>
    /// The program's user settings. Temp is only read and written back at start, so that a damaged
    /// user.config is found and replaced.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Temp
        {
            get { return ((string)(this["Temp"])); }
            set { this["Temp"] = value; }
        }
    }
}
