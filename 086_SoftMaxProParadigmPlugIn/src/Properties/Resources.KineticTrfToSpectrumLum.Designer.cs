namespace SoftMaxPro.ParadigmPlugIn.Properties {
    public partial class Resources {
        
        public static string Settings_KINTRF_MULTI_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_MULTI_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TRFEUSA_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TRFEUSA_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINTRF_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINTRF_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_LUM_OLH {
            get {
                return ResourceManager.GetString("Settings_LUM_OLH", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_MONO_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_MONO_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_MONO_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_MONO_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_MONO_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_MONO_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_MONO_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_MONO_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_SCANLATERWB_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_SCANLATERWB_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_SCANLATERWB_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_SCANLATERWB_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_SCANLATERWB_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_SCANLATERWB_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_SCANLATERWB_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_SCANLATERWB_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_SCANLATERWB_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_SCANLATERWB_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_SCANLATERWB_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_SCANLATERWB_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_SCANLATERWB_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_SCANLATERWB_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_MSTRF_SCANLATERWB_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_MSTRF_SCANLATERWB_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_ABSMONO_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_ABSMONO_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_ABSMONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_ABSMONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_ABSMONO_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_ABSMONO_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_ABSMONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_ABSMONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_ABSMONO_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_ABSMONO_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_ABSMONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_ABSMONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_ABSMONO_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_ABSMONO_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_ABSMONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_ABSMONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_ABSMONO_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_ABSMONO_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_ABSMONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_ABSMONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_MONO_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_MONO_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_MONO_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_MONO_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_MONO_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_MONO_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_MONO_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_MONO_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MONO_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MONO_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MONO_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MONO_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MONO_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MONO_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MONO_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MONO_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MONO_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MONO_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_READAREA_HDR_TXT", resourceCulture);
            }
        }
    }
}
