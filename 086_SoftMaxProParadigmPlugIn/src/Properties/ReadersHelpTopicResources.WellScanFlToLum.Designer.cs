namespace SoftMaxPro.ParadigmPlugIn.Properties {
    
    
    public partial class ReadersHelpTopicResources {
        
        public static string Settings_WSFL_GBLAZER_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET {
            get {
                return ResourceManager.GetString("Settings_WSFRET", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM {
            get {
                return ResourceManager.GetString("Settings_WSLUM", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
    }
}
