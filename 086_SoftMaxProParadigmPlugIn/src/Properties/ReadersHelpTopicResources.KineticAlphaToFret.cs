/*
 * Exposes named localized strings as read-only static properties, each fetching its text on demand
 * from the class's ResourceManager. Each getter passes a key literal identical to its own property
 * name, together with the shared resourceCulture field. The returned text therefore depends on
 * whichever culture that field holds at the moment of the read, and nothing is stored between
 * reads. Keys form families: a prefix such as Settings_KINFL_FICOFL followed by one of up to seven
 * section suffixes, plus a few bare or two-segment keys.
 */
namespace SoftMaxPro.ParadigmPlugIn.Properties {
    public partial class ReadersHelpTopicResources {
        
        /// <summary>
        /// The key literal must match an entry name in the resource data exactly, including case,
        /// since the standard ResourceManager compares names case-sensitively by default. Renaming
        /// the property alone leaves the lookup intact, while editing the literal alone makes it
        /// miss the entry.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA1536HTS_READAREA_HDR_TXT {
            get {
                // resourceCulture is read afresh on every call, so assigning it changes the result
                // of every later read of every property here. With the standard ResourceManager, a
                // null culture means the calling thread's current UI culture is used.
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_READAREA_HDR_TXT", resourceCulture);
            }
        }

        /// <summary>
        /// With the standard ResourceManager, a key absent from the requested culture falls back
        /// through parent cultures to the neutral resources. If the key is absent there too,
        /// GetString returns null instead of throwing, so code that displays this value should
        /// tolerate null.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA1536HTS_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// There is no setter, so the property offers no way to replace the text at run time. The
        /// wording for each culture lives in the resource entries and is changed there, not in this
        /// code.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA1536HTS_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the last of the four ALPHA1536HTS properties. The key, not the suffix, selects
        /// the text, so Settings_KINALPHA_ALPHA1536HTS_WAVELENGTH_HDR_TXT and
        /// Settings_KINALPHA_ALPHA384HTS_WAVELENGTH_HDR_TXT can return entirely different strings
        /// despite sharing a suffix.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA1536HTS_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA1536HTS_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Example: reading this property while resourceCulture is null calls GetString with this
        /// key and null, so the lookup uses CurrentUICulture at that instant. If that culture
        /// changes between two reads, the two results can differ.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA384HTS_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Because the property is static, it can be read without creating an instance of
        /// ReadersHelpTopicResources. The lookup runs on every read, so code that needs the same
        /// text repeatedly in a loop can keep the result in a local variable.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA384HTS_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// ReadersHelpTopicResources is declared partial, so every property name shares one member
        /// namespace across all of the class's declarations. Adding a second property with this
        /// name anywhere in the class is a compile error, not an override.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA384HTS_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Within a family the seven suffixes appear in alphabetical order. This ordering has no
        /// runtime effect, but it keeps each prefix's entries adjacent, so a missing suffix is easy
        /// to spot when the list is edited.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA384HTS_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// ALPHA384HTS and ALPHA384STD have identical suffix sets. Nothing here maps one family's
        /// property to the other's, so a call site choosing between the two variants has to name a
        /// property from each family itself.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA384HTS_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// If the resource entry stored under this key holds a non-string object, the standard
        /// ResourceManager's GetString throws InvalidOperationException rather than converting that
        /// object to text.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA384HTS_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// A misspelled key literal still compiles because the key is an ordinary string. The
        /// mistake only shows at run time as a null return, so a new property should be copied from
        /// a working one and its literal checked against its name.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA384HTS_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384HTS_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// This property starts the ALPHA384STD family, which lists the same seven suffixes in the
        /// same order as the ALPHA384HTS family above.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA384STD_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// As elsewhere here, the culture argument is the shared field and never a parameter. A
        /// caller wanting this text in a specific culture has to set resourceCulture before the
        /// read, which also changes every other property's output.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA384STD_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each read goes through ResourceManager.GetString again. The standard ResourceManager
        /// keeps loaded resource sets internally, so repeated reads avoid reloading resource data
        /// but still perform a name lookup.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA384STD_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter adds no formatting of its own. Any placeholders or markup inside the stored
        /// text reach the caller unchanged, and any substitution has to be done by the caller.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA384STD_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter has the same shape as its neighbours: one GetString call with a literal key
        /// and the shared culture, and no branching. A maintainer adding a key for a new section
        /// can follow this pattern exactly.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA384STD_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returning null for a missing entry means a culture-specific resource file lacking this
        /// key only affects this property when the neutral resources also lack it. Otherwise
        /// fallback supplies the neutral text.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA384STD_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the last ALPHA384STD entry, and the KINALPHA keys end here. The KINFL families
        /// that follow use the same seven-suffix layout.
        /// </summary>
        public static string Settings_KINALPHA_ALPHA384STD_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINALPHA_ALPHA384STD_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Settings_KINFL has no section suffix, so it resolves to its own resource entry. It
        /// shares a prefix with the keys below, but that prefix creates no lookup relationship,
        /// fallback or default between them.
        /// </summary>
        public static string Settings_KINFL {
            get {
                return ResourceManager.GetString("Settings_KINFL", resourceCulture);
            }
        }
        
