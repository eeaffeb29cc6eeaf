namespace SoftMaxPro.ReadersPlus384.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SoftMaxPro.ReadersPlus384.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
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
        ///   Looks up a localized string similar to SpectraMax 190.
        /// </summary>
        internal static string SpectraMax190 {
            get {
                return ResourceManager.GetString("SpectraMax190", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SpectraMax 340PC384.
        /// </summary>
        internal static string SpectraMax340PC384 {
            get {
                return ResourceManager.GetString("SpectraMax340PC384", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SpectraMax Plus 384.
        /// </summary>
        internal static string SpectraMaxPlus384 {
            get {
                return ResourceManager.GetString("SpectraMaxPlus384", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VersaMax.
        /// </summary>
        internal static string VersaMax {
            get {
                return ResourceManager.GetString("VersaMax", resourceCulture);
            }
        }
    }
}
