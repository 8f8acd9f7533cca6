namespace QualaTix.ViewModels.Properties
{
    /// <summary>
    /// The view models' message texts, read from Resources.resx beside this file.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    // The manager is created once, on first use. Its name must match the embedded
                    // .resx manifest name, or every lookup below fails.
                    resourceMan = new global::System.Resources.ResourceManager("QualaTix.ViewModels.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// While Culture is null, lookups use the current UI culture. A key missing from the .resx
        /// returns null.
        /// </summary>
        internal static string SystemErrorMessage => ResourceManager.GetString("SystemErrorMessage", Culture);

        internal static string ExcelSaveError => ResourceManager.GetString("ExcelSaveError", Culture);

        internal static string NetworkErrorMessage => ResourceManager.GetString("NetworkErrorMessage", Culture);
    }
}
