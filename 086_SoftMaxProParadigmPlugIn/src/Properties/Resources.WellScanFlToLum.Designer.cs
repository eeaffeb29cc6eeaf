namespace SoftMaxPro.ParadigmPlugIn.Properties {
    public partial class Resources {
        public static string Settings_WSFL_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICFPYFP_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICFPYFP_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICOFL_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICOFL_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FICY3CY5_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FICY3CY5_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_FIFLRH_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_FIFLRH_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_GBLAZER_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_GBLAZER_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MONO_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MONO_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_MULTITOX_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_MULTITOX_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFRET_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFRET_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_READAREA_CONT_TXT", resourceCulture);
            }
        }
    }
}
