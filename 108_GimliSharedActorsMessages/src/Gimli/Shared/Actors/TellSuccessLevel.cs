namespace Gimli.Shared.Actors
{
    /// <summary>
    /// Defines if we want to know if all subscribers successfully received our message, or if at least
    /// the local parts were successful.
    /// </summary>
    public enum TellSuccessLevel
    {
        /// <summary>
        /// All is the default value of this enum. It is passed on to the accumulator as
        /// DesiredSuccessLevel.
        /// </summary>
        All,
        /// <summary>
        /// Only the local handler's answer needs to succeed for the request to count as successful.
        /// </summary>
        AtLeastLocal
    }
}
