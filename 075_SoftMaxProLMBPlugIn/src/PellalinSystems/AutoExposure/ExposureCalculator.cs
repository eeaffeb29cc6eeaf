#region Usings
using System.Collections.Generic;   // For IList.
using System.Globalization;
using GALRARIX.CommonComponents.ErrorHandling;
using BelleRo.Utilities;
#endregion

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure
{
using System;
    using System.Collections.ObjectModel;

    internal class ExposureCalculator : ErrorHandlingImp, IExposureCalculator
    {
        /// <summary>
        /// Records an error when min is greater than max but still clamps. Because the min check
        /// comes second, min wins in that case.
        /// </summary>
        private double _LimitExposure(double exposure, double minExposure, double maxExposure)
        {
            if (minExposure > maxExposure)
            {
                SetLastError(ExposureErrors.ErrorMinExposureGreaterThanMax);
            }
                                           
            double limit = exposure;
            if (limit > maxExposure)
            {
                limit = maxExposure;
            }
            if (limit < minExposure)
            {
                limit = minExposure;
            }

            return limit;
        }

        /// <summary>
        /// Given attempts and target and limits, return a new exposure time.
        /// </summary>
        /// <param name="attempts">Attempts to reach target exposure.if none, controller will take image if some controller will be used it'll calculate new value.  Controller will add special values if time is changed because time was beyond limits.</param>
        public ExposureCalculationReturn CalculateNextExposure(Collection<ExposureInfo> attempts, int targetIntensity, double minExposure, double maxExposure)
        {
            // The checks below only record errors and do not return early, so an empty list still
            // reaches the indexing further down and throws.
            if (maxExposure < minExposure)
            {
                SetLastError(ExposureErrors.ErrorMaxExposureIsBelowMin);
            }

            // Need at least one point, the base, which will be passed in from SMP.
            if (attempts.Count < 1)
            {
                SetLastError(ExposureErrors.ErrorNoBase);
            }

            ExposureCalculationReturn result = new ExposureCalculationReturn();
            int lastAttemptIndex = attempts.Count - 1;
            // The following two cases need to be first because they detect when the last exposure is already at a limit.
            if (attempts[lastAttemptIndex].Exposure >= maxExposure && attempts[lastAttemptIndex].RankIntensity < targetIntensity)
            {
                result.SuccessCode = ExposureErrors.ExceedsExposureMax;
            }
            else if (attempts[lastAttemptIndex].Exposure <= minExposure && attempts[lastAttemptIndex].RankIntensity > targetIntensity)
            {
                result.SuccessCode = ExposureErrors.ExceedsExposureMin;
            }
            else if (lastAttemptIndex < 1)
            {
            #region Base Case - CalculateExposureFromBase
                double exposure;
                if (attempts[lastAttemptIndex].Saturated)
                {
                    exposure = attempts[lastAttemptIndex].Exposure / 10.0;
                }
                else if (attempts[lastAttemptIndex].RankIntensity > 0)
                {
                    exposure = (attempts[lastAttemptIndex].Exposure * targetIntensity) / attempts[lastAttemptIndex].RankIntensity;
                }
                else
                {
                    exposure = attempts[lastAttemptIndex].Exposure * 10.0;
                }
                exposure = Math.Floor(exposure);
                result.Exposure = _LimitExposure(exposure, minExposure, maxExposure);
                result.SuccessCode = ExposureErrors.Valid;
                #endregion
            }
            else 
            {
                result = _CalculateExposureFromTwoPoints(attempts, targetIntensity, minExposure, maxExposure);
            }

            return result;
        }

        /// <remarks>
        /// Use algorithm to find exposure between two data points.
        /// </remarks>
        private ExposureCalculationReturn _CalculateExposureFromTwoPoints(IList<ExposureInfo> attempts, int targetIntensity, double minExposure, double maxExposure)
        {
            if (attempts.Count < 2)
            {
                SetLastError(ExposureErrors.Error);
            }

            // Only the two most recent attempts are used for interpolation; earlier ones are
            // consulted later, in _CheckPreviousAttempts.
            ExposureCalculationReturn result = new ExposureCalculationReturn
            {
                SuccessCode = ExposureErrors.Valid
            };
            int index = attempts.Count - 1;
            double previousExposure = attempts[index - 1].Exposure;
            double currentExposure = attempts[index].Exposure;
            double previousRankIntensity = attempts[index - 1].RankIntensity;
            double currentRankIntensity = attempts[index].RankIntensity;
            double changeInExposure = currentExposure - previousExposure;
            double changeInIntensity = currentRankIntensity - previousRankIntensity;
            double newExposure = 0.0;
            if (attempts[index].Saturated)
            {
                if (attempts[index - 1].Saturated)
                {
                #region This following IF is extra.  Previously this condition could not happen because of pre-condition test
                    // Scenario where initial exposure was saturated, so when test was done to see if 10x lower iss still saturated, result still it's saturated 
                    newExposure = attempts[index].Exposure / 10.0;
                #endregion
                }
                else
                {
                #region Bisect between the unsaturated previous exposure and the saturated current exposure
                    // The previous attempt was unsaturated and the current one is saturated, so
                    // the answer lies between them. For example, 100 ms and 300 ms give 200 ms.
                    newExposure = (previousExposure + currentExposure) / 2.0; 
                #endregion
                }
            }
            else if (attempts[index - 1].Saturated)
            {
            #region Normal Scenario Interpolle additional calculation to go up to save useful time
                if (attempts[index].RankIntensity > 0)
                {
                    newExposure = (attempts[index].Exposure * targetIntensity) / attempts[index].RankIntensity;
                }
                else
                {
                    newExposure = attempts[index].Exposure * 10.0;
                }
            #endregion
            }
            else
            {
                // The line runs through the two attempts. For example, (100 ms, 400) and (200 ms,
                // 800) with target 1000 give 250 ms. Equal intensities would divide by zero, so
                // they are reported as RepeatIntensities.
                if (Math.Abs(changeInIntensity) > 0)
                {
                    // Normal Scenario Interpolle
                    newExposure = ((changeInExposure * (targetIntensity - previousRankIntensity)) / changeInIntensity) + previousExposure;
                    newExposure = _LimitExposure(newExposure, minExposure, maxExposure);
                }
                else
                {
                    result.SuccessCode = ExposureErrors.RepeatIntensities;
                }
            }
            // Flooring makes the result a whole number of milliseconds, which keeps the integer
            // comparisons in _CheckPreviousAttempts consistent.
            newExposure = Math.Floor(newExposure);
            newExposure = _LimitExposure(newExposure, minExposure, maxExposure);

            if (result.SuccessCode == ExposureErrors.Valid)
            {
                result.SuccessCode = _CheckPreviousAttempts(attempts, targetIntensity, minExposure, maxExposure, newExposure);
            }
            result.Exposure = newExposure;

            return result;
        }
        
        /// <summary>
        /// Each attempt overwrites the result, so the last attempt that matches any branch decides
        /// the outcome. An earlier error can be replaced by Valid or by ValidRepeatExposure.
        /// </summary>
        private static ExposureErrors _CheckPreviousAttempts(IEnumerable<ExposureInfo> attempts, int targetIntensity, double minExposure, double maxExposure, double newExposure)
        {
            ExposureErrors result = ExposureErrors.Valid;

            foreach (ExposureInfo attempt in attempts)
            {
                if (attempt.Exposure < newExposure)
                {
                    // Check to see if the new exposure would make an attempt at a lower exposure with a higher RankIntensity than target.
                    if (attempt.RankIntensity > targetIntensity)
                    {
                        // If an attempt at a shorter exposure was already above the target, the
                        // new longer exposure cannot help. When that attempt sits at the minimum,
                        // less than the minimum is needed.
                        result = (attempt.Exposure == minExposure) ? ExposureErrors.ExceedsExposureMin : ExposureErrors.RepeatIntensities;
                        LoggerHelper.Error(string.Format(CultureInfo.InvariantCulture,
                                                              "AutoExposure: Error: {0}, attempt.Exposure = {1}, newExposure = {2}, minExposure = {3}, maxExposure = {4}, targetIntensity = {5}",
                                                              result, attempt.Exposure, newExposure, minExposure, maxExposure, targetIntensity), true);
                    }
                }
                else if (attempt.RankIntensity < targetIntensity && ((int)attempt.Exposure) != ((int)newExposure))
                {
                    // Check to see if the new exposure would make an attempt at a higher exposure with a lower RankIntensity 
                    // than target and the new exposure is not the same (as is required for repeating).
                    result = (attempt.Exposure == maxExposure) ? ExposureErrors.ExceedsExposureMax : ExposureErrors.RepeatIntensities;
                    LoggerHelper.Error(string.Format(CultureInfo.InvariantCulture,
                                                              "AutoExposure: Error: {0}, attempt.Exposure = {1}, newExposure = {2}, minExposure = {3}, maxExposure = {4}, targetIntensity = {5}",
                                                              result, attempt.Exposure, newExposure, minExposure, maxExposure, targetIntensity), true);
                }
                else if (((int)attempt.Exposure) == ((int)newExposure))
                {
                    // The new exposure matches an earlier attempt when both are truncated to whole
                    // milliseconds, so the caller accepts it instead of taking the same image
                    // again.
                    result = ExposureErrors.ValidRepeatExposure;
                }
            }

            return result;
        }
    }
}
