#pragma warning disable 1591

namespace SoftMaxPro.ParadigmPlugIn.Properties {
    
    public partial class Resources {
        
        public static string Settings_WSLUM_LUM384_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM384_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM384_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUM96_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUM96_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMBRET2_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMBRET2_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_LUMCHROM_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_LUMCHROM_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MONO_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MONO_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_MULTI_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_MULTI_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_TUNE_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_TUNE_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSLUM_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSLUM_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_HTRF_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_HTRF_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_MORESETTINGS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_MORESETTINGS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_PMTOPTICS_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_PMTOPTICS_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_READAREA_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_READAREA_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_SHAKE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_SHAKE_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_WAVELENGTH_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_WAVELENGTH_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_WSSET_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_WSSET_CONT_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_MULTI_WSSET_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_MULTI_WSSET_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_WSTRF_PLATETYPE_CONT_TXT {
            get {
                return ResourceManager.GetString("Settings_WSTRF_PLATETYPE_CONT_TXT", resourceCulture);
            }
        }
    }
}