        /// <summary>
        /// The FICFPYFP segment also appears under the KINFRET prefix further down. The two
        /// families have matching suffixes but entirely separate keys, so editing the text of one
        /// leaves the other unchanged.
        /// </summary>
        public static string Settings_KINFL_FICFPYFP_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PLATETYPE suffix recurs in every seven-entry family in this class. Each occurrence
        /// is a distinct resource entry, with no sharing between families.
        /// </summary>
        public static string Settings_KINFL_FICFPYFP_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICFPYFP_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// This ends the KINFL_FICFPYFP family. Its seven properties follow the order MORESETTINGS,
        /// PLATETYPE, PMTOPTICS, READAREA, SHAKE, TIMING, WAVELENGTH, as every complete family here
        /// does.
        /// </summary>
        public static string Settings_KINFL_FICFPYFP_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICFPYFP_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// FICOFL starts another seven-key family under KINFL. Like FICFPYFP, it is mirrored by a
        /// KINFRET family with the same middle segment.
        /// </summary>
        public static string Settings_KINFL_FICOFL_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICOFL_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICOFL_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// FICY3CY5 keys are looked up exactly as written, digits included. The standard
        /// ResourceManager matches resource names as whole strings, with no tokenizing or
        /// normalization.
        /// </summary>
        public static string Settings_KINFL_FICY3CY5_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_FICY3CY5_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FICY3CY5_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The FIFLRH family under KINFL has all seven suffixes. Its KINFRET counterpart near the
        /// end follows the same pattern of key literals.
        /// </summary>
        public static string Settings_KINFL_FIFLRH_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_READAREA_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_SHAKE_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_TIMING_HDR_TXT", resourceCulture);
            }
        }

        public static string Settings_KINFL_FIFLRH_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_FIFLRH_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }

        /// <summary>
        /// GBLAZER begins another seven-key family. Reads of these properties depend on
        /// resourceCulture the same way as all the others, so one culture change switches every
        /// family together.
        /// </summary>
        public static string Settings_KINFL_GBLAZER_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_GBLAZER_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_GBLAZER_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_GBLAZER_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_GBLAZER_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_GBLAZER_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_GBLAZER_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_GBLAZER_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// MONO is the next family. Its keys sort before the two-segment key
        /// Settings_KINFL_MORESETTINGS_HDR_TXT, which is why that key appears between the MONO and
        /// MULTI groups rather than beside Settings_KINFL.
        /// </summary>
        public static string Settings_KINFL_MONO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MONO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MONO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MONO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MONO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MONO_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MONO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MONO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// This two-segment key has no middle variant segment. It is a separate entry from every
        /// three-segment MORESETTINGS key, so a missing variant-specific entry does not fall back
        /// to it: the lookup simply returns null.
        /// </summary>
        public static string Settings_KINFL_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// MULTI and MULTITOX are different families even though one name begins with the other.
        /// Their keys differ after MULTI, so a lookup for one can never return the other's text.
        /// </summary>
        public static string Settings_KINFL_MULTI_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MULTI_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MULTI_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MULTI_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MULTI_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MULTI_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MULTI_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTI_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// MULTITOX begins its own seven-key family, listed right after the MULTI family.
        /// </summary>
        public static string Settings_KINFL_MULTITOX_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MULTITOX_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MULTITOX_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MULTITOX_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MULTITOX_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MULTITOX_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_MULTITOX_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_MULTITOX_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The two-segment Settings_KINFL keys are split around the TUNE family. PLATETYPE,
        /// PMTOPTICS, READAREA, SHAKE and TIMING appear here, while WAVELENGTH follows the TUNE
        /// entries in name order.
        /// </summary>
        public static string Settings_KINFL_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TIMING_HDR_TXT", resourceCulture);
            }
        }

        /// <summary>
        /// TUNE is the last three-segment family under KINFL. Like the others, it provides the full
        /// seven suffixes, each resolved independently by GetString.
        /// </summary>
        public static string Settings_KINFL_TUNE_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_TUNE_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_TUNE_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_TUNE_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_TUNE_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_TUNE_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFL_TUNE_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_TUNE_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Settings_KINFL_WAVELENGTH_HDR_TXT closes the KINFL keys. It is placed after the TUNE
        /// family because the listing follows key names rather than grouping all two-segment keys
        /// together.
        /// </summary>
        public static string Settings_KINFL_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFL_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Settings_KINFP is a bare key like Settings_KINFL, looked up on its own with no relation
        /// to the Settings_KINFP families that follow.
        /// </summary>
        public static string Settings_KINFP {
            get {
                return ResourceManager.GetString("Settings_KINFP", resourceCulture);
            }
        }
        
        /// <summary>
        /// FPFLUO begins the first KINFP family. It has the same seven suffixes as the KINFL
        /// families, but its keys carry the KINFP prefix, so they resolve to different entries.
        /// </summary>
        public static string Settings_KINFP_FPFLUO_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_FPFLUO_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_FPFLUO_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_FPFLUO_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_FPFLUO_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_FPFLUO_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_FPFLUO_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPFLUO_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// FPRHOD is the second KINFP family. Its seven keys use the same literal-matches-name
        /// pattern.
        /// </summary>
        public static string Settings_KINFP_FPRHOD_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_FPRHOD_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_FPRHOD_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_FPRHOD_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_FPRHOD_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_FPRHOD_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_FPRHOD_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_FPRHOD_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The two-segment Settings_KINFP keys follow the FPRHOD family. Their suffixes run from
        /// MORESETTINGS to WAVELENGTH without interruption, since no KINFP family name sorts
        /// between them.
        /// </summary>
        public static string Settings_KINFP_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFP_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFP_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Settings_KINFRET is the bare key for the KINFRET prefix. It returns its own entry's text
        /// and, like the other bare keys, acts as no default for the suffixed keys.
        /// </summary>
        public static string Settings_KINFRET {
            get {
                return ResourceManager.GetString("Settings_KINFRET", resourceCulture);
            }
        }

        /// <summary>
        /// KINFRET_FICFPYFP mirrors KINFL_FICFPYFP key for key, with only the prefix changed. A
        /// mismatch between the two lists would show up as null from one family's property and text
        /// from the other's.
        /// </summary>
        public static string Settings_KINFRET_FICFPYFP_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICFPYFP_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICFPYFP_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICFPYFP_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICFPYFP_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICFPYFP_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICFPYFP_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICFPYFP_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The KINFRET_FICOFL family repeats the KINFL_FICOFL suffixes. Each getter still performs
        /// its own independent lookup with the shared culture.
        /// </summary>
        public static string Settings_KINFRET_FICOFL_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICOFL_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICOFL_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// KINFRET_FICY3CY5 follows the same seven-key layout. The key literal is the only thing
        /// distinguishing it from the KINFL family with the same middle segment.
        /// </summary>
        public static string Settings_KINFRET_FICY3CY5_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_PMTOPTICS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_PMTOPTICS_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_READAREA_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_READAREA_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_SHAKE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_SHAKE_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_TIMING_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_TIMING_HDR_TXT", resourceCulture);
            }
        }
        
        public static string Settings_KINFRET_FICY3CY5_WAVELENGTH_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FICY3CY5_WAVELENGTH_HDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The KINFRET_FIFLRH family starts here with MORESETTINGS, keeping the alphabetical suffix
        /// order used by every other family.
        /// </summary>
        public static string Settings_KINFRET_FIFLRH_MORESETTINGS_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_MORESETTINGS_HDR_TXT", resourceCulture);
            }
        }

        /// <summary>
        /// Like every getter here, this one returns whatever GetString yields for its exact key
        /// under the current resourceCulture, or null when neither that culture nor the neutral
        /// resources contain the entry.
        /// </summary>
        public static string Settings_KINFRET_FIFLRH_PLATETYPE_HDR_TXT {
            get {
                return ResourceManager.GetString("Settings_KINFRET_FIFLRH_PLATETYPE_HDR_TXT", resourceCulture);
            }
        }
    }
}
