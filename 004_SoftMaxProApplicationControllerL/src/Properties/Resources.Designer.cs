namespace SoftMaxPro.ApplicationController.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SoftMaxPro.ApplicationController.Properties.Resources", typeof(Resources).Assembly);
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
        
        /// <summary>
        ///   The folder under the common application data folder that holds the maintenance-key files.
        /// </summary>
        internal static string Multimode {
            get {
                return ResourceManager.GetString("Multimode", resourceCulture);
            }
        }
        
        internal static string UnexpectedErrorOccuredDatabaseBasedGxPPlugin {
            get {
                return ResourceManager.GetString("UnexpectedErrorOccuredDatabaseBasedGxPPlugin", resourceCulture);
            }
        }
        
        internal static string UnexpectedErrorOccuredDefaultGxPPlugin {
            get {
                return ResourceManager.GetString("UnexpectedErrorOccuredDefaultGxPPlugin", resourceCulture);
            }
        }
        
        internal static string UserChoiceMadeInvalid {
            get {
                return ResourceManager.GetString("UserChoiceMadeInvalid", resourceCulture);
            }
        }
    }
}
