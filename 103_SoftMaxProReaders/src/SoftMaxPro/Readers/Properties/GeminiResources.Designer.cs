namespace SoftMaxPro.Readers.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up the family's model names.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class GeminiResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal GeminiResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SoftMaxPro.Readers.Properties.GeminiResources", typeof(GeminiResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static string GeminiEm {
            get {
                return ResourceManager.GetString("GeminiEm", resourceCulture);
            }
        }
        
        internal static string GeminiXps {
            get {
                return ResourceManager.GetString("GeminiXps", resourceCulture);
            }
        }
        
        internal static string SpectraMaxM2 {
            get {
                return ResourceManager.GetString("SpectraMaxM2", resourceCulture);
            }
        }
        
        internal static string SpectraMaxM2e {
            get {
                return ResourceManager.GetString("SpectraMaxM2e", resourceCulture);
            }
        }
    }
}
