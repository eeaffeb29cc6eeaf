namespace BelleRo.Measurement {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class UserStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UserStrings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BelleRo.Measurement.UserStrings", typeof(UserStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ExcelExportParameterWorksheetDescription {
            get {
                return ResourceManager.GetString("ExcelExportParameterWorksheetDescription", resourceCulture);
            }
        }
        
        internal static string ExcelExportParameterWorksheetDisplayName {
            get {
                return ResourceManager.GetString("ExcelExportParameterWorksheetDisplayName", resourceCulture);
            }
        }
        
        internal static string ExcelExportPathCsvBrowsingFilter {
            get {
                return ResourceManager.GetString("ExcelExportPathCsvBrowsingFilter", resourceCulture);
            }
        }
        
        internal static string ExcelExportPathXlsBrowsingFilter {
            get {
                return ResourceManager.GetString("ExcelExportPathXlsBrowsingFilter", resourceCulture);
            }
        }
        
        internal static string FileExportParameterFileTypeDescription {
            get {
                return ResourceManager.GetString("FileExportParameterFileTypeDescription", resourceCulture);
            }
        }
        
        internal static string FileExportParameterFileTypeDisplayName {
            get {
                return ResourceManager.GetString("FileExportParameterFileTypeDisplayName", resourceCulture);
            }
        }
        
        internal static string FileExportParameterPathDescription {
            get {
                return ResourceManager.GetString("FileExportParameterPathDescription", resourceCulture);
            }
        }
        
        internal static string FileExportParameterPathDisplayName {
            get {
                return ResourceManager.GetString("FileExportParameterPathDisplayName", resourceCulture);
            }
        }
        
        internal static string FileExportParameterWorksheetDescription {
            get {
                return ResourceManager.GetString("FileExportParameterWorksheetDescription", resourceCulture);
            }
        }
        
        internal static string FileExportParameterWorksheetDisplayName {
            get {
                return ResourceManager.GetString("FileExportParameterWorksheetDisplayName", resourceCulture);
            }
        }
    }
}
