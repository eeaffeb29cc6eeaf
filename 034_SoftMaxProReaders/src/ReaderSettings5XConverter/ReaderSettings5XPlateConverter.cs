/*
 * Maps integer microplate ids to full plate names held in a dictionary that the static constructor
 * fills once. GetFullPlateName is the only lookup. It returns null for any id not in the table,
 * unlike the compound source lookup, which returns a placeholder string. Callers must check for
 * null before using the name.
 */
using System;
using System.Collections.Generic;
// using MD.ReaderWriterInterface; (nothing of it is used, and no part holds such a namespace)
using GALRARIX.Utilities;

namespace SoftMaxPro.Readers.ReaderSettings5XConverter
{
    public static class ReaderSettings5XPlateConverter
    {
        /// <summary>
        /// Written only in the static constructor. Keys are plate ids, and values are the names
        /// handed back unchanged by GetFullPlateName.
        /// </summary>
        private static Dictionary<int, string> mMicroplateLibIn5x;

        /// <summary>
        /// Runs once, before the first lookup. Because Dictionary.Add throws on a repeated key,
        /// adding any id twice would make the type initializer fail, and every later call would
        /// throw TypeInitializationException.
        /// </summary>
        static ReaderSettings5XPlateConverter()
        {
            //plate id to full name mapping
            mMicroplateLibIn5x = new Dictionary<int, string>();
            // As the names show, ids come in blocks by well count: 700-712 for 96 wells, 715-726
            // for 384, 730-732 for 48, 735-738 for 24, 740-742 for 12 and 745-747 for 6. Gaps such
            // as 713, 714 or 727 have no entry and look up as null.
            mMicroplateLibIn5x.Add(700, "96 Well Standard clrbtm");
            mMicroplateLibIn5x.Add(701, "96 Well Standard opaque");
            mMicroplateLibIn5x.Add(702, "96 Well Greiner blk/clrbtm");
            mMicroplateLibIn5x.Add(703, "96 Well Greiner clear");
            mMicroplateLibIn5x.Add(704, "96 Well Costar blk/clrbtm");
            mMicroplateLibIn5x.Add(705, "96 Well Costar clear");
            mMicroplateLibIn5x.Add(706, "96 Well Falcon clear");
            mMicroplateLibIn5x.Add(707, "96 Well BD Optilux/Biocoat");
            mMicroplateLibIn5x.Add(708, "96 Well SpectraTest FL1");
            mMicroplateLibIn5x.Add(709, "96 Well Corning Half Area flat btm");
            mMicroplateLibIn5x.Add(710, "96 Well BD FluoroBlak MW Insert");
            mMicroplateLibIn5x.Add(711, "96 Well MDC HE PS");
            mMicroplateLibIn5x.Add(712, "96 Well Corning Half Area flat clrbtm");

            mMicroplateLibIn5x.Add(715, "384 Well Standard clrbtm");
            mMicroplateLibIn5x.Add(716, "384 Well Standard opaque");
            mMicroplateLibIn5x.Add(717, "384 Well Greiner blk/clr");
            mMicroplateLibIn5x.Add(718, "384 Well Greiner clear");
            mMicroplateLibIn5x.Add(719, "384 Well Costar wht/clr");
            mMicroplateLibIn5x.Add(720, "384 Well Costar blk/clr");
            mMicroplateLibIn5x.Add(721, "384 Well Costar black");
            mMicroplateLibIn5x.Add(722, "384 Well Falcon blk/clr");
            mMicroplateLibIn5x.Add(723, "384 Well Corning flatbtm");
            mMicroplateLibIn5x.Add(724, "384 Well Corning clr/flatbtm");
            mMicroplateLibIn5x.Add(725, "384 Well Corning low vol/rndbtm");
            mMicroplateLibIn5x.Add(726, "384 Well MDC HE PS");

            mMicroplateLibIn5x.Add(730, "48 Well Standard clrbtm");
            mMicroplateLibIn5x.Add(731, "48 Well Standard opaque");
            mMicroplateLibIn5x.Add(732, "48 Well Standard clrbtm Abs");

            mMicroplateLibIn5x.Add(735, "24 Well Standard clrbtm");
            mMicroplateLibIn5x.Add(736, "24 Well Standard opaque");
            mMicroplateLibIn5x.Add(737, "24 Well Standard clrbtm Abs");
            mMicroplateLibIn5x.Add(738, "24 Well BD FluoroBlak MW Insert");

            mMicroplateLibIn5x.Add(740, "12 Well Standard clrbtm");
            mMicroplateLibIn5x.Add(741, "12 Well Standard opaque");
            mMicroplateLibIn5x.Add(742, "12 Well Standard clrbtm Abs");

            mMicroplateLibIn5x.Add(745, "6 Well Standard clrbtm");
            mMicroplateLibIn5x.Add(746, "6 Well Standard opaque");
            mMicroplateLibIn5x.Add(747, "6 Well Standard clrbtm Abs");

            // A second id range starting at 5000 holds further 96 and 384 well names. These are
            // separate keys from the 700 block, so 5000 and 700 return different names.
            mMicroplateLibIn5x.Add(5000, "96-well Standard");
            mMicroplateLibIn5x.Add(5001, "96 Corning Half Area flat btm");
            mMicroplateLibIn5x.Add(5100, "384-well Standard");
        }
        public static string GetFullPlateName(int plateID)
        {
            // ContainsKey guards the indexer so that a missing id yields null instead of a
            // KeyNotFoundException. Trace: 715 returns "384 Well Standard clrbtm", while 750 is
            // absent and returns null.
            if(mMicroplateLibIn5x.ContainsKey(plateID))
            {
                return mMicroplateLibIn5x[plateID];
            }
            return null;
        }
    }
}
