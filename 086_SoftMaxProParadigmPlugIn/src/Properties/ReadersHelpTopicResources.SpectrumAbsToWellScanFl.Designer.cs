namespace SoftMaxPro.ParadigmPlugIn.Properties {
    public partial class ReadersHelpTopicResources {
        
        public static string Settings_SPECABS_ABSMONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_ABSMONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_ABSMONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_ABSMONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_ABSMONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_ABSMONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_ABSMONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_ABSMONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_ABSMONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_ABSMONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECABS_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECABS_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL {
            get {
                return ResourceManager.GetString("Settings_SPECFL", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECFL_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECFL_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM {
            get {
                return ResourceManager.GetString("Settings_SPECLUM", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF {
            get {
                return ResourceManager.GetString("Settings_SPECTRF", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TRF_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TRF_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_TRF_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_TRF_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS {
            get {
                return ResourceManager.GetString("Settings_WSABS", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MONO_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MONO_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA {
            get {
                return ResourceManager.GetString("Settings_WSALPHA", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL {
            get {
                return ResourceManager.GetString("Settings_WSFL", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICOFL_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICOFL_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICY3CY5_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICY3CY5_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FIFLRH_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FIFLRH_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_GBLAZER_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_GBLAZER_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
    }
}
