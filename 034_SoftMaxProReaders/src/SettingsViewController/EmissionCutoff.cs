using System.Collections.Generic;
using System.Collections.ObjectModel;
using CultureInfo = System.Globalization.CultureInfo;

namespace SoftMaxPro.Readers.SettingsViewController
{
    using Properties = SoftMaxPro.ReadersCommon.Properties;

    /// <summary>
    /// Emission cut-off constuctor class
    /// </summary>
    public class EmissionCutoff
    {
        #region structure

        /// <summary>
        /// CutoffFilter structure stores Filter name, wavelength limit and position detail of Emission cut-off 
        /// </summary>
        public struct CutoffFilter
        {
            /// <summary>
            /// Emission cut-off Filter name
            /// </summary>
            public string filterName;

            /// <summary>
            /// Emission cut-off upper limit 
            /// </summary>
            public int upperLimit;

            /// <summary>
            /// Emission cut-off filter position 
            /// </summary>
            public int filterPosition;

            /// <summary>
            /// Assigning value to CutoffFilter structure.
            /// </summary>
            /// <param name="filterName">EmissionCut-off filter name</param>
            /// <param name="upperLimit">EmissionCut-off filter upper limit</param>
            /// <param name="filterIndex">EmissionCut-off filter wheel position</param>
            public CutoffFilter(string filterName, int upperLimit, int filterIndex)
            {
                this.filterName = filterName;
                this.upperLimit = upperLimit;
                this.filterPosition = filterIndex;
            }
        }

        #endregion

        /// <summary>
        /// Represents the type of filter for the cutoff wavelengths
        /// </summary>
        public enum CutoffFilterType
        {
            /// <summary>
            /// Default cutoff filter wheel clip is installed in the reader
            /// </summary>
            GeminiFilter = 0,

            /// <summary>
            /// EM-filter is installed in the reader
            /// </summary>
            GeminiEMFilter = 1,
            // Names the Paradigm plug-in (086) uses.
            AvailableFilters = 3,
            Spectrum = 4
        }

        /// <summary>
        ///  Low and high cut-off wavelength limit
        /// </summary> 
        private const int lowestWavelength = 200;
        /// <summary>
        /// Wavelengths at or above 900 count as out of range in both lookups; the upper bound is
        /// exclusive.
        /// </summary>
        private const int highestWavelength = 900;

        /// <summary>
        /// List of Emission cut-off filter
        /// </summary>
        private List<CutoffFilter> filters = new List<CutoffFilter>();

        /// <summary>
        /// Cutoff out of range constant value
        /// </summary>
        private const int constOutOfRange = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="EmissionCutoff"/> class.
        /// </summary>
        /// <param name="filterType">Emission cutoff filter type</param>
        public EmissionCutoff(CutoffFilterType filterType)
        {
            // Any value other than GeminiEMFilter, including undefined enum values, loads the
            // default table.
            if (filterType == CutoffFilterType.GeminiEMFilter)
            {
                LoadGeminiEmFilter();
            }
            else
            {
                LoadGeminiFilter();
            }
        }

        /// <summary>
        /// Loads GEMINI EM cutoff filters 
        /// </summary>
        private void LoadGeminiEmFilter()
        {
            // In the EM table, wavelengths below 322 use no cut-off (position 1). The 325 filter
            // sits at position 16, so table order differs from wheel position.
            filters.Add(new CutoffFilter(Properties.Resources.None, 322, 1));
            filters.Add(new CutoffFilter("325", 415, 16));
            filters.Add(new CutoffFilter("420", 435, 2));
            filters.Add(new CutoffFilter("435", 455, 3));
            filters.Add(new CutoffFilter("455", 475, 4));
            filters.Add(new CutoffFilter("475", 495, 5));
            filters.Add(new CutoffFilter("495", 515, 6));
            filters.Add(new CutoffFilter("515", 530, 7));
            filters.Add(new CutoffFilter("530", 550, 8));
            filters.Add(new CutoffFilter("550", 570, 9));
            filters.Add(new CutoffFilter("570", 590, 10));
            filters.Add(new CutoffFilter("590", 610, 11));
            filters.Add(new CutoffFilter("610", 630, 12));
            filters.Add(new CutoffFilter("630", 665, 13));
            filters.Add(new CutoffFilter("665", 695, 14));
            filters.Add(new CutoffFilter("695", highestWavelength, 15));
        }

