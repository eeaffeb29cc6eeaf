namespace AcquisitionPlanUI.Properties {
    
    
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AcquisitionPlanUI.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static string CanBeUsed {
            get {
                return ResourceManager.GetString("CanBeUsed", resourceCulture);
            }
        }
        
        internal static string CannotBeUsed {
            get {
                return ResourceManager.GetString("CannotBeUsed", resourceCulture);
            }
        }
        
        internal static string ElementPickerTitelFormat {
            get {
                return ResourceManager.GetString("ElementPickerTitelFormat", resourceCulture);
            }
        }
        
        internal static string NoPlateSelected {
            get {
                return ResourceManager.GetString("NoPlateSelected", resourceCulture);
            }
        }
        
        internal static string OneOrMoreSettingsIsInvalid {
            get {
                return ResourceManager.GetString("OneOrMoreSettingsIsInvalid", resourceCulture);
            }
        }
        
        internal static string PlateIncompatibleDeletePlanMessage {
            get {
                return ResourceManager.GetString("PlateIncompatibleDeletePlanMessage", resourceCulture);
            }
        }
        
        internal static string Question {
            get {
                return ResourceManager.GetString("Question", resourceCulture);
            }
        }
        
        internal static string SequenceIsNotComplete {
            get {
                return ResourceManager.GetString("SequenceIsNotComplete", resourceCulture);
            }
        }
        
        internal static string ThePlanIsNotValid {
            get {
                return ResourceManager.GetString("ThePlanIsNotValid", resourceCulture);
            }
        }
        
        internal static string ToolTipColumnMode {
            get {
                return ResourceManager.GetString("ToolTipColumnMode", resourceCulture);
            }
        }
        
        internal static string ToolTipEndItem {
            get {
                return ResourceManager.GetString("ToolTipEndItem", resourceCulture);
            }
        }
        
        internal static string ToolTipRowMode {
            get {
                return ResourceManager.GetString("ToolTipRowMode", resourceCulture);
            }
        }
        
        internal static string ToolTipStartItem {
            get {
                return ResourceManager.GetString("ToolTipStartItem", resourceCulture);
            }
        }
        
        internal static string ToolTipWellMode {
            get {
                return ResourceManager.GetString("ToolTipWellMode", resourceCulture);
            }
        }
    }
}
