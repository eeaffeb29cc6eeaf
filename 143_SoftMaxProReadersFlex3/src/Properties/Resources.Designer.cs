namespace SoftMaxPro.ReadersFlex3.Properties {
    
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SoftMaxPro.ReadersFlex3.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        public static string AirGapInstructions {
            get {
                return ResourceManager.GetString("AirGapInstructions", resourceCulture);
            }
        }
        public static string AirGapLabel {
            get {
                return ResourceManager.GetString("AirGapLabel", resourceCulture);
            }
        }
        public static string FatalError_NoCalibration {
            get {
                return ResourceManager.GetString("FatalError_NoCalibration", resourceCulture);
            }
        }
        public static string FatalError_NoDrawerOpenClose {
            get {
                return ResourceManager.GetString("FatalError_NoDrawerOpenClose", resourceCulture);
            }
        }
        public static string FatalError_PipettorFailure {
            get {
                return ResourceManager.GetString("FatalError_PipettorFailure", resourceCulture);
            }
        }
        public static string FatalError_PipettorFailureUndispensedFluids {
            get {
                return ResourceManager.GetString("FatalError_PipettorFailureUndispensedFluids", resourceCulture);
            }
        }

        public static string FlexStation3
        {
            get { return ResourceManager.GetString("FlexStation3", resourceCulture); }
        }

        public static string FluidFatalErrorText {
            get {
                return ResourceManager.GetString("FluidFatalErrorText", resourceCulture);
            }
        }
        public static string FluidFatalInstructions {
            get {
                return ResourceManager.GetString("FluidFatalInstructions", resourceCulture);
            }
        }
        public static string FluidUndispensedErrorText {
            get {
                return ResourceManager.GetString("FluidUndispensedErrorText", resourceCulture);
            }
        }
        public static string MicroLiter {
            get {
                return ResourceManager.GetString("MicroLiter", resourceCulture);
            }
        }
        public static string ReadFailed_PlateAbsentForFluidicsRead {
            get {
                return ResourceManager.GetString("ReadFailed_PlateAbsentForFluidicsRead", resourceCulture);
            }
        }
        public static string ReadFailed_PlateNotCompatibleWithCompoundSource {
            get {
                return ResourceManager.GetString("ReadFailed_PlateNotCompatibleWithCompoundSource", resourceCulture);
            }
        }
        public static string ReadFailed_PlateNotCompatibleWithPipettor {
            get {
                return ResourceManager.GetString("ReadFailed_PlateNotCompatibleWithPipettor", resourceCulture);
            }
        }
        public static string ReadStopped_FluidicsFatalError {
            get {
                return ResourceManager.GetString("ReadStopped_FluidicsFatalError", resourceCulture);
            }
        }
        public static string RecoverCaption {
            get {
                return ResourceManager.GetString("RecoverCaption", resourceCulture);
            }
        }
        public static string RecoverInstructions {
            get {
                return ResourceManager.GetString("RecoverInstructions", resourceCulture);
            }
        }
        public static string WaitForRecoverCompletionMessage {
            get {
                return ResourceManager.GetString("WaitForRecoverCompletionMessage", resourceCulture);
            }
        }
    }
}
