/*
 * Encodes a per-well read flag list as hex text. Each sweep of nWellsPerSweep flags is packed
 * most-significant bit first into as many 32-bit words as it needs, and every sweep starts on a
 * fresh word. Only sweeps from the one holding the first true flag through the one holding the
 * last are written out. The words of a sweep are joined directly, and sweeps are separated by '.'.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Hw.Communication.MiniMax
{
    public static class MiniMaxCommandUtils
    {
        public static string ConvertWellReadMapToString(IEnumerable<bool> wellReadMap, int nWellsPerSweep)
        {
            // Ceiling division: 32 wells need 1 word, 40 wells need 2. A zero nWellsPerSweep
            // throws DivideByZeroException here.
            int nLongsPerSweep = nWellsPerSweep/32;
            if (0 < (nWellsPerSweep%32))
            {
                ++nLongsPerSweep;
            }

            var wellReadMapArray = wellReadMap as bool[] ?? wellReadMap.ToArray();
            // Every sweep gets words, including a trailing partial sweep.
            var nArrayLongs = nLongsPerSweep * ((wellReadMapArray.Count() + nWellsPerSweep - 1) / nWellsPerSweep);
            // For 40 wells per sweep and 100 flags this is 2 × 3 = 6 words.
            var theseLongs = new UInt32[ nArrayLongs ];

            // sweeps might be read partially, and across multiple calls to this function
            // find the bounds of read wells within the sweeps
            int idxFirstSet = -1;
            int idxLastSet = -1;

            int iByte = 0;
            int iLong = 0;
            // iBit walks from bit 31 down, and iBitInMap counts the position within the sweep from
            // 1. The word changes after 32 bits or at the end of a sweep, so with 40 wells, wells
            // 0–31 fill word 0, wells 32–39 take the top bits of word 1, and well 40 starts word
            // 2.
            int iBit = 31;
            int iBitInMap = 1;
            foreach (bool bWellRead in wellReadMapArray)
            {
                if (bWellRead)
                {
                    uint mask = 1;
                    mask <<= iBit;
                    theseLongs[ iLong ] |= mask;

                    idxLastSet = iByte;
                    if (idxFirstSet < 0) idxFirstSet = iByte;
                }
                ++iByte;

                ++iBitInMap;
                --iBit;
                if ((iBit < 0) || (iBitInMap > nWellsPerSweep))
                {
                    iBit = 31;
                    ++iLong;
                    if (iBitInMap > nWellsPerSweep) iBitInMap = 1;
                }
            }

            // round sweep bounds to sweep boundaries, and only use affected longs
            int iFirstSweep = idxFirstSet / nWellsPerSweep;
            // With no true flags both indexes stay -1, and integer division makes that sweep 0
            // when nWellsPerSweep is above 1.
            int iFirstUsedLong = iFirstSweep * nLongsPerSweep;
            int iLastSweep = idxLastSet / nWellsPerSweep;
            int iLastUsedLong = iLastSweep * nLongsPerSweep;

            var longHexConverter = new StringBuilder("");
            for (int i=iFirstUsedLong; i < theseLongs.Count(); ++i)
            {
                // Zero words print as "0" and non-zero words as eight hex digits. With 40 wells
                // per sweep and only wells 0 and 41 set, words are 80000000, 0, 0, 40000000 and
                // the result is "800000000.040000000".
                longHexConverter.Append(theseLongs[i] == 0 ? theseLongs[i].ToString("X", CultureInfo.InvariantCulture) : theseLongs[i].ToString("X8", CultureInfo.InvariantCulture));
                if (0 == ((i + 1) % nLongsPerSweep))
                {
                    // The check runs on each sweep's last word, so output stops after the sweep
                    // that holds the last set flag.
                    if (i >= iLastUsedLong) break;
                    longHexConverter.Append(".");
                }
            }

            return longHexConverter.ToString();
        }
    }
}
