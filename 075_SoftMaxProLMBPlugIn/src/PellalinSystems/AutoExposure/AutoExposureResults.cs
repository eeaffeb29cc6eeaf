/*
 * The outcome of one auto-exposure run, unchangeable once built. Generate is the only way to
 * create one because the constructor is private. AutoExposure sets ExposureMs to Double.MaxValue
 * when the calculator gives up.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure
{
    internal class AutoExposureResults : IExposureResults
    {
        /// <summary>
        /// The exposure at which to start measuring.
        /// </summary>
        public double ExposureMs { get; private set; }
        public ExposureErrors SuccessCode { get; private set; }

        private AutoExposureResults()
        {
        }

        internal static IExposureResults Generate(double exposure, ExposureErrors successCode)
        {
            return new AutoExposureResults()
            {
                ExposureMs = exposure,
                SuccessCode = successCode
            };
            
        }
    }
}
