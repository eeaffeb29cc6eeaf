namespace SoftMaxPro.ParadigmPlugIn.Properties {
    public partial class Resources {
        
        public static string Settings_EPFP_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFP_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFP_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFP_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFP_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFP_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFP_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFP_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFP_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFP_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICFPYFP_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICFPYFP_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICFPYFP_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICFPYFP_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICFPYFP_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICFPYFP_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICFPYFP_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICFPYFP_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICFPYFP_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICFPYFP_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICFPYFP_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICFPYFP_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICFPYFP_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICFPYFP_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICFPYFP_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICFPYFP_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICFPYFP_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICFPYFP_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICFPYFP_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICFPYFP_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICFPYFP_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICFPYFP_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICFPYFP_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICFPYFP_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICOFL_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICOFL_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICOFL_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICOFL_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICOFL_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICOFL_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICOFL_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICOFL_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICOFL_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICOFL_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICOFL_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICOFL_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICOFL_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICOFL_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICOFL_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICOFL_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICOFL_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICOFL_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICOFL_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICOFL_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICOFL_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICOFL_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICOFL_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICOFL_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICY3CY5_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICY3CY5_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICY3CY5_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICY3CY5_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICY3CY5_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICY3CY5_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICY3CY5_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICY3CY5_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICY3CY5_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICY3CY5_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICY3CY5_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICY3CY5_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICY3CY5_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICY3CY5_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICY3CY5_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICY3CY5_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICY3CY5_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICY3CY5_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICY3CY5_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICY3CY5_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICY3CY5_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICY3CY5_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FICY3CY5_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICY3CY5_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FIFLRH_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FIFLRH_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FIFLRH_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FIFLRH_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FIFLRH_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FIFLRH_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FIFLRH_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FIFLRH_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FIFLRH_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FIFLRH_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FIFLRH_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FIFLRH_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_GBLAZER_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_GBLAZER_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_GBLAZER_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_GBLAZER_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_GBLAZER_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_GBLAZER_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_GBLAZER_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_GBLAZER_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_GBLAZER_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_GBLAZER_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_GBLAZER_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_GBLAZER_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MONO_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MONO_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MONO_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MONO_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MONO_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MONO_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MULTITOX_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MULTITOX_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MULTITOX_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MULTITOX_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MULTITOX_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MULTITOX_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MULTITOX_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MULTITOX_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MULTITOX_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MULTITOX_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MULTITOX_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MULTITOX_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM384_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM384_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM384_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM384_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM384_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM384_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM384_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM384_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM384_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM384_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM384_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM384_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM96_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM96_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM96_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM96_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM96_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM96_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM96_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM96_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM96_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM96_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM96_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM96_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM96_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM96_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM96_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM96_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM96_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM96_SHAKE_CONT_TXT", resourceCulture);
            }
        }
    }
}
