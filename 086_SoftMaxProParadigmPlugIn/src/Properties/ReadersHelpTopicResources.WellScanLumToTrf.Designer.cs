namespace SoftMaxPro.ParadigmPlugIn.Properties {
    public partial class ReadersHelpTopicResources {
        
        public static string Settings_WSLUM_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF {
            get {
                return ResourceManager.GetString("Settings_WSTRF", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_TRF_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_TRF_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_TRF_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_TRF_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_TRF_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_TRF_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_TRFEUSA_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_TRFEUSA_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_TRFEUSA_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_TRFEUSA_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_TRFEUSA_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_TRFEUSA_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_TRFEUSA_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_TRFEUSA_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_TRFEUSA_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_TRFEUSA_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_TRFEUSA_TRF_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_TRFEUSA_TRF_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_TRFEUSA_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_TRFEUSA_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_TRFEUSA_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_TRFEUSA_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_TUNE_TRF_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_TUNE_TRF_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_TUNE_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_TUNE_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string TopicIdOfAutoSave {
            get {
                return ResourceManager.GetString("TopicIdOfAutoSave", resourceCulture);
            }
        }
        
        public static string TopicIdOfTableOfContents {
            get {
                return ResourceManager.GetString("TopicIdOfTableOfContents", resourceCulture);
            }
        }
    }
}
