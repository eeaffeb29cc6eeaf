/*
 * Supplies worst-case time limits in milliseconds for imaging acquisitions. The total estimate
 * adds fixed initialization and measured read times to a per-site cost multiplied by wells and
 * sites. The single-well and single-site limits are fixed values that ignore any settings.
 */
using System;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal static class TimeoutCalculator
    {
        private const double MaxAnalysisTimePerSiteSec = 5;
        private const double MaxInstrumentInitTimeSec = 40;
        private const double AverageSiteMoveAndLAFTimeSec = 1.4;
        /// <summary>
        /// Fixed measured read time, added once to every total estimate.
        /// </summary>
        private const double MeasuredAcquisitionTimeDiagonalWellsIn384X4ReadAreaSec = 193;
        private const double MeasuredAcquisitionTimeDiagonalWellsIn96X12ReadAreaSec = 193;

        /// <summary>
        /// Bounded estimate in ms: init + wells × sites × (move time + exposure) + a fixed measured
        /// read time. The exposure is converted from ms to seconds, e.g. 2 wells, 1 site, 100
        /// ms gives 40 + 2×(1.4+0.1) + 193 = 236 s = 236000 ms.
        /// </summary>
        public static int GetWorstCaseTotalAcquisitionTimeMs(
            int nWellsToRead,
            int nSitesPerWell,
            int totalExposureTimePerSiteMs)
        {
            // The sum is in seconds. TimeSpan converts it to milliseconds, and the int cast drops
            // any fraction.
            return (int)TimeSpan.FromSeconds(MaxInstrumentInitTimeSec
                                             + nWellsToRead
                                             * nSitesPerWell
                                             * (AverageSiteMoveAndLAFTimeSec
                                                + totalExposureTimePerSiteMs / 1000.0)
                                             + MeasuredAcquisitionTimeDiagonalWellsIn384X4ReadAreaSec)
                                                .TotalMilliseconds;
        }

        public static int GetWorstCaseSingleWellReadTimeMs()
        {
            // Fixed value that does not depend on the read settings: 748 s gives 748000 ms.
            return (int)TimeSpan.FromSeconds(748).TotalMilliseconds;
        }

        public static int GetWorstCaseSingleSiteAcquisitionTimeMs()
        {
            // 257.269 s converts to 257269 ms.
            return (int)TimeSpan.FromSeconds(257.269).TotalMilliseconds;
        }
    }
}
