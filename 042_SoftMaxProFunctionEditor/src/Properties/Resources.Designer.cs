// The strongly typed resources of the function editor: the keys its syntax messages and help
// calls read.
namespace SoftMaxPro.FunctionEditor.Properties {
    
    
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
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SoftMaxPro.FunctionEditor.Properties.Resources", typeof(Resources).Assembly);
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

        /// <summary>
        ///   The message shown when a formula parses and its result kind fits.
        /// </summary>
        internal static string FormulaValid {
            get {
                return ResourceManager.GetString("FormulaValid", resourceCulture);
            }
        }

        /// <summary>
        ///   The help topic of the differential functions tab.
        /// </summary>
        internal static string FunctionEditorDifferentialHelpID {
            get {
                return ResourceManager.GetString("FunctionEditorDifferentialHelpID", resourceCulture);
            }
        }

        /// <summary>
        ///   The help topic of the explicit functions tab.
        /// </summary>
        internal static string FunctionEditorExplicitHelpID {
            get {
                return ResourceManager.GetString("FunctionEditorExplicitHelpID", resourceCulture);
            }
        }

        /// <summary>
        ///   The help topic of the implicit functions tab.
        /// </summary>
        internal static string FunctionEditorImplicitHelpID {
            get {
                return ResourceManager.GetString("FunctionEditorImplicitHelpID", resourceCulture);
            }
        }

        /// <summary>
        ///   The message shown when a formula parses but its result is of the wrong kind.
        /// </summary>
        internal static string InvalidResultKind {
            get {
                return ResourceManager.GetString("InvalidResultKind", resourceCulture);
            }
        }
    }
}
