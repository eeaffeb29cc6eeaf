namespace SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure
{
    /// <summary>
    /// Stores exposure time, intensity at user's desired pixel rank, and a flag indicating whether or not image was saturated.
    /// This class is used to pass data to AutoExpose module and to hold previous attempts to calculate a new exposure in <see cref="IExposureCalculator"/>.
    /// </summary>
    public class ExposureInfo
    {
        /// <summary>
        /// Exposure time in milliseconds.
        /// </summary>
        public double Exposure { get; set; }

        /// <summary>
        /// The user's desired pixel rank intensity. E.g. for 10% the ranked pixel whose intensity is higher than 10% of the image 
        /// will be chosen and its intensity will be assigned to <see cref="RankIntensity"/>.
        /// </summary>
        public double RankIntensity { get; set; }

        /// <summary>
        /// It's considered saturated when: max intensity is above target intensity AND number of pixels at max is bigger than the configured percentage of the image AND number of pixels at max is bigger than 10.
        /// </summary>
        public bool Saturated { get; set; }
    }
}
