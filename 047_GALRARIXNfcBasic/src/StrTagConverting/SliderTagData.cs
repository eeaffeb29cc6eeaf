/*
 * Holds a slider's tag fields and its filters, and turns itself into the encoded or readable tag
 * string through the slider converter.
 */
using System.Linq;

namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    public class SliderTagData : TagData
    {
        /// <summary>
        /// A slider carries Consts.MaxFiltersPerSlider filters.
        /// </summary>
        public SliderTagData()
        {
            Name = string.Empty;
            // Each slot gets its own FilterTagData with an empty name and three bands, so a new
            // slider has no null filter slots.
            Filter = Enumerable.Range(0, Consts.MaxFiltersPerSlider).Select(n => new FilterTagData()).ToArray();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so a slider made from a uid also gets its
        /// filter slots.
        /// </summary>
        public SliderTagData(string uid)
            : this()
        {
            Uid = uid;
        }

        public int Id { get; set; }

        public byte No { get; set; }

        public string Name { get; set; }

        public SlideProtection Protection { get; set; }

        public SlideType Type { get; set; }

        public bool IsStandard { get; set; }

        public FilterTagData[] Filter { get; set; }

        public string ToEncodedString()
        {
            return SliderStrTagConverter.Generate().ToEncodedString(this);
        }

        public string ToReadableString()
        {
            return SliderStrTagConverter.Generate().ToReadableString(this);
        }
    }
}
