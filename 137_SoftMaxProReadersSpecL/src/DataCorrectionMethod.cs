namespace SoftMaxPro.ReadersSpecL
{
    /// <summary>
    /// Enum for DataCorrectionMethod.
    /// </summary>
    public enum DataCorrectionMethod
    {
        /// <summary>
        /// Indicating an invalid or 'None' for choice.
        /// </summary>
        None = 0,
        /// <summary>
        /// Analog low urease correction.
        /// </summary>
        AnalogLow = 1,
        /// <summary>
        /// Analog platinum solution correction.
        /// </summary>
        AnalogPlat = 2,
        /// <summary>
        /// Digital correction.
        /// </summary>
        Digital = 3,
        /// <summary>
        /// Calibrated light source corretion.
        /// </summary>
        CalLightSource = 4
    }
}
