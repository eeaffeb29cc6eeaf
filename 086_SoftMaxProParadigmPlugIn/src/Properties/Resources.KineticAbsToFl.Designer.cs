namespace SoftMaxPro.ParadigmPlugIn.Properties
{
    /// <summary>
    ///   Strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        public static string Settings_illegal_ParametersColon {
            get {
                return ResourceManager.GetString("Settings_illegal_ParametersColon", resourceCulture);
            }
        }
        
        public static string Settings_Information {
            get {
                return ResourceManager.GetString("Settings_Information", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_ABSMONO_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_ABSMONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_ABSMONO_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_ABSMONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_ABSMONO_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_ABSMONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_ABSMONO_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_ABSMONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_ABSMONO_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_ABSMONO_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_ABSMONO_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_ABSMONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_MONO_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MONO_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_MONO_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MONO_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_MONO_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MONO_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_MONO_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MONO_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_MONO_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MONO_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_MONO_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MONO_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA1536HTS_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA1536HTS_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA1536HTS_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA1536HTS_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA1536HTS_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA1536HTS_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA1536HTS_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA1536HTS_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA1536HTS_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA1536HTS_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA1536HTS_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA1536HTS_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA1536HTS_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA1536HTS_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384HTS_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384HTS_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384HTS_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384HTS_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384HTS_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384HTS_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384HTS_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384HTS_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384HTS_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384HTS_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384HTS_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384HTS_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384HTS_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384HTS_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384STD_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384STD_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384STD_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384STD_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384STD_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384STD_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384STD_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384STD_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384STD_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384STD_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384STD_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384STD_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384STD_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA384STD_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINETIC_OLH {
            get {
                return ResourceManager.GetString("Settings_KINETIC_OLH", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_TIMING_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_TIMING_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
    }
}
