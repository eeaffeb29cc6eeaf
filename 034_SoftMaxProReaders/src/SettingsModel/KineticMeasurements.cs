/*
 * Static timing helpers for kinetic interval estimates, with no instance state.
 * CheckForKineticSettingsAndGetReaderDataIfOk turns the reader's wavelength settings into parallel
 * excitation and emission lists. CalculateMonochromatorMoveTime walks those lists and, for each
 * step, adds the larger of a filter or wheel time and a grating time, then adds the move back to
 * the first wavelength. ComputeNumberOfFlashes picks a flash count from sensitivity, speed-read,
 * infrared or kinetic interval settings. The instance serialization writes nothing and reports
 * failure on read.
 */
using System;
using System.Collections.ObjectModel;

using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;

using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class KineticMeasurements : ISerializableObject
    {
        /// <summary>
        /// Flash counts returned by ComputeNumberOfFlashes: speed read gives 3, and the default and
        /// infrared cases give 10.
        /// </summary>
        const short CKNoFlashesSpeedRead = 3;

        const short CKNoFlashesNormal = 10;

        const short CKNoFlashesInfrared = 10;

        const short CKM5LumiReadsPerWell = 1;
        const short CKM5FluReadsPerWell = 6;
        const short CKM5FPReadsPerWell = 100;
        const short CKM5TRFReadsPerWell = 100;
        const short CKM5OtherReadsPerWell = 6;

        public int Version { get { return SerializationUtilities.VersionNumber( this.GetType().Assembly ); } }

        /// <summary>
        /// Gets the wave filter move time.
        /// </summary>
        /// <param name="readMode">The read mode.</param>
        /// <param name="dNewExWave">The new ex wave.</param>
        /// <param name="dOldExWave">The old ex wave.</param>
        /// <param name="dNewEmWave">The new em wave.</param>
        /// <param name="dOldEmWave">The old em wave.</param>
        /// <returns></returns>
        public static double GetWaveFilterMoveTime(ReadMode readMode, double dNewExWave, double dOldExWave, double dNewEmWave, double dOldEmWave)
        {
            // Outside luminescence the larger of the two absolute wavelength changes is used;
            // example: 340→405 and 450→520 give max(65, 70)/300 + 0.36 ≈ 0.593. Luminescence uses
            // only the emission change.
            double dMoveTime = 0;

            if (readMode != ReadMode.Luminescence)
            {
                double dHighBEmExDiff = Math.Abs(dNewExWave - dOldExWave);
                double dHighEmExDiff = Math.Abs(dNewEmWave - dOldEmWave);

                if (dHighBEmExDiff > dHighEmExDiff)
                {
                    dMoveTime = dHighBEmExDiff / 300 + 0.36;
                }
                else
                {
                    dMoveTime = dHighEmExDiff / 300 + 0.36;
                }
            }
            else
            {
                dMoveTime = Math.Abs(dNewEmWave - dOldEmWave) / 300 + 0.36;
            }

            return dMoveTime;
        }

        public static double ComputeNumberOfFlashes(ISMPReaderSettings readerSettings, Collection<double> excitationWavelengths)
        {
            // The settings must be MaxlineSettings; otherwise model is null and the first member
            // access throws.
            MaxlineSettings model = readerSettings as MaxlineSettings;

            if (readerSettings.ReadMode != SoftMaxPro.ReaderInterface.ReadMode.Luminescence)
            {
                // Non-luminescence order: sensitivity FlashesPerRead when present, else the
                // kinetic interval's flash count for plate or cuvette, else 10.
                if (model.SensitivitySettings == null)
                {
                    // Kinetic Case: number of Flashes is user-settable
                    if (readerSettings.TimeBasedSettings.GetType() == typeof(MaxlineKineticSettings))
                    {
                        // Default of 10 is for new cuvettes and plates where Min Interval data doesn't contain Flash settings
                        if (readerSettings.SettingsType == SoftMaxPro.ReaderInterface.SettingsType.Plate)
                        {
                            return ((MaxlineKineticSettings)readerSettings.TimeBasedSettings).PlateMinimumInterval.NumberOfFlashesNormal;
                        }
                        else
                        {
                            return ((MaxlineKineticSettings)readerSettings.TimeBasedSettings).CuvetteMinimumInterval.NumberOfFlashesNormal;
                        }
                    }
                    return CKNoFlashesNormal;
                }
                return model.SensitivitySettings.FlashesPerRead;
            }
            else
            {
                // IR is 10
                if (KineticMeasurements.HasInfraredWaves(readerSettings, excitationWavelengths))
                {
                    return CKNoFlashesInfrared;
                }

                // Speed Read is 3
                if (model.SpeedReadSettings != null && model.SpeedReadSettings.SpeedReadEnabled)
                    return CKNoFlashesSpeedRead;

                // Kinetic Case: number of Flashes is user-settable
                if (readerSettings.TimeBasedSettings.GetType() == typeof(MaxlineKineticSettings))
                {
                    // Default of 10 is for new cuvettes and plates where Min Interval data doesn't contain Flash settings
                    if (readerSettings.SettingsType == SoftMaxPro.ReaderInterface.SettingsType.Plate)
                    {
                        return ((MaxlineKineticSettings)readerSettings.TimeBasedSettings).PlateMinimumInterval.NumberOfFlashesNormal;
                    }
                    else
                    {
                        return ((MaxlineKineticSettings)readerSettings.TimeBasedSettings).CuvetteMinimumInterval.NumberOfFlashesNormal;
                    }
                }
                return CKNoFlashesNormal;
            }
        }

        public static bool HasInfraredWaves(ISMPReaderSettings readerSettings, Collection<double> excitationWavelengths)
        {
            const double cHighestVisibleWave = 900;

            // A selected path check counts as infrared regardless of wavelengths; the cast throws
            // if the settings do not implement IMaxlineSettings.
            if (((IMaxlineSettings)readerSettings).PathCheckSettings.IsPathCheckSelected)
            {
                return true;
            }

            for (int iWavelength = 0; iWavelength < excitationWavelengths.Count; iWavelength++)
            {
                // Any excitation wavelength of 900 or more counts as infrared.
                if (excitationWavelengths[iWavelength] >= cHighestVisibleWave)
                {
                    return true;
                }
            }

            return false;
        }

        public static double EstimateGratingTime(ReadMode readMode, double excitationWave1, double excitationWave2, double emissionWave1, double emissionWave2, double minMonochromatorMoveTime, long timeToMoveMonochromatorGrating)
        {
            double dexGratingTime = CalculateGratingTimeForWavelengthPair(excitationWave1 - excitationWave2, timeToMoveMonochromatorGrating);

            double demGratingTime = CalculateGratingTimeForWavelengthPair(emissionWave1 - emissionWave2, timeToMoveMonochromatorGrating);

            double dgratingTime = 0;
            // Outside luminescence only the emission grating time counts; in luminescence it is
            // the larger of the two. The result never falls below minMonochromatorMoveTime, e.g. a
            // 10 nm step at factor 5 gives 100, raised to a 400 minimum.
            if (readMode != ReadMode.Luminescence)
            {
                dgratingTime = demGratingTime;
            }
            else
            {
                dgratingTime = Math.Max(dexGratingTime, demGratingTime);
            }

            dgratingTime = Math.Max(dgratingTime, minMonochromatorMoveTime);

            return dgratingTime;
        }

        private static double CalculateGratingTimeForWavelengthPair(double dpair, long timeToMoveMonochromatorGrating)
        {
            double dGratingTime = 0;

            // Examples with factor 5: a 100 nm change gives 100*10/5*5 = 1000; 200 gives
            // 200*10/16*5 + 80 = 705; 400 gives 400*10/32*5 + 80 = 705.
            if (Math.Abs(dpair) < 150)
            {
                dGratingTime = (Math.Abs(dpair) * 10 / 5) * timeToMoveMonochromatorGrating;
            }
            else if (Math.Abs(dpair) < 300)
            {
                dGratingTime = (Math.Abs(dpair) * 10 / 16) * timeToMoveMonochromatorGrating
                               + (16 * timeToMoveMonochromatorGrating);
            }
            else
            {
                dGratingTime = (Math.Abs(dpair) * 10 / 32) * timeToMoveMonochromatorGrating
                               + (16 * timeToMoveMonochromatorGrating);
            }

            return dGratingTime;
        }

        public static long EstimateWheelTime(long currentWave, long nextWave, Collection<long> switchPoints)
        {
            // Example with default switch points: 300 maps to position 1 and 500 to position 4, so
            // 3 moves look up 1090.
            long iFilterPositionCurrent = GetFilterWheelPositionForWavelength(currentWave, switchPoints);
            long iFilterPositionNext = GetFilterWheelPositionForWavelength(nextWave, switchPoints);

            /* Define the movetime */
            Collection<long> oMoveTimes = new Collection<long>();
            oMoveTimes.Add(0);
            oMoveTimes.Add(520);
            oMoveTimes.Add(820);
            oMoveTimes.Add(1090);
            oMoveTimes.Add(1150);
            oMoveTimes.Add(1090);
            oMoveTimes.Add(820);

            // Positions range from 0 to 6, so the difference always indexes one of the seven table
            // entries.
            int iNumMoves = (int)Math.Abs(iFilterPositionCurrent - iFilterPositionNext);

            return ( oMoveTimes[iNumMoves]);
        }

        private static long GetFilterWheelPositionForWavelength(long currentWave, Collection<long> switchPoints)
        {
            long lPosition;

            // Position 3 is never returned; switchPoints needs at least five entries or indexing
            // throws ArgumentOutOfRangeException.
            if (currentWave < switchPoints[0]) lPosition = 0;
            else if (currentWave < switchPoints[1]) lPosition = 1;
            else if (currentWave < switchPoints[2]) lPosition = 2;
            else if (currentWave < switchPoints[3]) lPosition = 4;
            else if (currentWave < switchPoints[4]) lPosition = 5;
            else lPosition = 6;

            return lPosition;
        }

        /// <summary>
        /// Calculates the monochromator move time.
        /// </summary>
        /// <returns></returns>
        public static double CalculateMonochromatorMoveTime(Collection<Double> excitationWavelengths, Collection<Double> emissionWavelengths, Collection<long> switchPoints,
                        ReadMode readMode, bool readerHasAFilter, bool useEstimatedWheelTime,
                        double minimumTimeToMoveMonochromatorGrating, long timeToMoveMonochromatorGrating, long timeToMoveFilter)
        {
            // The emission list must be at least as long as the excitation list, because the loop
            // indexes both up to the last excitation index.
            double dMonochromatorTime = 0;

            // The first pair is rounded to whole numbers; after the loop these hold the last pair,
            // or still the first when there is only one wavelength.
            double dNewEmWave = emissionWavelengths.Count > 0 ? Convert.ToInt64(emissionWavelengths[0]) : 0;
            double dNewExWave = excitationWavelengths.Count > 0 ? Convert.ToInt64(excitationWavelengths[0]) : 0;

            for (int iWavelength = 0; iWavelength < excitationWavelengths.Count - 1; iWavelength++)
            {
                // With a filter present, each step adds the filter time on top of the
                // wheel-or-grating time.
                if (readerHasAFilter)
                {
                    dMonochromatorTime += timeToMoveFilter;
                }

                dNewExWave = Convert.ToInt64(excitationWavelengths[iWavelength + 1]);
                dNewEmWave = Convert.ToInt64(emissionWavelengths[iWavelength + 1]);

                double dWheelTime = 0;
                if (useEstimatedWheelTime)
                {
                    // The casts truncate wavelengths before the wheel positions are looked up.
                    dWheelTime = KineticMeasurements.EstimateWheelTime((long)excitationWavelengths[iWavelength], (long)excitationWavelengths[iWavelength + 1], switchPoints);
                }
                else
                {
                    dWheelTime = KineticMeasurements.GetWaveFilterMoveTime(readMode, emissionWavelengths[iWavelength], emissionWavelengths[iWavelength + 1],
                                                                             excitationWavelengths[iWavelength], excitationWavelengths[iWavelength + 1]);
                }

                double dGratingTime = KineticMeasurements.EstimateGratingTime(readMode, excitationWavelengths[iWavelength], excitationWavelengths[iWavelength + 1],
                                                                                emissionWavelengths[iWavelength], emissionWavelengths[iWavelength + 1],
                                                                                minimumTimeToMoveMonochromatorGrating, timeToMoveMonochromatorGrating);

                if (dWheelTime > dGratingTime)
                {
                    dMonochromatorTime += dWheelTime;
                }
                else
                {
                    dMonochromatorTime += dGratingTime;
                }
            }

            // One more filter time for the move back to the first wavelength.
            if (readerHasAFilter)
            {
                dMonochromatorTime += timeToMoveFilter;
            }

            // The return move from the last pair to the first; with a single wavelength both ends
            // match, so the grating term equals the minimum (400 with the cuvette defaults) and is
            // always added.
            if (emissionWavelengths.Count > 0)
            {
                double dWaveFilterMoveTime = KineticMeasurements.GetWaveFilterMoveTime(readMode, dNewEmWave, emissionWavelengths[0], dNewExWave, excitationWavelengths[0]);

                double dGratingTime = KineticMeasurements.EstimateGratingTime(readMode, dNewExWave, excitationWavelengths[0], dNewEmWave, emissionWavelengths[0],
                                                                                minimumTimeToMoveMonochromatorGrating, timeToMoveMonochromatorGrating);

                if (dGratingTime > dWaveFilterMoveTime)
                {
                    dMonochromatorTime += dGratingTime;
                }
                else
                {
                    dMonochromatorTime += dWaveFilterMoveTime;
                }
            }

            return dMonochromatorTime;
        }

        /// <summary>
        /// Each wavelength adds moveConstant, and each one after the first also adds the move from
        /// its predecessor; three wavelengths give 3*moveConstant plus two move terms.
        /// </summary>
        public static double CalculateWavelengthMoveTime(ISMPReaderSettings readerSettings, double moveConstant, Collection<double> excitationWavelengths, Collection<double> emissionWavelengths)
        {
            double dWavelengthMoveTime = 0;
            double dExWavelength = 0;
            double dPrevEmWavelength = 0;
            double dPrevExWavelength = 0;

            for (int iWavelength = 0; iWavelength < emissionWavelengths.Count; iWavelength++)
            {
                double dEmWave = emissionWavelengths[iWavelength];
                dExWavelength = excitationWavelengths[iWavelength];

                if (iWavelength != 0)
                {
                    dWavelengthMoveTime += GetWaveFilterMoveTime(readerSettings.ReadMode, dExWavelength, dPrevExWavelength, dEmWave, dPrevEmWavelength);
                }

                dWavelengthMoveTime += moveConstant;

                dPrevEmWavelength = dEmWave;
                dPrevExWavelength = dExWavelength;
            }
            return dWavelengthMoveTime;
        }

        public static bool CheckForKineticSettingsAndGetReaderDataIfOk(ISMPReaderSettings readerSettings, Collection<double> excitationWavelengths, Collection<double> emissionWavelengths, out bool readerHasAFilter)
        {
            // The flag is reset before any check so a false return leaves it false; non-kinetic
            // settings return before the lists are touched.
            readerHasAFilter = false;

            if (readerSettings.ReadType != ReadType.Kinetic)
            {
                return false;
            }

            // Exact type matches; the three fluorescence-style types are all read through
            // MaxlineFluorescenceWavelengthSettings.
            if (readerSettings.WavelengthSettings.GetType() == typeof(MaxlineFluorescenceWavelengthSettings) ||
                readerSettings.WavelengthSettings.GetType() == typeof(MaxlineTimeResolvedWavelengthSettings) ||
                readerSettings.WavelengthSettings.GetType() == typeof(MaxlineFluorescencePolarizationWavelengthSettings))
            {
                MaxlineFluorescenceWavelengthSettings fluSettings = readerSettings.WavelengthSettings as MaxlineFluorescenceWavelengthSettings;

                if (fluSettings.EmissionFilter == EmissionFilter.AutoFilter)
                {
                    readerHasAFilter = true;
                }

                // The lists are appended to, not cleared; callers clear them first, as
                // FetchWavelengths does. A pair with either value NaN is skipped so both lists
                // keep the same length.
                foreach (FluorescenceWavelength fluorescenceWavelength in fluSettings.WavelengthList)
                {
                    if (!(Double.IsNaN(fluorescenceWavelength.ExcitationWavelength) || Double.IsNaN(fluorescenceWavelength.EmissionWavelength)))
                    {

                        emissionWavelengths.Add(fluorescenceWavelength.EmissionWavelength);
                        excitationWavelengths.Add(fluorescenceWavelength.ExcitationWavelength);
                    }
                }
                return true;
            }

            if (readerSettings.WavelengthSettings.GetType() == typeof(MaxlineAbsorbanceWavelengthSettings))
            {
                MaxlineAbsorbanceWavelengthSettings wlSettings = readerSettings.WavelengthSettings as MaxlineAbsorbanceWavelengthSettings;
                // Absorbance has one wavelength per entry, so the same value goes into both lists.
                foreach (WavelengthObject wavelengthObject in wlSettings.WavelengthList)
                {
                    if (!Double.IsNaN(wavelengthObject.Wavelength))
                    {

                        emissionWavelengths.Add(wavelengthObject.Wavelength);
                        excitationWavelengths.Add(wavelengthObject.Wavelength);
                    }
                }
                return true;
            }

            if (readerSettings.WavelengthSettings.GetType() == typeof(MaxlineLuminescenceWavelengthSettings))
            {
                MaxlineLuminescenceWavelengthSettings luminescenceWavelengthSettings = readerSettings.WavelengthSettings as MaxlineLuminescenceWavelengthSettings;
                foreach (LuminescenceWavelength luminescenceWavelength in luminescenceWavelengthSettings.LuminescenceWavelengths)
                {
                    if (!Double.IsNaN(luminescenceWavelength.Wavelength))
                    {
                        // An entry marked IsAll is stored as 0 in both lists.
                        double dNMWave = luminescenceWavelength.IsAll ? 0 : luminescenceWavelength.Wavelength;

                        emissionWavelengths.Add(dNMWave);
                        excitationWavelengths.Add(dNMWave);
                    }
                }
                return true;
            }

            // If we get here we couldn't verify that these settings works with this hacky kinetic interval algorith
            return false;
        }





        #region Serializing and Deserializing

        /// <summary>
        /// Writes nothing; Deserialize returns false, so nothing is restored.
        /// </summary>
        public virtual void Serialize(ISectionWriter sectionWriter)
		{
        }


		public virtual bool Deserialize(ISectionReader sectionReader)
		{
            return false;
		}
		#endregion
    }

}
