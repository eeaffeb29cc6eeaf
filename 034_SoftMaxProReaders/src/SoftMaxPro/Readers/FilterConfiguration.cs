using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// The filters installed in a filter-based absorbance reader: one wavelength per slot (0 for an
    /// empty slot) and the range a filter wavelength may take.
    /// </summary>
    public class FilterConfiguration
    {
        private readonly List<double> mFilterList = new List<double>();

        public FilterConfiguration()
        {
            // The filter wheel of the Series 1 readers holds six filters.
            MaximumFilters = 6;
        }

        public int MinimumFilterWavelength { get; set; }

        public int MaximumFilterWavelength { get; set; }

        public int MaximumFilters { get; set; }

        /// <summary>
        /// The wavelength of each slot in slot order; 0 marks an empty slot.
        /// </summary>
        public List<double> FilterList
        {
            get { return mFilterList; }
        }

        /// <summary>
        /// The wavelengths of the slots that hold a filter, in slot order.
        /// </summary>
        public Collection<double> GetInstalledFilterList()
        {
            return new Collection<double>(mFilterList.Where(wavelength => wavelength > 0).ToList());
        }

        public override bool Equals(object obj)
        {
            var other = obj as FilterConfiguration;
            return other != null &&
                   MinimumFilterWavelength == other.MinimumFilterWavelength &&
                   MaximumFilterWavelength == other.MaximumFilterWavelength &&
                   MaximumFilters == other.MaximumFilters &&
                   mFilterList.SequenceEqual(other.mFilterList);
        }

        public override int GetHashCode()
        {
            return MinimumFilterWavelength ^ (MaximumFilterWavelength << 8) ^ mFilterList.Count;
        }
    }
}
