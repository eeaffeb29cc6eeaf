namespace GALRARIX.DeviceDetection
{
    /// <summary>
    /// Adapter class that adapts data from Plugin Manager for consumption by client applications.
    /// </summary>
    public class AvailablePlugins
    {   
        /// <summary>
        /// Filled from the plugin assembly's version; DeviceVersion currently holds the same value.
        /// </summary>
        public string AssemblyVersion { get; internal set; }
        
        public string NameAndLocation { get; internal set; }
        
        public string BaseName { get; internal set; }
        
        public string DeviceVersion { get; internal set; }
        
        /// <summary>
        /// Set to an empty string and Loaded to true for every entry the manager reports, since it
        /// only lists plugins that loaded.
        /// </summary>
        public string Error { get; internal set; }
        
        public bool Loaded { get; internal set; }
    }
}
