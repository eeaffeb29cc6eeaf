namespace SoftMaxPro.Import.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SoftMaxPro.Import.Properties.Resources", typeof(Resources).Assembly);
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
        internal static string ImportButtonPlateFormatTooltip {
            get {
                return ResourceManager.GetString("ImportButtonPlateFormatTooltip", resourceCulture);
            }
        }
        
        internal static string ImportButtonXMLTooltip {
            get {
                return ResourceManager.GetString("ImportButtonXMLTooltip", resourceCulture);
            }
        }
        
        internal static string ImportCommand_NoGxPPermission_Message {
            get {
                return ResourceManager.GetString("ImportCommand_NoGxPPermission_Message", resourceCulture);
            }
        }
        
        internal static string ImportCommand_NotLicensed_Message {
            get {
                return ResourceManager.GetString("ImportCommand_NotLicensed_Message", resourceCulture);
            }
        }
        
        internal static string ImportCommand_NotPermitted_Message {
            get {
                return ResourceManager.GetString("ImportCommand_NotPermitted_Message", resourceCulture);
            }
        }
        
        internal static string SmpImportOperation_Text {
            get {
                return ResourceManager.GetString("SmpImportOperation_Text", resourceCulture);
            }
        }
        
        internal static string SmpImportOperationt_Failed_Text {
            get {
                return ResourceManager.GetString("SmpImportOperationt_Failed_Text", resourceCulture);
            }
        }
        
        internal static string SoftMaxProImportCaption {
            get {
                return ResourceManager.GetString("SoftMaxProImportCaption", resourceCulture);
            }
        }
    }
}
