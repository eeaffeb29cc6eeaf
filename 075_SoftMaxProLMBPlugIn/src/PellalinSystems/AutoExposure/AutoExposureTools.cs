/*
 * Threshold tests that AutoExposure applies to each image to decide whether it is saturated and
 * whether the target intensity has been reached.
 */
#region These NameSpace are specific for this file
using System;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
#endregion

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure
{
 /// <summary>
  /// Utility Functions for Auto Exposure.
  /// </summary>
    internal static class AutoExposureTools
    {
        internal static bool _IsSaturated(AutoExposeInfo imageValues, IPixels pixels, int targetIntensity,
                                         double percentPixelsAtMaxForSaturation)
        {
            bool saturated = false;
            // All three conditions must hold. For example, for a 100×100 image at 1 %, more than
            // 100 pixels must sit at the maximum intensity (and more than 10), and that maximum
            // must exceed the target.
            if (imageValues.MaxIntensity > targetIntensity &&
                imageValues.PixelCountAtMax > pixels.Width * pixels.Height * (percentPixelsAtMaxForSaturation / 100.0) &&
                imageValues.PixelCountAtMax > 10)
            {
                saturated = true;
            }
            return saturated;
        }

        internal static bool _IsTargetAchieved(int targetIntensity, int actualIntensity, double tolerancePercent)
        {
            //abs(target - actual) < actual * tol%
            return Math.Abs(targetIntensity - actualIntensity) < actualIntensity * tolerancePercent / 100.0;
        }
    }
}
