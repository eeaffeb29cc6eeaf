namespace BelleRo.Globals
{
    /// <summary>
    /// Defines a qualified frequency to expose cameras during an acquisition.
    /// </summary>
    public enum AutoExposeFrequency
    {
        /// <summary>
        /// Specifies that auto-exposure should be performed for every location.
        /// </summary>
        EveryPoint,

        /// <summary>
        /// Specifies that auto-exposure should be performed at the first location.
        /// </summary>
        First,

        /// <summary>
        /// Specifies that auto-exposure should be performed for every nth location.
        /// </summary>
        EveryNthPoint,

        // The names 025 (BelleRo.Acquisition) uses.
        Once,
        Temporal,
    }
}
