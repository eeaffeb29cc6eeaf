/*
 * Holds a filter's tag fields and bands, and formats itself through the filter converter.
 */
using System.Linq;

namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    public class FilterTagData : TagData
    {
        /// <summary>
        /// A filter tag holds three bands.
        /// </summary>
        public FilterTagData()
        {
            Name = string.Empty;
            // Each band gets its own FilterBand, so changing one leaves the others alone; Name
            // starts empty rather than null.
            Band = Enumerable.Range(0, 3).Select(n => new FilterBand()).ToArray();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so a filter made from a uid also gets the empty
        /// name and three bands.
        /// </summary>
        public FilterTagData(string uid)
            : this()
        {
            Uid = uid;
        }

        public int FilterId { get; set; }

        public string Name { get; set; }

        public byte Type { get; set; }

        public byte MeasureType { get; set; }

        public byte Polarization { get; set; }

        public byte ExtensionModuleOnly { get; set; }

        public FilterBand[] Band { get; set; }

        public string ToReadableString()
        {
            return FilterStrTagConverter.Generate().ToReadableString(this);
        }
    }
}
