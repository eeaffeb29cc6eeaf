/*
 * Exposes localized text as static string properties, each of which fetches one entry by name from
 * the class's ResourceManager using resourceCulture. None of the properties keeps a value of its
 * own. Every get goes straight to ResourceManager.GetString with a literal key spelled exactly
 * like the property's name. The result therefore reflects whatever culture is in effect at the
 * moment of the call. Most keys join a family such as EPFRET, EPLUM, EPTRF, KINABS or KINALPHA
 * with an optional variant segment and a section suffix such as PLATETYPE, SHAKE or WAVELENGTH,
 * ending in _HDR_TXT. A few bare keys, such as Settings_EPLUM, have no suffix.
 */
namespace SoftMaxPro.ParadigmPlugIn.Properties {
    public partial class ReadersHelpTopicResources {
        
        /// <summary>
        /// Every accessor here follows one rule: the literal passed to GetString is spelled exactly
        /// like the property. ResourceManager matches names case-sensitively unless its IgnoreCase
        /// flag is set. Renaming only the property or only the literal, or only the entry in the
        /// resource file, makes the lookup miss.
        /// </summary>
        public static string Settings_EPFRET_FICY3CY5_PMTOPTICS_HDR_TXT {
            get {
                // GetString looks the name up in the resource set for resourceCulture. It returns
                // null rather than throwing when no culture in the fallback chain holds an entry
                // of that name. Callers that concatenate, trim or measure this header text must
                // therefore allow for null.
                return ResourceManager.GetString("Settings_EPFRET_FICY3CY5_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is the join of Settings_EPFRET_, the FICY3CY5 prefix, the READAREA section and
        /// _HDR_TXT. The property hard-codes that joined string rather than building it, so a
        /// change to the naming scheme has to be made in each literal by hand.
        /// </summary>
        public static string Settings_EPFRET_FICY3CY5_READAREA_HDR_TXT {
            get {
                // Culture fallback example: with resourceCulture set to de-DE, the lookup tries
                // the de-DE resources, then de, then the neutral resources, and returns the first
                // match it finds. If resourceCulture is null, the library uses the current
                // thread's UI culture instead.
                return ResourceManager.GetString("Settings_EPFRET_FICY3CY5_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Nothing is cached in the property. Each read repeats the lookup, so if resourceCulture
        /// changes between two reads, the same header can come back in two different languages.
        /// </summary>
        public static string Settings_EPFRET_FICY3CY5_SHAKE_HDR_TXT {
            get {
                // The lookup throws MissingManifestResourceException when not even the neutral
                // resources can be located. It throws InvalidOperationException when the entry
                // exists but holds something other than a string. Neither exception is caught
                // here, so both reach the code that read the property.
                return ResourceManager.GetString("Settings_EPFRET_FICY3CY5_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the last FICY3CY5 accessor. The next one starts the FIFLRH prefix with the same
        /// section suffixes, which is how headers for one section line up across the EPFRET
        /// families.
        /// </summary>
        public static string Settings_EPFRET_FICY3CY5_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FICY3CY5_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The FIFLRH group lists six sections in the order MORESETTINGS, PLATETYPE, PMTOPTICS,
        /// READAREA, SHAKE, WAVELENGTH. The GBLAZER, MONO and MULTITOX groups below use that same
        /// set and order.
        /// </summary>
        public static string Settings_EPFRET_FIFLRH_MORESETTINGS_HDR_TXT {
            get {
                // The culture is passed explicitly, so this text follows resourceCulture and not
                // any other culture a caller may be using while it builds the surrounding display.
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// PLATETYPE and PMTOPTICS under one prefix are looked up independently. Suppose a
        /// translation exists for one but not the other. The first then comes back in the requested
        /// language, while the second falls back to a parent or neutral entry, or comes back as
        /// null.
        /// </summary>
        public static string Settings_EPFRET_FIFLRH_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FIFLRH_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FIFLRH_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FIFLRH_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_FIFLRH_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_FIFLRH_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The GBLAZER group repeats the FIFLRH layout entry for entry, with only the middle key
        /// segment changed. For example, Settings_EPFRET_GBLAZER_SHAKE_HDR_TXT and
        /// Settings_EPFRET_FIFLRH_SHAKE_HDR_TXT each resolve to their own entry, even when the two
        /// texts are identical.
        /// </summary>
        public static string Settings_EPFRET_GBLAZER_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_GBLAZER_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_GBLAZER_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Repeated reads do not reload the resources each time. ResourceManager keeps the resource
        /// set it loaded for a culture and reuses it, so after the first read for a culture, each
        /// read is a name lookup in memory.
        /// </summary>
        public static string Settings_EPFRET_GBLAZER_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_GBLAZER_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_GBLAZER_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_GBLAZER_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// EPFRET_MONO, EPLUM_MONO and KINABS_MONO share the MONO segment but differ in family.
        /// They are separate keys, so editing the text for one leaves the others unchanged.
        /// </summary>
        public static string Settings_EPFRET_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// MULTITOX is the last EPFRET variant in this list. Its keys still begin with
        /// Settings_EPFRET_, so a search or rename across EPFRET headers by prefix has to cover
        /// these six as well.
        /// </summary>
        public static string Settings_EPFRET_MULTITOX_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MULTITOX_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MULTITOX_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MULTITOX_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MULTITOX_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPFRET_MULTITOX_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPFRET_MULTITOX_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Unlike its neighbours, this key has only the family segment and no variant or section
        /// suffix. It is read by exactly this name and is a separate entry from every longer
        /// Settings_EPLUM_ key.
        /// </summary>
        public static string Settings_EPLUM {
            get {
                // ResourceManager does no partial or prefix matching. So this short name never
                // stands in for a longer EPLUM key that is absent, and no longer key stands in for
                // it.
                return ResourceManager.GetString("Settings_EPLUM", resourceCulture);
            }
        }

        /// <summary>
        /// In this list the EPLUM family has the variants LUM, LUM384, LUM96, LUMBRET2, LUMCHROM,
        /// MONO, MULTI and TUNE. Each carries the same six sections as the EPFRET groups above.
        /// </summary>
        public static string Settings_EPLUM_LUM_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// LUM384 follows LUM but is a whole separate name. Settings_EPLUM_LUM_SHAKE_HDR_TXT is not
        /// used as a fallback for Settings_EPLUM_LUM384_SHAKE_HDR_TXT, because fallback runs only
        /// along cultures, never along key prefixes.
        /// </summary>
        public static string Settings_EPLUM_LUM384_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM384_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM384_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM384_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM384_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM384_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM384_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The LUM96 group holds its own copy of each of the six sections, so giving LUM96 a header
        /// text never changes the LUM or LUM384 headers.
        /// </summary>
        public static string Settings_EPLUM_LUM96_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM96_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM96_PLATETYPE_HDR_TXT {
            get {
                // Worked example: reading this property under de-DE checks the de-DE, de and
                // neutral resource sets, in that order, for the exact key
                // Settings_EPLUM_LUM96_PLATETYPE_HDR_TXT. It returns the first string it finds, or
                // null if none of the three sets has that key.
                return ResourceManager.GetString("Settings_EPLUM_LUM96_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM96_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM96_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM96_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM96_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM96_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM96_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUM96_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUM96_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Digits inside a variant segment, as in LUMBRET2, LUM384 and LUM96, are ordinary
        /// characters of the key. The resource entry must carry them in the same position for the
        /// lookup to match.
        /// </summary>
        public static string Settings_EPLUM_LUMBRET2_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUMBRET2_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUMBRET2_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUMBRET2_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUMBRET2_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUMBRET2_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUMBRET2_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUMBRET2_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUMBRET2_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUMBRET2_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUMBRET2_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUMBRET2_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// LUMCHROM is matched only as part of the whole key, so it needs its own six resource
        /// entries like the other EPLUM variants.
        /// </summary>
        public static string Settings_EPLUM_LUMCHROM_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUMCHROM_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUMCHROM_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUMCHROM_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUMCHROM_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUMCHROM_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUMCHROM_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUMCHROM_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUMCHROM_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUMCHROM_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_LUMCHROM_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_LUMCHROM_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// This group sits directly before the family-level Settings_EPLUM_MORESETTINGS_HDR_TXT.
        /// Take care not to confuse EPLUM_MONO_MORESETTINGS with EPLUM_MORESETTINGS when editing
        /// either one.
        /// </summary>
        public static string Settings_EPLUM_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is a family-level header with no variant segment. The EPLUM family-level sections
        /// are spread among the variant groups instead of kept in one block: MORESETTINGS follows
        /// MONO, PLATETYPE through SHAKE follow MULTI, and WAVELENGTH follows TUNE.
        /// </summary>
        public static string Settings_EPLUM_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// EPLUM_MULTI and EPTRF_MULTI use the same variant and section names under different
        /// families. They are distinct entries, and a missing translation in one is not filled from
        /// the other.
        /// </summary>
        public static string Settings_EPLUM_MULTI_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_MULTI_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_MULTI_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_MULTI_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_MULTI_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_MULTI_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_MULTI_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_MULTI_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_MULTI_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_MULTI_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_MULTI_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_MULTI_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the family-level PLATETYPE header, read by its own name. It is not a default for
        /// the per-variant PLATETYPE keys, which return null or a culture fallback when their own
        /// entry is absent.
        /// </summary>
        public static string Settings_EPLUM_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// EPLUM_TUNE mirrors EPTRF_TUNE further down. The two share variant and section names yet
        /// are separate entries, so either set of texts can change without touching the other.
        /// </summary>
        public static string Settings_EPLUM_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPLUM_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the family-level WAVELENGTH header and the last EPLUM accessor. It comes after
        /// the TUNE group rather than beside the other family-level EPLUM sections near MONO and
        /// MULTI.
        /// </summary>
        public static string Settings_EPLUM_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPLUM_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// A bare family key, read by exactly this name like Settings_EPLUM above. It is separate
        /// from every longer Settings_EPTRF_ key.
        /// </summary>
        public static string Settings_EPTRF {
            get {
                return ResourceManager.GetString("Settings_EPTRF", resourceCulture);
            }
        }
        
        /// <summary>
        /// In this list the EPTRF family has the variants HTRF, MULTI, TRFEUSA and TUNE, each with
        /// the same six sections. It also has a family-level set of those six.
        /// </summary>
        public static string Settings_EPTRF_HTRF_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_HTRF_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_HTRF_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_HTRF_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_HTRF_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_HTRF_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_HTRF_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_HTRF_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_HTRF_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_HTRF_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_HTRF_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_HTRF_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The EPTRF family-level sections are spread out the same way as the EPLUM ones.
        /// MORESETTINGS follows HTRF, PLATETYPE through SHAKE follow MULTI, and WAVELENGTH follows
        /// TUNE.
        /// </summary>
        public static string Settings_EPTRF_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_MULTI_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_MULTI_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_MULTI_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_MULTI_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_MULTI_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_MULTI_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_MULTI_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_MULTI_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_MULTI_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_MULTI_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_MULTI_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_MULTI_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Family-level PMTOPTICS differs from EPTRF_HTRF_PMTOPTICS_HDR_TXT and the other variant
        /// PMTOPTICS keys only by the missing variant segment. A lookup typo that drops the segment
        /// would silently fetch this text instead.
        /// </summary>
        public static string Settings_EPTRF_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The TRFEUSA segment has to appear in the resource entry in the same case and spelling
        /// for each of its six sections. Otherwise the affected accessor returns null.
        /// </summary>
        public static string Settings_EPTRF_TRFEUSA_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_TRFEUSA_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_TRFEUSA_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_TRFEUSA_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_TRFEUSA_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_TRFEUSA_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_TRFEUSA_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_TRFEUSA_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_TRFEUSA_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_TRFEUSA_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_TRFEUSA_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_TRFEUSA_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The EPTRF_TUNE group is the last EPTRF variant. It has the same six sections as HTRF,
        /// MULTI and TRFEUSA.
        /// </summary>
        public static string Settings_EPTRF_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_EPTRF_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Closes the EPTRF family. The next accessor starts KINABS, whose section set is not the
        /// same as the EPTRF and EPLUM sets.
        /// </summary>
        public static string Settings_EPTRF_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_EPTRF_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// A bare family key with no suffix, read by exactly this name like Settings_EPLUM and
        /// Settings_EPTRF.
        /// </summary>
        public static string Settings_KINABS {
            get {
                return ResourceManager.GetString("Settings_KINABS", resourceCulture);
            }
        }
        
        /// <summary>
        /// Here the KINABS_ABSMONO sections are MORESETTINGS, PLATETYPE, READAREA, SHAKE, TIMING
        /// and WAVELENGTH. In this list, TIMING occurs only in KINABS keys, so a section list taken
        /// from the EPFRET, EPLUM or EPTRF groups does not map one for one onto this group.
        /// </summary>
        public static string Settings_KINABS_ABSMONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_ABSMONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_ABSMONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_ABSMONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// TIMING sorts between SHAKE and WAVELENGTH. That places it near the end of each KINABS
        /// group, where any new section for that group would also need its own entry.
        /// </summary>
        public static string Settings_KINABS_ABSMONO_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_ABSMONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_ABSMONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// KINABS_MONO is a separate key segment from ABSMONO, EPFRET_MONO and EPLUM_MONO. Its
        /// texts are looked up under their own full names only.
        /// </summary>
        public static string Settings_KINABS_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_MONO_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MONO_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// These are the KINABS family-level headers, with no variant segment. The sections here
        /// are MORESETTINGS, PLATETYPE, READAREA, SHAKE, TIMING and WAVELENGTH, in that order.
        /// </summary>
        public static string Settings_KINABS_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// This family-level TIMING header is a separate entry from
        /// Settings_KINABS_ABSMONO_TIMING_HDR_TXT and Settings_KINABS_MONO_TIMING_HDR_TXT. Each of
        /// the three needs its own text in the resource file.
        /// </summary>
        public static string Settings_KINABS_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINABS_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINABS_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// A bare family key, read by exactly this name. It is separate from the longer
        /// Settings_KINALPHA_ keys that follow.
        /// </summary>
        public static string Settings_KINALPHA {
            get {
                return ResourceManager.GetString("Settings_KINALPHA", resourceCulture);
            }
        }
        
        /// <summary>
        /// ALPHA1536HTS is a variant segment of KINALPHA. Its digits and letters must match the
        /// resource entry exactly, as with every key in this class.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA1536HTS_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA1536HTS_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINALPHA_ALPHA1536HTS_PMTOPTICS_HDR_TXT {
            get {
                // Like every getter above, this one returns the string for resourceCulture at the
                // moment of the call. A display that switches language has to read the property
                // again rather than reuse a string read earlier.
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
    }
}
