namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// RGB component that contains the features on the edge to remove.
    /// </summary>
    public enum BorderObjectsDetectionOption
    {
        /// <summary>
        /// Contains the dark features (features with the low intensities)
        /// </summary>
        DetectDarkObjects,
        /// <summary>
        /// Suppress the dark features (features with the low intensities) 
        /// on the edge of the image
        /// </summary>
        SuppressDarkObjects,
        /// <summary>
        /// Contains the light features (features with the high intensities)
        /// </summary>
        DetectLightObjects,
        /// <summary>
        /// Suppress the light features (features with the high intensities) 
        /// on the edge of the image
        /// </summary>
        SuppressLightObjects
    }
}
