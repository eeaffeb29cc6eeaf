namespace Pellalin.ImageProcessingClientTestApp.Properties
{
    /// <summary>
    /// Application settings of the test program: the port of the imaging server to connect to.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// The imaging server (041's RemoteImageEngine) listens on port 9080.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("9080")]
        public int ServerConnectionPort
        {
            get
            {
                return ((int)(this["ServerConnectionPort"]));
            }
            set
            {
                this["ServerConnectionPort"] = value;
            }
        }
    }
}
