/*
 * Maps integer compound source ids to display names held in a dictionary that the static
 * constructor fills once. GetCompoundSourceName is the only read path. It returns the fixed text
 * "Unknown" for any id not in the table, so callers always receive a non-null string.
 */
using System.Collections.Generic;

namespace SoftMaxPro.Readers.ReaderSettings5XConverter
{
    public static class ReaderSettings5XCompoundSourceConverter
    {
        /// <summary>
        /// Written only by the static constructor and only read afterwards. Keys are the ids
        /// exactly as passed to GetCompoundSourceName.
        /// </summary>
        private static Dictionary<int, string> _mCompoundSourceLibIn5x;

        /// <summary>
        /// Runs once, before the first call to GetCompoundSourceName. Dictionary.Add throws on a
        /// repeated key, so adding an id twice would make the type initializer fail and every later
        /// call throw TypeInitializationException.
        /// </summary>
        static ReaderSettings5XCompoundSourceConverter()
        {
            //compoundsource id to full name mapping
            _mCompoundSourceLibIn5x = new Dictionary<int, string>();

            _mCompoundSourceLibIn5x.Add(65664, "Beckman 96 2.3mL");
            _mCompoundSourceLibIn5x.Add(131200, "Costar 96 opaque .3mL");
            _mCompoundSourceLibIn5x.Add(196736, "Costar 96 Ubtm clear .3mL");
            _mCompoundSourceLibIn5x.Add(262272, "Costar 96 Vbtm .3mL");
            _mCompoundSourceLibIn5x.Add(327808, "Greiner 96 Vbtm .3mL");
            _mCompoundSourceLibIn5x.Add(393344, "Nunc 96 Vbtm clear .3mL");
            _mCompoundSourceLibIn5x.Add(458880, "Polyfiltronics 96 2mL");

            // These ids are not added in numeric order (65668 comes before 65667). The order of
            // the Add calls has no effect on lookups.
            _mCompoundSourceLibIn5x.Add(65665, "Beckman 20mL Trough");
            _mCompoundSourceLibIn5x.Add(65666, "Whatman 24 well Uniplate");
            _mCompoundSourceLibIn5x.Add(65668, "Seahorse Bios. 24 Col Vbtm 3.5mL");
            _mCompoundSourceLibIn5x.Add(65667, "Greiner blk/clrbtm");
            _mCompoundSourceLibIn5x.Add(131203, "Greiner Clear");
            _mCompoundSourceLibIn5x.Add(196739, "Greiner Deep Ubtm");
            _mCompoundSourceLibIn5x.Add(262275, "Falcon Clear Flatbtm");
            _mCompoundSourceLibIn5x.Add(327811, "Packard Black");
            _mCompoundSourceLibIn5x.Add(393347, "Nunc Clear");
            _mCompoundSourceLibIn5x.Add(458883, "Costar Blk/clr btm");
            _mCompoundSourceLibIn5x.Add(524419, "Costar Clear");
            _mCompoundSourceLibIn5x.Add(589955, "Costar Deep Ubtm");
            _mCompoundSourceLibIn5x.Add(655491, "Greiner Polypropylene V base");
        }
        public static string GetCompoundSourceName(int sourceId)
        {
            // Trace: 65664 returns the first entry's name, while an absent id such as 100 skips
            // the indexer and falls through to "Unknown".
            if(_mCompoundSourceLibIn5x.ContainsKey(sourceId))
            {
                return _mCompoundSourceLibIn5x[sourceId];
            }
            return "Unknown";
        }
    }
}
