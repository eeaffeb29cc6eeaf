/*
 * Declares the auto-exposure contracts and their error codes. An ICalculationAccessor builds an
 * ICalculation from a starting exposure, an IAutoExposeSettings and an IImageCaptureCallBack,
 * which acquires images at a given exposure and lets cancellation be requested or checked. The
 * calculation is run with Calculate, halted with Stop, and reports through its EventResults event.
 * IExposureCalculator maps the attempts made so far, a target intensity and exposure bounds to a
 * next exposure, and ExposureErrors carries the outcome codes.
 */
using System.Collections.ObjectModel;
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.ErrorHandling;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure
{
    /// <summary>
    /// Registered under one component ID with 0 as the success value; the failure codes run without
    /// gaps from 1301 to 1315, and each failure code carries the message shown to the user.
    /// </summary>
    [RegisteredErrorCode(ComponentID = "MD.LMBPlugIn.AutoExposure", SuccessValue = 0)]
    public enum ExposureErrors
    {
        /// <summary>
        /// The only negative member, so it differs from both the success value 0 and every failure
        /// code.
        /// </summary>
        ValidRepeatExposure = -1,

        Valid = 0,

        [DisplayString("The maximum exposure has an intensity that is too low for an acceptable image.\r\n" +
           "Try to use a different well or change the Fine Focus setting for acquisition.")]
        ExceedsExposureMax = 1301,

        [DisplayString("The minimum exposure has an intensity that is too high for an acceptable image.\r\n" +
            "Try to use a different well or change the Fine Focus setting for acquisition.")]
        ExceedsExposureMin = 1302,

        [DisplayString("The maximum and minimum exposures result in the same intensity level.\r\n" +
            "Try to use a different well or change the Fine Focus setting for acquisition.")]
        RepeatIntensities = 1303,

        [DisplayString("The auto exposure calculation indicates an inconsistency, such as a long exposure that results in a low intensity.\r\n" +
            "Try to use a different well or change the Fine Focus setting for acquisition.")]
        Inconsistent = 1304,

        [DisplayString("The intensity is above the maximum intensity of the camera, based on the cameras bit depth parameter.\r\n" +
            "Try to use a different well or change the Fine Focus setting for acquisition.")]
        ExceedsCameraMax = 1305,

        [DisplayString("Unexpected error.")]
        Error = 1306,

        /// <summary>
        /// Codes 1307, 1310 and 1312 share one message, so the user cannot tell them apart from the
        /// text alone.
        /// </summary>
        [DisplayString("Auto Exposure cannot calculate an acceptable exposure for the image.\r\n" +
            "Try to use a different well or change the Fine Focus setting for acquisition.")]
        ErrorPixelDataNotAvailable = 1307,

        [DisplayString("The Auto Exposure minimum exposure is greater than the allowed maximum exposure.\r\n" +
            "Try to use a different well or change the Fine Focus setting for acquisition.")]
        ErrorMinExposureGreaterThanMax = 1308,

        [DisplayString("The Auto Exposure maximum exposure is less than the allowed minimum exposure.\r\n" + 
            "Try to use a different well or change the Fine Focus setting for acquisition.")]
        ErrorMaxExposureIsBelowMin = 1309,

        [DisplayString("Auto Exposure cannot calculate an acceptable exposure for the image.\r\n" +
            "Try to use a different well or change the Fine Focus setting for acquisition.")]
        ErrorNoBase = 1310,

        [DisplayString("Intensity rank is a percentage and should be between 0 and 100.")]
        ErrorIntensityRankInvalidRange = 1311,

        [DisplayString("Auto Exposure cannot calculate an acceptable exposure for the image.\r\n" +
            "Try to use a different well or change the Fine Focus setting for acquisition.")]
        ErrorBadPixelData = 1312,

        [DisplayString("Auto Exposure cannot calculate the optimal exposure for the image.\r\n" +
            "Try to use a different well or change the Fine Focus setting for acquisition.")]
        ErrorAutoExposureCannotAchieve = 1313,

        [DisplayString("Exposure too long for both min and max wells. \r\nTry different well(s) that contain sample and/or adjust focus.")]
        MinAndMaxAutoExposeExceededMaxExposure = 1314,

        [DisplayString("Failed to find acceptable exposure for either min or max wells. \r\nTry different well(s) and/or adjust focus.")]
        MinAndMaxAutoExposeFailed = 1315,
    }

    /// <summary>
    /// Read-only inputs for one auto-exposure run: intensity target, exposure bounds, saturation
    /// threshold, tolerance and attempt limit.
    /// </summary>
    public interface IAutoExposeSettings
    {
        int TargetIntensity { get; }
        double PercentPixelsAtTargetIntensity { get; }
        double InitialExposureMS { get; }
        double MaximumExposureMS { get; }
        double MinimumExposureMS { get; }
        double PercentPixelsAtMaxForSaturation { get; }
        double TargetTolerancePercentage { get; }
        int MaximumAttempts { get; }
    }

    internal interface IExposureResults
    {
        double ExposureMs { get; }

        ExposureErrors SuccessCode { get; }
    }

    /// <summary>
    /// Handler signature for ICalculation.EventResults, with the outcome carried in
    /// ExposureResultsArgs.
    /// </summary>
    internal delegate void Results(object sender, ExposureResultsArgs resultsArgs);

    /// <summary>
    /// Results arrive by event rather than as a return value, so a handler must be attached to
    /// EventResults before Calculate runs; one attached later can miss a result raised during the
    /// call.
    /// </summary>
    internal interface ICalculation : IErrorHandling
    {
        event Results EventResults;

        void Calculate();
        void Stop();
    }

    internal interface ICalculationAccessor
    {
        /// <summary>
        /// Ties a calculation to its starting exposure, its settings and the callback it acquires
        /// images with.
        /// </summary>
        ICalculation GetCalculation(double originalExposure, IAutoExposeSettings autoExposeSetting, IImageCaptureCallBack imageCaptureCallBack);
    }

    internal interface IExposureCalculator : IErrorHandling
    {
        /// <summary>
        /// Given the attempts so far, a target intensity and exposure bounds, returns the next
        /// exposure to try as an ExposureCalculationReturn.
        /// </summary>
        ExposureCalculationReturn CalculateNextExposure(Collection<ExposureInfo> attempts, int targetIntensity, double minExposure, double maxExposure);
    }

    public interface IImageCaptureCallBack
    {
        /// <summary>
        /// Captures one image at the requested exposure and returns its pixel data;
        /// GetCapturedImage returns the captured image's info separately.
        /// </summary>
        Pixels AcquireImage(double exposure);
        void Cancel();
        bool IsCancelled { get; }
        CapturedImageInfo GetCapturedImage();
    }
}
