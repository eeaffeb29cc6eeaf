namespace GALRARIX.GxPDefault.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GALRARIX.GxPDefault.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string DataFileExtension {
            get {
                return ResourceManager.GetString("DataFileExtension", resourceCulture);
            }
        }
        
        internal static string DataFileExtensionDescription {
            get {
                return ResourceManager.GetString("DataFileExtensionDescription", resourceCulture);
            }
        }
        
        internal static string LegacyDataFileExtension {
            get {
                return ResourceManager.GetString("LegacyDataFileExtension", resourceCulture);
            }
        }
        
        internal static string LegacyDataFileExtensionDescription {
            get {
                return ResourceManager.GetString("LegacyDataFileExtensionDescription", resourceCulture);
            }
        }
        
        internal static string LegacyProtocolFileExtension {
            get {
                return ResourceManager.GetString("LegacyProtocolFileExtension", resourceCulture);
            }
        }
        
        internal static string LegacyProtocolFileExtensionDescription {
            get {
                return ResourceManager.GetString("LegacyProtocolFileExtensionDescription", resourceCulture);
            }
        }
        
        internal static string PluginName {
            get {
                return ResourceManager.GetString("PluginName", resourceCulture);
            }
        }
        
        internal static string ProtocolFileExtension {
            get {
                return ResourceManager.GetString("ProtocolFileExtension", resourceCulture);
            }
        }
        
        internal static string ProtocolFileExtensionDescription {
            get {
                return ResourceManager.GetString("ProtocolFileExtensionDescription", resourceCulture);
            }
        }
    }
}
