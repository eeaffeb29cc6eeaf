/*
 * Keeps a process-wide registry of reader accessors, keyed by translated unique ID and compared
 * ignoring case. CreateAccessor fills in a missing ID from the display name, translates it through
 * AccessorMapperFactory, and returns the existing entry or adds a new one. As a result, the first
 * registration of an ID fixes its display name and unit. ExistingAccessors hands out copies of the
 * named entries, CleanAccessors empties the registry, and ReaderAccessorProperties pairs a
 * registered accessor with the attribute's selection flag. The class takes no lock of its own;
 * AccessorDictionary wraps its calls in its own lock.
 */
using System;
using System.Collections.Generic;
using SoftMaxPro.ReaderInterface;
using Pellalin.Analysis.Logic.AnalysisSettings;

namespace SoftMaxPro.LMBPlugIn.PellalinAccessors
{
    internal class ReaderAccessor : IReaderAccessor
    {
        #region Static Members

        /// <summary>
        /// Static, so entries persist for every caller until CleanAccessors runs.
        /// </summary>
        private static readonly Dictionary<string ,IReaderAccessor> s_accessorDictionary = new Dictionary<string ,IReaderAccessor>(StringComparer.CurrentCultureIgnoreCase);

        internal static IEnumerable<IReaderAccessor> ExistingAccessors()
        {
            List<IReaderAccessor> readerAccessors = new List<IReaderAccessor>();

            foreach(var readerAccessor in s_accessorDictionary)
            {
                IReaderAccessor accessor = readerAccessor.Value;

                if(accessor != null && !String.IsNullOrEmpty(accessor.AccessorName))
                {
                    // Entries with a null or empty AccessorName are skipped, and the rest are
                    // returned as new copies rather than the stored instances.
                    readerAccessors.Add(new ReaderAccessor(accessor));
                }
            }

            return readerAccessors;
        }

        internal static void CleanAccessors()
        {
            s_accessorDictionary.Clear();
        }

        internal static IReaderAccessor CreateAccessor(string displayName, string accessorId, string unit)
        {
            // Example: a null or empty ID with display name "Total Area" becomes "TotalArea".
            if(String.IsNullOrEmpty(accessorId))
            {
                accessorId = MakeAccessorId(displayName);
            }

            string translatedUniqueID = AccessorMapperFactory.AccessorMapper.TranslateUniqueID(accessorId);

            IReaderAccessor readerAccessor = null;
            // A later call with the same translated ID gets the first stored accessor unchanged,
            // even if it uses different casing, display name or unit.
            if(!s_accessorDictionary.TryGetValue(translatedUniqueID, out readerAccessor))
            {
                readerAccessor = new ReaderAccessor(displayName, translatedUniqueID, unit);
                s_accessorDictionary.Add(translatedUniqueID, readerAccessor);
            }

            return readerAccessor;
        }


        #endregion

        #region Ctors

        private ReaderAccessor(string displayName, string accessorName, string unit)
        {
            AccessorName = accessorName;
            DisplayName = displayName;
            Unit = unit;
        }

        private ReaderAccessor(IReaderAccessor readerAccessor)
        {
            AccessorName = readerAccessor.AccessorName;
            DisplayName = readerAccessor.DisplayName;
            Unit = readerAccessor.Unit;
        }
        #endregion

        private static string MakeAccessorId(string displayName)
        {
            if(String.IsNullOrEmpty(displayName))
            {
                return String.Empty;
            }

            // Removes every space, then Trim strips any other leading or trailing whitespace; a
            // null or empty name yields an empty ID.
            return displayName.Replace(" ", String.Empty).Trim();
        }

        #region IReaderAccessor Members

        public string AccessorName { get; private set; }

        public string DisplayName { get; private set; }

        public string Unit { get; private set; }

        #endregion
    }

    internal class ReaderAccessorProperties : IReaderAccessorProperties
    {
        internal static IReaderAccessorProperties CreateAccessorProperties(IMeasurementAttributeProperty measurementAttribute)
        {
            // Registers or reuses the accessor for this attribute with an empty unit, so the
            // returned properties point at the registry entry.
            IReaderAccessor readerAccessor = ReaderAccessor.CreateAccessor(measurementAttribute.Name, measurementAttribute.UniqueID, string.Empty);

            if(readerAccessor != null)
            {
                return new ReaderAccessorProperties(readerAccessor, measurementAttribute.IsSelected);
            }

            return null;
        }

        private ReaderAccessorProperties(IReaderAccessor accessor, bool accessorSelected)
        {
            Accessor = accessor;
            IsAccessorSelected = accessorSelected;
        }

        public IReaderAccessor Accessor { get; private set; }

        public bool IsAccessorSelected { get; private set; }
    }
}
