namespace SoftMaxPro.ParadigmPlugIn.Properties {
    public partial class Resources {
        
        public static string Settings_WSFL_FICFPYFP_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_WAVELENGTH_CONT_TXT_ {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_WAVELENGTH_CONT_TXT_", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MONO_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MONO_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTI_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTI_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_MULTITOX_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_MULTITOX_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_TUNE_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_TUNE_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_WSSET_CONT_TXT", resourceCulture);
            }
        }
    }
}
