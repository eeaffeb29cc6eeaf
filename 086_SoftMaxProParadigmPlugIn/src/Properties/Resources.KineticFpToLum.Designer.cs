namespace SoftMaxPro.ParadigmPlugIn.Properties {
    public partial class Resources {
        
        public static string Settings_KINFP_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICFPYFP_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICFPYFP_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFRET_FICFPYFP_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICFPYFP_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFRET_FICFPYFP_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICFPYFP_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICFPYFP_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICFPYFP_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_READAREA_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFRET_FICFPYFP_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICFPYFP_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICFPYFP_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICFPYFP_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICFPYFP_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICFPYFP_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FIFLRH_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFRET_GBLAZER_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_GBLAZER_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_GBLAZER_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFRET_MULTITOX_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
    
        public static string Settings_KINFRET_MULTITOX_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_MULTITOX_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_MULTITOX_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFRET_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_READAREA_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFRET_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINLUM_LUM_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_READAREA_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINLUM_LUM_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINLUM_LUM384_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM384_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM384_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM384_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM384_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM384_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM384_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM384_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINLUM_LUM384_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINLUM_LUM384_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
    }
}
