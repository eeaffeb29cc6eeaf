namespace SoftMaxPro.ParadigmPlugIn.Properties {
    public partial class Resources {
        
        public static string Settings_SPECLUM_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECLUM_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECLUM_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRF_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_SPECTRF_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_SPECTRUM_OLH {
            get {
                return ResourceManager.GetString("Settings_SPECTRUM_OLH", resourceCulture);
            }
        }
        
        public static string Settings_TRF_OLH {
            get {
                return ResourceManager.GetString("Settings_TRF_OLH", resourceCulture);
            }
        }
        
        public static string Settings_WELLSCAN_OLH {
            get {
                return ResourceManager.GetString("Settings_WELLSCAN_OLH", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_ABSMONO_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_ABSMONO_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MONO_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MONO_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MONO_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MONO_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MONO_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MONO_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MONO_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MONO_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MONO_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MONO_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MONO_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MONO_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSABS_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSABS_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA1536HTS_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA1536HTS_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384HTS_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384HTS_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_ALPHA384STD_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_ALPHA384STD_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSALPHA_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSALPHA_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSFL_FICFPYFP_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSFL_FICFPYFP_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
    }
}
