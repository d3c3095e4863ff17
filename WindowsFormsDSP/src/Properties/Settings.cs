namespace WindowsFormsDSP.Properties
{
    /// <summary>
    /// Application settings (App.config); aliased as Config by CommDevices and HelperSerial.
    /// </summary>
    internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Address the network scan goes to (port 8002). A loopback address (127.x.x.x) also gives
        /// the loopback card a helper, so a device on this machine is found.
        /// </summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("255.255.255.255")]
        public string ScanAddress
        {
            get { return (string)this["ScanAddress"]; }
        }
    }
}
