/// <summary>
/// Calculation Factory.
/// </summary>

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure
{
    static class CalculationFactory
    {
        /// <summary>
        /// The default accessor, created once along with the class.
        /// </summary>
        private static AutoExposureCalculationAccessor s_autoExposureCalculationAccessor = new AutoExposureCalculationAccessor(); 

        private static ICalculationAccessor s_calculationAccessor;
        public static ICalculationAccessor GetCalculationAccessor
        {
            // Falls back to the default on the first read, or after null is assigned. Assigning
            // another accessor changes how every later GetCalculation call creates calculations.
            get { return s_calculationAccessor ?? (s_calculationAccessor = s_autoExposureCalculationAccessor); }
            set { s_calculationAccessor = value; }
        }
        
        /// <summary>
        /// Delegates to whichever accessor is current, and each call returns whatever that accessor
        /// builds.
        /// </summary>
        public static ICalculation GetCalculation(double originalExposure, IAutoExposeSettings autoExposeSetting, IImageCaptureCallBack imageCaptureCallBack)
       {
            return GetCalculationAccessor.GetCalculation(originalExposure, autoExposeSetting, imageCaptureCallBack);
        }
    }
}
