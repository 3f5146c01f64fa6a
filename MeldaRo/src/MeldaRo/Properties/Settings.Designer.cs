namespace MeldaRo.Properties
{
    /// <summary>
    /// The program's settings, read from the running exe's config; a test may change them.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://service.example:5002")]
        public string ServerURL
        {
            get { return ((string)(this["ServerURL"])); }
        }
    }
}
