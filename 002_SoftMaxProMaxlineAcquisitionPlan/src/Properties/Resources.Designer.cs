namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Properties {
    
    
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SoftMaxPro.MaxlineAcquisitionPlanManager.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static string CalibrateActivityDescription_Text {
            get {
                return ResourceManager.GetString("CalibrateActivityDescription_Text", resourceCulture);
            }
        }
        
        internal static string CalibrateActivityInvalid_Tooltip {
            get {
                return ResourceManager.GetString("CalibrateActivityInvalid_Tooltip", resourceCulture);
            }
        }
        
        internal static string ColumnOrderStartLoop_Tooltip {
            get {
                return ResourceManager.GetString("ColumnOrderStartLoop_Tooltip", resourceCulture);
            }
        }
        
        internal static string DisplayNameAcquisition {
            get {
                return ResourceManager.GetString("DisplayNameAcquisition", resourceCulture);
            }
        }
        
        internal static string MaxlineSettingsRootActivityDescription_Text {
            get {
                return ResourceManager.GetString("MaxlineSettingsRootActivityDescription_Text", resourceCulture);
            }
        }
        
        internal static string MultipleCalibrateNotValid_Tooltip {
            get {
                return ResourceManager.GetString("MultipleCalibrateNotValid_Tooltip", resourceCulture);
            }
        }
        
        internal static string MultipleReadActivityNotPossible_Tooltip {
            get {
                return ResourceManager.GetString("MultipleReadActivityNotPossible_Tooltip", resourceCulture);
            }
        }
        
        internal static string MultipleShakeNotValid_Tooltip {
            get {
                return ResourceManager.GetString("MultipleShakeNotValid_Tooltip", resourceCulture);
            }
        }
        
        internal static string NoReadActivity_Tooltip {
            get {
                return ResourceManager.GetString("NoReadActivity_Tooltip", resourceCulture);
            }
        }
        
        internal static string ReadActivityDescription_Text {
            get {
                return ResourceManager.GetString("ReadActivityDescription_Text", resourceCulture);
            }
        }
        
        internal static string ReadActivityInvalid_Tooltip {
            get {
                return ResourceManager.GetString("ReadActivityInvalid_Tooltip", resourceCulture);
            }
        }
        
        internal static string ReadTypeNotSelected_Tooltip {
            get {
                return ResourceManager.GetString("ReadTypeNotSelected_Tooltip", resourceCulture);
            }
        }
        
        internal static string ShakeActivityDescription_Text {
            get {
                return ResourceManager.GetString("ShakeActivityDescription_Text", resourceCulture);
            }
        }
        
        internal static string ShakeBeforeReadInValid_Tooltip {
            get {
                return ResourceManager.GetString("ShakeBeforeReadInValid_Tooltip", resourceCulture);
            }
        }
        
        internal static string ShakeInValid_Tooltip {
            get {
                return ResourceManager.GetString("ShakeInValid_Tooltip", resourceCulture);
            }
        }
        
        internal static string ToolTipAction {
            get {
                return ResourceManager.GetString("ToolTipAction", resourceCulture);
            }
        }
        
        internal static string WavelengthOrderStartLoop_Tooltip {
            get {
                return ResourceManager.GetString("WavelengthOrderStartLoop_Tooltip", resourceCulture);
            }
        }
    }
}
