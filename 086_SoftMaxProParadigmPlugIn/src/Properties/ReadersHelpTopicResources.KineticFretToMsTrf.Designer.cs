namespace SoftMaxPro.ParadigmPlugIn.Properties {
    public partial class ReadersHelpTopicResources {
        
        public static string Settings_KINFRET_FIFLRH_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM {
            get {
                return ResourceManager.GetString("Settings_KINLUM", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM384_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM384_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM384_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM384_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM384_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM384_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM384_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM384_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM384_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM384_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM384_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM384_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM384_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM384_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM96_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM96_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM96_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM96_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM96_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM96_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM96_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM96_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM96_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM96_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM96_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM96_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM96_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM96_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUMBRET2_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUMBRET2_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUMBRET2_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUMBRET2_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUMBRET2_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUMBRET2_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUMBRET2_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUMBRET2_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUMBRET2_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUMBRET2_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUMBRET2_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUMBRET2_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUMBRET2_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUMBRET2_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUMCHROM_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUMCHROM_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUMCHROM_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUMCHROM_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUMCHROM_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUMCHROM_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUMCHROM_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUMCHROM_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUMCHROM_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUMCHROM_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUMCHROM_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUMCHROM_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUMCHROM_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUMCHROM_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_MONO_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_MONO_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_MULTI_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_MULTI_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_MULTI_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_MULTI_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_MULTI_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_MULTI_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_MULTI_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_MULTI_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_MULTI_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_MULTI_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_MULTI_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_MULTI_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_MULTI_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_MULTI_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_TUNE_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_TUNE_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF {
            get {
                return ResourceManager.GetString("Settings_KINTRF", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_HTRF_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_HTRF_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_HTRF_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_HTRF_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_HTRF_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_HTRF_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_HTRF_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_HTRF_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_HTRF_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_HTRF_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_HTRF_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_HTRF_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_HTRF_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_HTRF_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_MULTI_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_MULTI_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_MULTI_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_MULTI_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_MULTI_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_MULTI_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_MULTI_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_MULTI_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_MULTI_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_MULTI_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_MULTI_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_MULTI_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_MULTI_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_MULTI_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRF_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRF_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF {
            get {
                return ResourceManager.GetString("Settings_MSTRF", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_MONO_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_MONO_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_SCANLATER_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_SCANLATER_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_SCANLATERWB_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_SCANLATERWB_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_SCANLATERWB_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_SCANLATERWB_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_SCANLATERWB_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_SCANLATERWB_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_SCANLATERWB_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_SCANLATERWB_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS {
            get {
                return ResourceManager.GetString("Settings_SPECABS", resourceCulture);
            }
        }
    }
}
