namespace MeldaRo.Properties
{
    /// <summary>
    /// The program's settings (MeldaRo.exe.config); a test or a user config may change them.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://service.example:5002")]
        public string ServerURL
        {
            get { return ((string)(this["ServerURL"])); }
            set { this["ServerURL"] = value; }
        }
    }
}
