namespace SoftMaxPro.ParadigmPlugIn.Properties {
    public partial class Resources {
        
        public static string ParadigmSettingsPaneViewModel_TR_FRET {
            get {
                return ResourceManager.GetString("ParadigmSettingsPaneViewModel_TR_FRET", resourceCulture);
            }
        }
        
        public static string ParadigmSettingsPaneViewModel_TRF {
            get {
                return ResourceManager.GetString("ParadigmSettingsPaneViewModel_TRF", resourceCulture);
            }
        }
        
        public static string ParadigmSettingsPaneViewModel_TRF_DUAL {
            get {
                return ResourceManager.GetString("ParadigmSettingsPaneViewModel_TRF_DUAL", resourceCulture);
            }
        }
        
        public static string ParadigmSettingsPaneViewModel_WELL_SCAN {
            get {
                return ResourceManager.GetString("ParadigmSettingsPaneViewModel_WELL_SCAN", resourceCulture);
            }
        }
        
        public static string ParadigmWavelengh_BandwidthInfo {
            get {
                return ResourceManager.GetString("ParadigmWavelengh_BandwidthInfo", resourceCulture);
            }
        }
        
        public static string ParadigmWavelengh_SpectralOptimization {
            get {
                return ResourceManager.GetString("ParadigmWavelengh_SpectralOptimization", resourceCulture);
            }
        }
        
        public static string ParadigmWavelenght_Read {
            get {
                return ResourceManager.GetString("ParadigmWavelenght_Read", resourceCulture);
            }
        }
        
        public static string ParadigmWavelenghtLumi_Read {
            get {
                return ResourceManager.GetString("ParadigmWavelenghtLumi_Read", resourceCulture);
            }
        }
        
        public static string ParadigmWavelenghtLumiAll_Read {
            get {
                return ResourceManager.GetString("ParadigmWavelenghtLumiAll_Read", resourceCulture);
            }
        }
        
        public static string ParadigmWavelenghtWithBandwidth_Read {
            get {
                return ResourceManager.GetString("ParadigmWavelenghtWithBandwidth_Read", resourceCulture);
            }
        }
        
        public static string ParadigmWavelenghtWithBandwidthLumi_Read {
            get {
                return ResourceManager.GetString("ParadigmWavelenghtWithBandwidthLumi_Read", resourceCulture);
            }
        }
        
        public static string PIC_Version {
            get {
                return ResourceManager.GetString("PIC_Version", resourceCulture);
            }
        }
        
        public static string PixelInjectionStrategyNotFound {
            get {
                return ResourceManager.GetString("PixelInjectionStrategyNotFound", resourceCulture);
            }
        }
        
        public static string Plate_Format {
            get {
                return ResourceManager.GetString("Plate_Format", resourceCulture);
            }
        }
        
        public static string Plate_is_Lidded {
            get {
                return ResourceManager.GetString("Plate_is_Lidded", resourceCulture);
            }
        }
        
        public static string Plate_Type_Settings {
            get {
                return ResourceManager.GetString("Plate_Type_Settings", resourceCulture);
            }
        }
        
        public static string Plate_WellScanReadFPModeMoreSettingsTab {
            get {
                return ResourceManager.GetString("Plate_WellScanReadFPModeMoreSettingsTab", resourceCulture);
            }
        }
        
        public static string Plate_WellScanReadFPModePlateTypeTab {
            get {
                return ResourceManager.GetString("Plate_WellScanReadFPModePlateTypeTab", resourceCulture);
            }
        }
        
        public static string Plate_WellScanReadFPModePMTandOpticsTab {
            get {
                return ResourceManager.GetString("Plate_WellScanReadFPModePMTandOpticsTab", resourceCulture);
            }
        }
        
        public static string Plate_WellScanReadFPModeReadAreaTab {
            get {
                return ResourceManager.GetString("Plate_WellScanReadFPModeReadAreaTab", resourceCulture);
            }
        }
        
        public static string Plate_WellScanReadFPModeShakeTab {
            get {
                return ResourceManager.GetString("Plate_WellScanReadFPModeShakeTab", resourceCulture);
            }
        }
        
