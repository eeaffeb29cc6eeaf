/*
 * Chooses the next exposure for an iterative auto-exposure search from the history of earlier
 * attempts, each holding an exposure, the intensity measured at the rank pixel and a saturation
 * flag. CalculateNextExposure handles the input checks and the one-attempt case, and hands two or
 * more attempts to _CalculateExposureFromTwoPoints, which works only from the last two. Results
 * are floored to whole units and clamped by _LimitExposure, and a success code other than Valid
 * reports why the target looks unreachable.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BelleRo.Utilities.Core;

namespace BelleRo.Acquisition 
{
    /// <summary>
    /// Pairs the proposed exposure with a code; when the code is not Valid, Exposure may be left at
    /// its default of 0.
    /// </summary>
    public class ExposureCalculationReturn
    {
        public ExposureCalculationSuccessCode SuccessCode { get; set; }

        public double Exposure { get; set; }
    }

    public static class ExposureCalculator 
    {
        /// <summary>
        /// Clamps to [minExposure, maxExposure], e.g. 12000 with limits 1 and 10000 gives 10000; a
        /// range with min above max throws rather than clamping.
        /// </summary>
        private static double _LimitExposure(
            double exposure, double minExposure, double maxExposure)
        {
            if (minExposure > maxExposure)
            {
                throw new AcquisitionFailureException(
                    "auto expose minimum exposure is greater than maximum");
            }
            double returnExposure = exposure;
            if (returnExposure > maxExposure)
            {
                returnExposure = maxExposure;
            }
            if (returnExposure < minExposure)
            {
                returnExposure = minExposure;
            }
            return returnExposure;
        }
        /// <summary>
        /// Tests the proposed exposure against every earlier attempt: an attempt shorter than it
        /// but already above target, or at least as long but still below target, contradicts it.
        /// Such a contradiction is ExceedsExposureMin or ExceedsExposureMax when that attempt sat
        /// exactly at the limit, otherwise Inconsistent; a later attempt's code overwrites an
        /// earlier one's.
        /// </summary>
        private static ExposureCalculationSuccessCode _CheckPreviousAttempts(IEnumerable<ExposureInfo> attempts, int targetIntensity, double minExposure, double maxExposure, double newExposure)
        {
            ExposureCalculationSuccessCode successCode = ExposureCalculationSuccessCode.Valid;
            foreach (ExposureInfo exp in attempts) 
            {
                if (exp.Exposure < newExposure)
                {
                    if (exp.RankIntensity > targetIntensity)
                    {
                        successCode = (exp.Exposure == minExposure) 
                            ? ExposureCalculationSuccessCode.ExceedsExposureMin 
                            : ExposureCalculationSuccessCode.Inconsistent;
                    }
                }
                else
                {
                    if (exp.RankIntensity < targetIntensity)
                    {
                        successCode = (exp.Exposure == maxExposure) 
                            ? ExposureCalculationSuccessCode.ExceedsExposureMax 
                            : ExposureCalculationSuccessCode.Inconsistent;
                    }
                }
            }
            return successCode;
        }
        private static ExposureCalculationReturn _CalculateExposureFromTwoPoints(
            IList<ExposureInfo> attempts, int targetIntensity,
            double minExposure, double maxExposure)
        {
            if (attempts.Count < 2)
            {
                throw new AcquisitionFailureException(
                    "auto exposure internal calculation error");
            }
            ExposureCalculationReturn calcReturn = new ExposureCalculationReturn()
            {
                SuccessCode = ExposureCalculationSuccessCode.Valid
            };
            // Only the last two attempts are used; older ones matter only to
            // _CheckPreviousAttempts.
            int highestIndex = attempts.Count - 1;
            double d0 = attempts[highestIndex - 1].Exposure;
            double d1 = attempts[highestIndex].Exposure;
            double i0 = attempts[highestIndex - 1].RankIntensity;
            double i1 = attempts[highestIndex].RankIntensity;
            double deltaD = d1 - d0;
            double deltaI = i1 - i0;
            double newExposure = 0;
            // Saturation is tested first because a saturated intensity is unreliable: two
            // saturated shots cut the exposure by ten, and a saturated last shot after an
            // unsaturated one takes the midpoint of the two.
            if (attempts[highestIndex].Saturated)
            {
                if (attempts[highestIndex - 1].Saturated)
                {
                    newExposure = attempts[highestIndex].Exposure / 10;
                }
                else
                {
                    newExposure = (d0 + d1) / 2;
                }
            }
            else if (attempts[highestIndex - 1].Saturated)
            {
                // Scales the last exposure in proportion, e.g. 50 at intensity 1500 with target
                // 3000 gives 100; zero intensity instead multiplies by ten, avoiding division by
                // zero.
                if (attempts[highestIndex].RankIntensity > 0)
                {
                    newExposure = attempts[highestIndex].Exposure * targetIntensity / attempts[highestIndex].RankIntensity;
                }
                else
                {
                    newExposure = attempts[highestIndex].Exposure * 10;
                }
            }
            else if (Math.Abs(deltaI) > 0)
            {
                // Linear interpolation through the last two points. For example, (10, 1000) and
                // (20, 2000) with target 3000 gives 30. This branch is clamped to the minimum
                // and maximum.
                newExposure = deltaD * (targetIntensity - i0) / deltaI + d0;
                newExposure = _LimitExposure(newExposure, minExposure, maxExposure);
            }
            else
            {
                // Equal intensities give no slope, so newExposure stays 0 and the clamp below
                // turns it into minExposure.
                calcReturn.SuccessCode = ExposureCalculationSuccessCode.RepeatIntensities;
            }
            // Exposures are whole units. The truncated value is then clamped to the minimum and maximum.
            newExposure = Math.Floor(newExposure);
            newExposure = _LimitExposure(newExposure, minExposure, maxExposure);
            // Only a Valid result is checked against the history.
            if (calcReturn.SuccessCode == ExposureCalculationSuccessCode.Valid)
            {
                calcReturn.SuccessCode = _CheckPreviousAttempts(attempts, targetIntensity, minExposure, maxExposure, newExposure);
            }
            calcReturn.Exposure = newExposure;
            return calcReturn;
        }
        public static ExposureCalculationReturn CalculateNextExposure(
            Collection<ExposureInfo> attempts, int targetIntensity, double minExposure, double maxExposure)
        {
            if (maxExposure < minExposure)
            {
                throw new AcquisitionFailureException(
                    "auto exposure calculation error, maximum exposure is below minimum exposure allowed");
            }

            if (attempts.Count < 1)
            {
                throw new AcquisitionFailureException(
                    "auto exposure calculation error, no base on which to calculate");
            }
            ExposureCalculationReturn calcReturn = new ExposureCalculationReturn();
            int highestIndex = attempts.Count - 1;
            // Already at a limit and still on the wrong side of the target: no exposure is
            // computed, so Exposure keeps its default of 0.
            if (attempts[highestIndex].Exposure >= maxExposure && attempts[highestIndex].RankIntensity < targetIntensity)
            {
                   calcReturn.SuccessCode = ExposureCalculationSuccessCode.ExceedsExposureMax;
            }
            else if (attempts[highestIndex].Exposure <= minExposure && attempts[highestIndex].RankIntensity > targetIntensity)
            {
                   calcReturn.SuccessCode = ExposureCalculationSuccessCode.ExceedsExposureMin;
            }
            else if (highestIndex < 1)
            {
                // With a single attempt there is no slope: saturation divides by ten, otherwise
                // exposure scales by target over measured intensity. For example 5 at intensity
                // 1200 with target 3000 gives 12.5, floored to 12.
                double newExposure;
                if (attempts[highestIndex].Saturated)
                {
                    newExposure = attempts[highestIndex].Exposure / 10;
                }
                else if (attempts[highestIndex].RankIntensity > 0)
                {
                    newExposure = attempts[highestIndex].Exposure * targetIntensity / attempts[highestIndex].RankIntensity;
                }
                else 
                {
                    newExposure = attempts[highestIndex].Exposure * 10;
                }
                newExposure = Math.Floor(newExposure);
                calcReturn.Exposure = _LimitExposure(newExposure, minExposure, maxExposure);
                calcReturn.SuccessCode = ExposureCalculationSuccessCode.Valid;
            }
            else 
            {
                calcReturn = _CalculateExposureFromTwoPoints(
                    attempts, targetIntensity, minExposure, maxExposure);
            }
            return calcReturn;
        }
    }
}
