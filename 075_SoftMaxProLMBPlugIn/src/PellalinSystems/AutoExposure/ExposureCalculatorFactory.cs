/*
 * ExposureCalculationReturn carries the calculator's next exposure and its status code.
 * ExposureCalculatorFactory holds one shared calculator, created lazily on first read under a lock
 * and replaceable through the setter.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure
{
    public class ExposureCalculationReturn
    {
        public ExposureErrors SuccessCode { get; set; }
        public double Exposure { get; set; }
    }

    /// <summary>
    /// Provides thread-safe access to the exposure calculator used by the module.
    /// </summary>
    internal static class ExposureCalculatorFactory
    {
        private static volatile IExposureCalculator s_exposureCalculator;
        private static object s_lock = new object();

        internal static IExposureCalculator ExposureCalculator
        {
            get
            {
                lock (s_lock)
                {
                    if (s_exposureCalculator != null)
                    {
                        return s_exposureCalculator;
                    }
                    // Created inside the lock, so concurrent first reads build only one instance.
                    // Assigning null makes the next read create a new one.
                    s_exposureCalculator = new ExposureCalculator();
                }
                return s_exposureCalculator;
            }
            set
            {
                lock (s_lock)
                {
                    s_exposureCalculator = value;
                }
            }
        }

    }
}