        public static string Plate_WellScanReadFPModeWavelengthsTab {
            get {
                return ResourceManager.GetString("Plate_WellScanReadFPModeWavelengthsTab", resourceCulture);
            }
        }
        
        public static string Plate_WellScanReadFPModeWellScanSettingsTab {
            get {
                return ResourceManager.GetString("Plate_WellScanReadFPModeWellScanSettingsTab", resourceCulture);
            }
        }
        
        public static string PlateTypeTab {
            get {
                return ResourceManager.GetString("PlateTypeTab", resourceCulture);
            }
        }
        
        public static string PMT_and_Optics_Settings {
            get {
                return ResourceManager.GetString("PMT_and_Optics_Settings", resourceCulture);
            }
        }
        
        public static string PMTandOpticsTab {
            get {
                return ResourceManager.GetString("PMTandOpticsTab", resourceCulture);
            }
        }
        
        public static string Portrait {
            get {
                return ResourceManager.GetString("Portrait", resourceCulture);
            }
        }
        
        public static string Position {
            get {
                return ResourceManager.GetString("Position", resourceCulture);
            }
        }
        
        public static string Pre_Read_Optimization_Options {
            get {
                return ResourceManager.GetString("Pre_Read_Optimization_Options", resourceCulture);
            }
        }
        
        public static string PreReadOption {
            get {
                return ResourceManager.GetString("PreReadOption", resourceCulture);
            }
        }
        
        public static string Properties {
            get {
                return ResourceManager.GetString("Properties", resourceCulture);
            }
        }
        
        public static string QuestionFluidicSettingsAreLostOnStandardView {
            get {
                return ResourceManager.GetString("QuestionFluidicSettingsAreLostOnStandardView", resourceCulture);
            }
        }
        
        public static string QuestionMark {
            get {
                return ResourceManager.GetString("QuestionMark", resourceCulture);
            }
        }
        
        public static string Read {
            get {
                return ResourceManager.GetString("Read", resourceCulture);
            }
        }
        
        public static string Read_from {
            get {
                return ResourceManager.GetString("Read_from", resourceCulture);
            }
        }
        
        public static string Read_From_Bottom {
            get {
                return ResourceManager.GetString("Read_From_Bottom", resourceCulture);
            }
        }
        
        public static string Read_Height {
            get {
                return ResourceManager.GetString("Read_Height", resourceCulture);
            }
        }
        
        public static string Read_Modes {
            get {
                return ResourceManager.GetString("Read_Modes", resourceCulture);
            }
        }
        
        public static string Read_Order {
            get {
                return ResourceManager.GetString("Read_Order", resourceCulture);
            }
        }
        
        public static string Read_Plate {
            get {
                return ResourceManager.GetString("Read_Plate", resourceCulture);
            }
        }
        
        public static string ReadAreaTab {
            get {
                return ResourceManager.GetString("ReadAreaTab", resourceCulture);
            }
        }
        
        public static string ReaderDisconnected {
            get {
                return ResourceManager.GetString("ReaderDisconnected", resourceCulture);
            }
        }
        
        public static string ReadHeightOptimizer {
            get {
                return ResourceManager.GetString("ReadHeightOptimizer", resourceCulture);
            }
        }
        
        public static string Reading {
            get {
                return ResourceManager.GetString("Reading", resourceCulture);
            }
        }
        
        public static string ReadModeTitle {
            get {
                return ResourceManager.GetString("ReadModeTitle", resourceCulture);
            }
        }
        
        public static string ReadOptimizer {
            get {
                return ResourceManager.GetString("ReadOptimizer", resourceCulture);
            }
        }
        
        public static string ReadOrder {
            get {
                return ResourceManager.GetString("ReadOrder", resourceCulture);
            }
        }
        
        public static string Reads {
            get {
                return ResourceManager.GetString("Reads", resourceCulture);
            }
        }
        
        public static string ReadTypeTitle {
            get {
                return ResourceManager.GetString("ReadTypeTitle", resourceCulture);
            }
        }
        