        /// <summary>
        /// Loads GEMINI default cutoff filters 
        /// </summary>
        private void LoadGeminiFilter()
        {
            // Clear does nothing on a new instance; both loaders assume the list starts empty.
            filters.Clear();

            // Without the EM clip, the no-cut-off entry reaches to 415 and there is no 325 filter,
            // so the table has 15 entries.
            filters.Add(new CutoffFilter(Properties.Resources.None, 415, 1));
            filters.Add(new CutoffFilter("420", 435, 2));
            filters.Add(new CutoffFilter("435", 455, 3));
            filters.Add(new CutoffFilter("455", 475, 4));
            filters.Add(new CutoffFilter("475", 495, 5));
            filters.Add(new CutoffFilter("495", 515, 6));
            filters.Add(new CutoffFilter("515", 530, 7));
            filters.Add(new CutoffFilter("530", 550, 8));
            filters.Add(new CutoffFilter("550", 570, 9));
            filters.Add(new CutoffFilter("570", 590, 10));
            filters.Add(new CutoffFilter("590", 610, 11));
            filters.Add(new CutoffFilter("610", 630, 12));
            filters.Add(new CutoffFilter("630", 665, 13));
            filters.Add(new CutoffFilter("665", 695, 14));
            filters.Add(new CutoffFilter("695", highestWavelength, 15));
        }

        #region funtions

        /// <summary>
        /// Gets filter name list.
        /// </summary>
        /// <returns>Returns a collection of filter names.</returns>
        public Collection<string> GetFilterNames()
        {
            Collection<string> filterNames = new Collection<string>();

            foreach (var filter in filters)
            {
                filterNames.Add(filter.filterName);
            }

            return filterNames;
        }

        /// <summary>
        /// Gets Filter index number.
        /// </summary>
        /// <param name="wavelength">Takes wavelength value.</param>
        /// <returns>Returns filter index number.</returns>
        public int GetFilterIndex(int wavelength)
        {
            if ((wavelength < lowestWavelength) || (wavelength >= highestWavelength))
            {
                return constOutOfRange;
            }

            // Example, EM table: 500 falls to the "495" filter (limit 515), position 6. In range,
            // some filter always matches because the last limit is 900.
            return filters.Find(filter => filter.upperLimit > wavelength).filterPosition;
        }

        /// <summary>
        /// Returns filter name based wavelength.
        /// </summary>
        /// <param name="wavelength">Takes wavelength value.</param>
        /// <returns>Returns filter name.</returns>
        public string GetFilterName(int wavelength)
        {
            // Zero is let through on purpose: it matches the first entry and gives the no-filter
            // name. GetFilterIndex treats 0 as out of range instead.
            if (((wavelength < lowestWavelength) && (wavelength != 0)) || (wavelength >= highestWavelength))
            {
                return string.Empty;
            }

            // Example: 420 gives "435", because the "420" entry's limit of 435 is the first limit
            // above it; names are cut-off wavelengths, not ranges.
            return filters.Find(filter => filter.upperLimit > wavelength).filterName;
        }

        /// <summary>
        /// Gets Filter Wheel index number
        /// </summary>
        /// <param name="cutoffFilter">cutoffFilter value</param>
        /// <returns>Returns Filter index number.</returns>
        public int MapCutoffFilterValueToFilterWheelPosition(double cutoffFilter)
        {
            // A negative value means no filter. Otherwise the invariant-culture text must match a
            // name exactly, e.g. 495.0 becomes "495". A fractional or unknown value matches
            // nothing, and Find returns a default struct with position 0.
            string filterName = cutoffFilter < 0 ? Properties.Resources.None : cutoffFilter.ToString(CultureInfo.InvariantCulture);
            return filters.Find(filter => filter.filterName == filterName).filterPosition;
        }

        /// <summary>
        /// Gets the cutoff Filter name
        /// </summary>
        /// <param name="index">Index value</param>
        /// <returns>Returns Filter name</returns>
        public string GetCutoffFilterNameOnWheelPosition(int index)
        {
            if (index == 1)
            {
                // Position 1 is always the no-cut-off entry at list index 0. For any other
                // position, the entry with that wheel position is used, else the list index.
                return filters[0].filterName;
            }
            else if (index < filters.Count || filters.Exists(filter => filter.filterPosition == index))
            {
                int listIndex = filters.FindIndex(filter => filter.filterPosition == index);
                return filters[listIndex >= 0 ? listIndex : index].filterName;
            }
            else
            {
                // Indexes past the table fall back to the second entry. A negative index does not
                // reach this branch and throws ArgumentOutOfRangeException.
                return filters[1].filterName;
            }
        }

        #endregion
    }
}
