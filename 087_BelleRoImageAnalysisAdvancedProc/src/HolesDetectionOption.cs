namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// RGB component that contains the holes to fill.
    /// </summary>
    public enum HolesDetectionOption
    {
        /// <summary>
        /// The holes that will be filled are described by dark values 
        /// (features with the low intensities)
        /// </summary>
        DetectDarkHoles,
        /// <summary>
        /// Fill the dark holes 
        /// (features with the low intensities)
        /// </summary>
        FillDarkHoles,
        /// <summary>
        /// The holes that will be filled are described 
        /// by light values (features with the high intensities)
        /// </summary>
        DetectLightHoles,
        /// <summary>
        /// Fill the light features 
        /// (features with the high intensities)
        /// </summary>
        FillLightHoles
    }
}