        public static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        public static string Remove {
            get {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }
        
        public static string Row {
            get {
                return ResourceManager.GetString("Row", resourceCulture);
            }
        }
        
        public static string Run_Optimization {
            get {
                return ResourceManager.GetString("Run_Optimization", resourceCulture);
            }
        }
        
        public static string secs {
            get {
                return ResourceManager.GetString("secs", resourceCulture);
            }
        }
        
        public static string Select_Specific {
            get {
                return ResourceManager.GetString("Select_Specific", resourceCulture);
            }
        }
        
        public static string Serial {
            get {
                return ResourceManager.GetString("Serial", resourceCulture);
            }
        }
        
        public static string Serial_Number {
            get {
                return ResourceManager.GetString("Serial_Number", resourceCulture);
            }
        }
        
        public static string Settings_ABS_OLH {
            get {
                return ResourceManager.GetString("Settings_ABS_OLH", resourceCulture);
            }
        }
        
        public static string Settings_ENDPOINT_OLH {
            get {
                return ResourceManager.GetString("Settings_ENDPOINT_OLH", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_ABSMONO_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_ABSMONO_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_ABSMONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_ABSMONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_ABSMONO_PATHCHECK_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_ABSMONO_PATHCHECK_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_ABSMONO_PATHCHECK_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_ABSMONO_PATHCHECK_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_ABSMONO_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_ABSMONO_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_ABSMONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_ABSMONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_ABSMONO_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_ABSMONO_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_ABSMONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_ABSMONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_ABSMONO_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_ABSMONO_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_ABSMONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_ABSMONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_ABSMONO_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_ABSMONO_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_ABSMONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_ABSMONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_MONO_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_MONO_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_MONO_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_MONO_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_MONO_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_MONO_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_MONO_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_MONO_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_PATHCHECK_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_PATHCHECK_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_PATHCHECK_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_PATHCHECK_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPABS_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPABS_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA1536HTS_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA1536HTS_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA1536HTS_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA1536HTS_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA1536HTS_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA1536HTS_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA1536HTS_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA1536HTS_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA1536HTS_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA1536HTS_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA1536HTS_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA1536HTS_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA1536HTS_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA1536HTS_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA1536HTS_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA1536HTS_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA1536HTS_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA1536HTS_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA1536HTS_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA1536HTS_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA1536HTS_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA1536HTS_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA1536HTS_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA1536HTS_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384HTS_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384HTS_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384HTS_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384HTS_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384HTS_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384HTS_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384HTS_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384HTS_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384HTS_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384HTS_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384HTS_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384HTS_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384HTS_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384HTS_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384HTS_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384HTS_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384HTS_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384HTS_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384HTS_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384HTS_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384HTS_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384HTS_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384HTS_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384HTS_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384STD_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384STD_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384STD_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384STD_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384STD_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384STD_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384STD_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384STD_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384STD_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384STD_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384STD_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384STD_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384STD_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384STD_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384STD_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384STD_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384STD_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384STD_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384STD_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384STD_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384STD_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384STD_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_ALPHA384STD_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_ALPHA384STD_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPALPHA_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPALPHA_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFL_FICFPYFP_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFL_FICFPYFP_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFL_FICFPYFP_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFL_FICFPYFP_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFL_FICFPYFP_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFL_FICFPYFP_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFL_FICFPYFP_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFL_FICFPYFP_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFL_FICFPYFP_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFL_FICFPYFP_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFL_FICFPYFP_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFL_FICFPYFP_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFL_FICFPYFP_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFL_FICFPYFP_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFL_FICFPYFP_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFL_FICFPYFP_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFL_FICFPYFP_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFL_FICFPYFP_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFL_FICFPYFP_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFL_FICFPYFP_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFL_FICFPYFP_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFL_FICFPYFP_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFL_FICFPYFP_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFL_FICFPYFP_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFL_FICOFL_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFL_FICOFL_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFL_FICOFL_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFL_FICOFL_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFL_FICOFL_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFL_FICOFL_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
    }
}
