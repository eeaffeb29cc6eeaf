/*
 * Finds a camera exposure time that brings a chosen pixel-rank intensity to a target value.
 * Calculate starts AcquisitionRunAutoExpose asynchronously. Each pass acquires an image through
 * the capture callback, saves it as a TIFF in a temp folder and measures rank intensity and
 * saturation. It then stops on target or asks the shared exposure calculator for the next
 * exposure, passing every missed attempt so far. The run ends on target, on a repeat exposure, on
 * a calculator error, on a null image, on cancellation or when attempts run out. If anyone has
 * subscribed, the outcome is raised once through EventResults.
 */
#region These NameSpace are specific for this file
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using SoftMaxPro.Constants;
using SoftMaxPro.LMBPlugIn.Settings;
using BelleRo.Utilities;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Image;
using GALRARIX.CommonComponents.ErrorHandling;
#endregion

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure
{
    /// <summary>
    /// Calulates Auto Exposure.
    /// </summary>
    internal class AutoExposure : ErrorHandlingImp, ICalculation
    {
        /// <summary>
        /// Only reported when no image is acquired, for example when no attempts are allowed or the
        /// run is cancelled before the first one. The first image uses InitialExposureMS from the
        /// settings, not this value.
        /// </summary>
        readonly double _originalExposure;
        readonly IAutoExposeSettings _autoExposeSettings;
        readonly IImageCaptureCallBack _imageCaptureCallBack;

        /// <summary>
        /// Set by Stop and read before each attempt.
        /// </summary>
        private bool _isCancelled;
        /// <summary>
        /// Private, so only Calculate can start a run. Its one handler is AcquisitionRunAutoExpose.
        /// </summary>
        private event CalculateAutoexposure EventCalculateAutoexposure;

        /// <summary>
        /// {0} takes the image index and {1} the exposure in milliseconds, both formatted with the
        /// invariant culture.
        /// </summary>
        private const string ImageNameFormat = @"\ExposureImage_{0}_{1}.tif";

        /// <summary>
        /// Initialize a new instance of <see cref="AutoExposure"/> class.
        /// </summary>
        internal AutoExposure(double originalExposure, IAutoExposeSettings autoExposeSettings, IImageCaptureCallBack imageCaptureCallBack)
        {
            LMBErrorRegistration.RegisterErrors();
            _isCancelled = false;
            _originalExposure = originalExposure;

            if (autoExposeSettings == null)
            {
                throw new ArgumentNullException("autoExposeSettings");
            }
            _autoExposeSettings = autoExposeSettings;

            if (imageCaptureCallBack == null)
            {
                throw new ArgumentNullException("imageCaptureCallBack");
            }
            _imageCaptureCallBack = imageCaptureCallBack;            

            // Subscribed here so that Calculate can start the worker through the delegate's
            // BeginInvoke.
            EventCalculateAutoexposure += new CalculateAutoexposure(AcquisitionRunAutoExpose); 
        }

        private static string TempFolder()
        {
            // Called on every attempt, so the folder is checked again each time an image is saved.
            string tempFolder = System.IO.Path.GetFullPath(System.IO.Path.Combine(SMPConstants.GetSmpApplicationTempFolder(), "SMPCustomizeAnalysis"));
            DirectoryUtility.CheckDirectoryExists(tempFolder, true);
            return tempFolder;
        }
        private int _imageIndex;
        private void AcquisitionRunAutoExpose()
        {
            // Starts at the original exposure, so a run that acquires nothing reports it
            // unchanged.
            double exposure = _originalExposure;
            // Stays Error unless a later step sets a more specific code. A run cancelled before
            // any calculator step reports this value.
            ExposureErrors exposureErrors = ExposureErrors.Error;
            _imageIndex = 0;
            try
            {
                LoggerHelper.Debug(String.Format(CultureInfo.InvariantCulture, 
                    "AutoExposure: settings: TargetIntensity={0}, PercentPixelsAtTargetIntensity={1}, PercentPixelsAtMaxForSaturation={2}, TargetTolerancePercentage={3}, InitialExposureMS={4}, MinimumExposureMS={5}, MaximumExposureMS={6}, MaximumAttempts={7}",
                    _autoExposeSettings.TargetIntensity,
                    _autoExposeSettings.PercentPixelsAtTargetIntensity,
                    _autoExposeSettings.PercentPixelsAtMaxForSaturation,
                    _autoExposeSettings.TargetTolerancePercentage,
                    _autoExposeSettings.InitialExposureMS,
                    _autoExposeSettings.MinimumExposureMS,
                    _autoExposeSettings.MaximumExposureMS,
                    _autoExposeSettings.MaximumAttempts));

                Collection<ExposureInfo> attempts = new Collection<ExposureInfo>();
                Double currentExposureMs = _autoExposeSettings.InitialExposureMS;
                int attempt;
                // Both cancel flags are tested only before each attempt, so an acquisition already
                // in progress runs to its end before the loop stops.
                for (attempt = 0; attempt<_autoExposeSettings.MaximumAttempts && 
                                              !_imageCaptureCallBack.IsCancelled && !_isCancelled; attempt++)
                {
                    LoggerHelper.Debug(String.Format(CultureInfo.InvariantCulture, "AutoExposure: acquiring image with {0} ms exposure", currentExposureMs));

                    Pixels pixels = _imageCaptureCallBack.AcquireImage(currentExposureMs);
                    if (pixels == null)
                    {
                        // A null image ends the loop; the results event below still reports it.
                        SetLastError(ExposureErrors.ErrorBadPixelData);
                        exposureErrors = ExposureErrors.ErrorBadPixelData;
                        break;
                    }

                    string imageFilename = PellalinImageSaveUtility.ImageFileName(TempFolder(), String.Format(CultureInfo.InvariantCulture, ImageNameFormat,
                                                                                                           _imageIndex, currentExposureMs));
                    PellalinImageSaveUtility.SaveImage(pixels, imageFilename, null);
                                                  
                    // Recorded before evaluation, so each later exit reports the last exposure
                    // actually imaged. The calculator-error path is the exception: it overrides
                    // this value.
                    exposure = currentExposureMs;
                    AutoExposeInfo imageValues = PixelsProcessingOperator.CalculateAutoExposeInfo(pixels,
                                                                                                  _autoExposeSettings.
                                                                                                      PercentPixelsAtTargetIntensity);
                    // The tolerance is relative to the measured intensity. For example, target
                    // 1000, measured 950 and 10 % give |50| < 95, so the target counts as
                    // achieved. A measured intensity of 0 can never achieve it.
                    bool targetAchieved = AutoExposureTools._IsTargetAchieved(_autoExposeSettings.TargetIntensity,
                                                                 imageValues.IntensityAtRank,
                                                                 _autoExposeSettings.TargetTolerancePercentage);
                    bool saturated = AutoExposureTools._IsSaturated(imageValues, pixels,
                                                         _autoExposeSettings.TargetIntensity,
                                                         _autoExposeSettings.PercentPixelsAtMaxForSaturation);
                    LoggerHelper.Debug(String.Format(CultureInfo.InvariantCulture, "AutoExposure: TargetIntensity: {0}, IntensityAtRank {1}, targetAchieved={2}, saturated = {3}.",
                                                    _autoExposeSettings.TargetIntensity,
                                                    imageValues.IntensityAtRank,
                                                    targetAchieved,
                                                    saturated));

                    if (targetAchieved)
                    {
                        LoggerHelper.Debug(String.Format(CultureInfo.InvariantCulture, "AutoExposure: target intensity reached: exposure = {0} ms", currentExposureMs));
                        exposureErrors = ExposureErrors.Valid;
                        exposure = currentExposureMs;
                        break;
                    }
                    LoggerHelper.Debug(String.Format(CultureInfo.InvariantCulture, "AutoExposure: target intensity not reached"));
                    // Only attempts that missed the target are recorded. The calculator sees the
                    // whole list each time: it scales from the base point when there is one
                    // attempt and works from the last two when there are more.
                    ExposureInfo attempt1 = new ExposureInfo()
                    {
                        Exposure = currentExposureMs,
                        RankIntensity = imageValues.IntensityAtRank,
                        Saturated = saturated
                    };
                    attempts.Add(attempt1);

                    ExposureCalculationReturn exposureCalculationResult =
                        ExposureCalculatorFactory.ExposureCalculator.CalculateNextExposure(attempts, _autoExposeSettings.TargetIntensity,
                                                                                              _autoExposeSettings.
                                                                                                 MinimumExposureMS,
                                                                                              _autoExposeSettings.
                                                                                                 MaximumExposureMS);
                    // Copied before the checks below so that the last calculator code is what gets
                    // reported if the loop then ends by count or by cancellation; a Valid next
                    // exposure is not yet tried, so it is held as Error.
                    exposureErrors = exposureCalculationResult.SuccessCode == ExposureErrors.Valid
                                         ? ExposureErrors.Error
                                         : exposureCalculationResult.SuccessCode;
                    currentExposureMs = exposureCalculationResult.Exposure;

                    // The calculator proposed an exposure that was already tried (the same whole
                    // number of milliseconds). That exposure is accepted as the answer and
                    // reported as Valid.
                    if (exposureCalculationResult.SuccessCode == ExposureErrors.ValidRepeatExposure)
                    {
                        LoggerHelper.Debug(String.Format(CultureInfo.InvariantCulture, "AutoExposure: valid repeat exposure: exposure = {0} ms", currentExposureMs));
                        exposureErrors = ExposureErrors.Valid;
                        exposure = currentExposureMs;
                        break;
                    }
                    // Any other non-Valid code, such as a limit exceeded or repeat intensities,
                    // ends the run with Double.MaxValue as the exposure and that code.
                    if (exposureCalculationResult.SuccessCode != ExposureErrors.Valid)
                    {
                        LoggerHelper.Debug(String.Format(CultureInfo.InvariantCulture, "AutoExposure: unable to achieve proper exposure: {0}", exposureCalculationResult.SuccessCode));
                        exposure = Double.MaxValue;
                        break;
                    }
                }
                // The counter reaches MaximumAttempts only when the loop ran its full count,
                // because a break skips the increment and cancellation stops it earlier. For
                // example, with 5 attempts that all miss, attempt ends at 5, CannotAchieve
                // replaces the held code and the exposure stays the last imaged value. A zero or
                // negative MaximumAttempts gives this code at once.
                if (attempt >= _autoExposeSettings.MaximumAttempts)
                {
                    exposureErrors = ExposureErrors.ErrorAutoExposureCannotAchieve;
                }
            }
            catch (Exception ex)
            {
                // Errors are recorded, not rethrown, so the results event below still fires with
                // whatever exposure was reached and the Error code.
                SetLastError(new ComponentError(ExposureErrors.Error, ex));
                exposureErrors = ExposureErrors.Error;
            }
            // Raised on the thread-pool thread that BeginInvoke started, not on the caller's
            // thread, so UI subscribers must marshal back themselves.
            if (EventResults != null)
            {
                EventResults(this, ExposureResultsArgs.Generate(AutoExposureResults.Generate(exposure, exposureErrors)));
            }
        }

        public event Results EventResults;
        //Public method to start the calculating 
        public void Calculate()
        {
            // Returns at once, and the run continues on a thread-pool thread.
            EventCalculateAutoexposure.BeginInvoke(null, null);
        }

        public void Stop()
        {
            // Also forwards the cancel to the capture callback, whose own IsCancelled flag the
            // loop tests too.
            _isCancelled = true;
            _imageCaptureCallBack.Cancel();
        }
    }
}
