/*
 * The default ICalculationAccessor used by CalculationFactory. Each call builds a new
 * AutoExposure, so runs never share cancellation flags or attempt state.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure
{
    /// <summary>
    /// Gets the Calculation Dependency Injection.
    /// </summary>
    internal class AutoExposureCalculationAccessor : ICalculationAccessor
    {
        public ICalculation GetCalculation(double originalExposure, IAutoExposeSettings autoExposeSetting, IImageCaptureCallBack imageCaptureCallBack)
        {
            return new AutoExposure(originalExposure, autoExposeSetting, imageCaptureCallBack) ;
        }
    }
}
