namespace SoftMaxPro.PlateLibrary.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SoftMaxPro.PlateLibrary.Properties.Resources", typeof(Resources).Assembly);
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
        
        public static string DeleteButton {
            get {
                return ResourceManager.GetString("DeleteButton", resourceCulture);
            }
        }
        
        public static string DeleteExisitingPlate {
            get {
                return ResourceManager.GetString("DeleteExisitingPlate", resourceCulture);
            }
        }
        
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }
        
        public static string MicroplateEditorHelpTopicId {
            get {
                return ResourceManager.GetString("MicroplateEditorHelpTopicId", resourceCulture);
            }
        }
        
        public static string MicroplateEditorSummary {
            get {
                return ResourceManager.GetString("MicroplateEditorSummary", resourceCulture);
            }
        }
        
        public static string MicroplateLabelClearWellBottom {
            get {
                return ResourceManager.GetString("MicroplateLabelClearWellBottom", resourceCulture);
            }
        }
        
        public static string MicroplateLabelDiameter {
            get {
                return ResourceManager.GetString("MicroplateLabelDiameter", resourceCulture);
            }
        }
        
        public static string MicroplateLabelDistanceX {
            get {
                return ResourceManager.GetString("MicroplateLabelDistanceX", resourceCulture);
            }
        }
        
        public static string MicroplateLabelDistanceY {
            get {
                return ResourceManager.GetString("MicroplateLabelDistanceY", resourceCulture);
            }
        }
        
        public static string MicroplateLabelLeft {
            get {
                return ResourceManager.GetString("MicroplateLabelLeft", resourceCulture);
            }
        }
        
        public static string MicroplateLabelPlateHeight {
            get {
                return ResourceManager.GetString("MicroplateLabelPlateHeight", resourceCulture);
            }
        }
        
        public static string MicroplateLabelPlateLength {
            get {
                return ResourceManager.GetString("MicroplateLabelPlateLength", resourceCulture);
            }
        }
        
        public static string MicroplateLabelPlateName {
            get {
                return ResourceManager.GetString("MicroplateLabelPlateName", resourceCulture);
            }
        }
        
        public static string MicroplateLabelPlateWidth {
            get {
                return ResourceManager.GetString("MicroplateLabelPlateWidth", resourceCulture);
            }
        }
        
        public static string MicroplateLabelSave {
            get {
                return ResourceManager.GetString("MicroplateLabelSave", resourceCulture);
            }
        }
        
        public static string MicroplateLabelTop {
            get {
                return ResourceManager.GetString("MicroplateLabelTop", resourceCulture);
            }
        }
        
        public static string MicroplateLabelWellBottomThicknessType {
            get {
                return ResourceManager.GetString("MicroplateLabelWellBottomThicknessType", resourceCulture);
            }
        }
        
        public static string MicroplateLabelWellBottomType {
            get {
                return ResourceManager.GetString("MicroplateLabelWellBottomType", resourceCulture);
            }
        }
        
        public static string MicroplateLabelWellDepth {
            get {
                return ResourceManager.GetString("MicroplateLabelWellDepth", resourceCulture);
            }
        }
        
        public static string MicroplateUnitPlateHeight {
            get {
                return ResourceManager.GetString("MicroplateUnitPlateHeight", resourceCulture);
            }
        }
        
        public static string MicroplateUnitPlateHeightWithLid {
            get {
                return ResourceManager.GetString("MicroplateUnitPlateHeightWithLid", resourceCulture);
            }
        }
        
        public static string MicroplateUnitWellDiameter {
            get {
                return ResourceManager.GetString("MicroplateUnitWellDiameter", resourceCulture);
            }
        }
        
        public static string MicroplateUnitWellVolume {
            get {
                return ResourceManager.GetString("MicroplateUnitWellVolume", resourceCulture);
            }
        }
        
        public static string MicroplateWellDiameter {
            get {
                return ResourceManager.GetString("MicroplateWellDiameter", resourceCulture);
            }
        }
        
        public static string MicroplateWellDiameterAndShape {
            get {
                return ResourceManager.GetString("MicroplateWellDiameterAndShape", resourceCulture);
            }
        }
        
        public static string MicroplateWellShapeSquare {
            get {
                return ResourceManager.GetString("MicroplateWellShapeSquare", resourceCulture);
            }
        }
        
        public static string MillimeterShort {
            get {
                return ResourceManager.GetString("MillimeterShort", resourceCulture);
            }
        }
        
        public static string PlateAlreadyExistsEnterUniqueNameToSaveThePlate {
            get {
                return ResourceManager.GetString("PlateAlreadyExistsEnterUniqueNameToSaveThePlate", resourceCulture);
            }
        }
        
        public static string PlateAlreadyExistsOverwriteIt {
            get {
                return ResourceManager.GetString("PlateAlreadyExistsOverwriteIt", resourceCulture);
            }
        }
        
        public static string PlateLibrary_MessageBox {
            get {
                return ResourceManager.GetString("PlateLibrary_MessageBox", resourceCulture);
            }
        }
    }
}
