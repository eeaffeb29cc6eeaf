/*
 * Compares wavelengths within a fixed tolerance. Two sequences of excitation/emission pairs count
 * as equivalent when they have the same length and each pair at the same position has an emission
 * wavelength within tolerance. Excitation wavelengths are not compared, and a null pair at any
 * position makes the sequences differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.LMBPlugIn.Settings;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal static class WavelengthCalculator
    {
        internal static bool AreWavelengthPairSequencesEquivalent(IEnumerable<ExcitationEmissionWavelengthPair> firstSequence, IEnumerable<ExcitationEmissionWavelengthPair> secondSequence)
        {
            // Both sequences become arrays so that length and index access work for any
            // enumerable; a null sequence throws here.
            var firstSequenceArray = firstSequence.ToArray();
            var secondSequenceArray = secondSequence.ToArray();
            if (firstSequenceArray.Length != secondSequenceArray.Length)
                return false;

            for (int i = 0; i < firstSequenceArray.Length; i++)
            {
                var firstPair = firstSequenceArray[i];
                var secondPair = secondSequenceArray[i];

                if (firstPair == null || secondPair == null)
                    return false;

                if(!AreWavelengthsEquivalent(firstPair.EmissionWavelength, secondPair.EmissionWavelength))
                    return false;
            }
            return true;
        }

        internal static bool AreWavelengthsEquivalent(double firstWavelengthNm, double secondWavelengthNm)
        {
            // Written as "not greater than", so a difference exactly equal to the tolerance still
            // counts as equal: 500 and 501 nm match, while 500 and 501.5 nm do not.
            return !(Math.Abs(firstWavelengthNm - secondWavelengthNm) > EquivalentWavelengthToleranceNm);
        }

        #region Private Members

        /// <summary>
        /// Two wavelengths are equal if they are within 1nm of each other.
        /// </summary>
        private const double EquivalentWavelengthToleranceNm = 1.0;

        #endregion Private Members
    }
}
