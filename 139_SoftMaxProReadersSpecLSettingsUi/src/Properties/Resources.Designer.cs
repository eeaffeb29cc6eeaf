// Strongly-typed resource class of the SpecL settings window, with the keys its code reads.
namespace SoftMaxPro.ReadersSpecLSettings.UiComponents.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("SoftMaxPro.ReadersSpecLSettings.UiComponents.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string DualRead {
            get {
                return ResourceManager.GetString("DualRead", resourceCulture);
            }
        }

        internal static string Endpoint {
            get {
                return ResourceManager.GetString("Endpoint", resourceCulture);
            }
        }

        internal static string FastKinetic {
            get {
                return ResourceManager.GetString("FastKinetic", resourceCulture);
            }
        }

        internal static string Kinetic {
            get {
                return ResourceManager.GetString("Kinetic", resourceCulture);
            }
        }

        internal static string Lumi {
            get {
                return ResourceManager.GetString("Lumi", resourceCulture);
            }
        }

        internal static string Lumi2W {
            get {
                return ResourceManager.GetString("Lumi2W", resourceCulture);
            }
        }

        internal static string LumiDualWave {
            get {
                return ResourceManager.GetString("LumiDualWave", resourceCulture);
            }
        }

        internal static string Luminescence {
            get {
                return ResourceManager.GetString("Luminescence", resourceCulture);
            }
        }

        internal static string SettingsCannotBeSaved {
            get {
                return ResourceManager.GetString("SettingsCannotBeSaved", resourceCulture);
            }
        }

        internal static string SpectraMaxLSettings {
            get {
                return ResourceManager.GetString("SpectraMaxLSettings", resourceCulture);
            }
        }
    }
}
