namespace GALRARIX.Import.FileBased.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GALRARIX.Import.FileBased.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static string ConfigKey_LastImportLocation {
            get {
                return ResourceManager.GetString("ConfigKey_LastImportLocation", resourceCulture);
            }
        }
        
        internal static string FileDoesNotExist {
            get {
                return ResourceManager.GetString("FileDoesNotExist", resourceCulture);
            }
        }
        
        internal static string FileImportOperation_OperationName {
            get {
                return ResourceManager.GetString("FileImportOperation_OperationName", resourceCulture);
            }
        }
        
        internal static string FileImportParameterError {
            get {
                return ResourceManager.GetString("FileImportParameterError", resourceCulture);
            }
        }
        
        internal static string ParserNotFoundError {
            get {
                return ResourceManager.GetString("ParserNotFoundError", resourceCulture);
            }
        }
        
        internal static string UnexpectedErrorDuringImport {
            get {
                return ResourceManager.GetString("UnexpectedErrorDuringImport", resourceCulture);
            }
        }
    }
}
