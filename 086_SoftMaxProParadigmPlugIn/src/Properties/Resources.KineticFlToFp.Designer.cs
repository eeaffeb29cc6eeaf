namespace SoftMaxPro.ParadigmPlugIn.Properties {
    public partial class Resources {

        public static string Settings_KINFL_FICY3CY5_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_READAREA_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_READAREA_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_SHAKE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_SHAKE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_TIMING_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_TIMING_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_GBLAZER_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_GBLAZER_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_GBLAZER_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_GBLAZER_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_GBLAZER_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_GBLAZER_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_GBLAZER_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_READAREA_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_GBLAZER_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_READAREA_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_GBLAZER_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_SHAKE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_GBLAZER_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_SHAKE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_GBLAZER_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_TIMING_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_GBLAZER_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_TIMING_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_GBLAZER_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_GBLAZER_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MONO_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MONO_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MONO_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MONO_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_READAREA_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MONO_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_SHAKE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MONO_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_TIMING_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MONO_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_TIMING_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MONO_WAVELENGTH {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_WAVELENGTH", resourceCulture);
            }
        }

        public static string Settings_KINFL_MONO_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTI_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTI_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTI_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTI_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTI_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTI_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTI_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_READAREA_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTI_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_READAREA_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTI_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_SHAKE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTI_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_SHAKE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTI_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_TIMING_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTI_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_TIMING_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTI_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTI_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTITOX_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTITOX_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTITOX_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTITOX_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTITOX_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTITOX_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTITOX_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_READAREA_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTITOX_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_READAREA_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTITOX_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_SHAKE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTITOX_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_SHAKE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTITOX_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_TIMING_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTITOX_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_TIMING_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTITOX_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_MULTITOX_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_READAREA_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_READAREA_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_SHAKE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_SHAKE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TIMING_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TIMING_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_TUNE_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_TUNE_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_TUNE_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_TUNE_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_READAREA_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_TUNE_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_SHAKE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_TUNE_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_TIMING_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_TUNE_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_TIMING_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_TUNE_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPFLUO_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPFLUO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPFLUO_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPFLUO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPFLUO_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPFLUO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPFLUO_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_READAREA_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPFLUO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_READAREA_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPFLUO_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_SHAKE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPFLUO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_SHAKE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPFLUO_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_TIMING_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPFLUO_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_TIMING_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPFLUO_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPFLUO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPRHOD_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPRHOD_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPRHOD_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPRHOD_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPRHOD_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPRHOD_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPRHOD_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_READAREA_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPRHOD_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_READAREA_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPRHOD_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_SHAKE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPRHOD_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_SHAKE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPRHOD_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_TIMING_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPRHOD_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_TIMING_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPRHOD_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_FPRHOD_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_READAREA_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_READAREA_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_SHAKE_CONT_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_SHAKE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFP_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_TIMING_CONT_TXT", resourceCulture);
            }
        }
    }
}
