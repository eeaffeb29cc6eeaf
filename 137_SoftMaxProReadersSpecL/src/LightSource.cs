namespace SoftMaxPro.ReadersSpecL
{
    /// <summary>
    /// Enum for SpecL light sources.
    /// </summary>
    public enum LightSource
    {
        /// <summary>
        /// Led1
        /// </summary>
        Led1,
        /// <summary>
        /// Led2
        /// </summary>
        Led2,
        /// <summary>
        /// Led3
        /// </summary>
        Led3,
        /// <summary>
        /// Led4
        /// </summary>
        Led4,
        /// <summary>
        /// Lamp
        /// </summary>
        Lamp,
        /// <summary>
        /// None
        /// </summary>
        None
    }
}
