namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Names shared by the acquisition settings lists.
    /// </summary>
    internal static class CommonString
    {
        /// <summary>
        /// The illumination setting that stands for no illumination.
        /// </summary>
        internal const string IlluminationSettingNoneName = "< None >";
    }
}
