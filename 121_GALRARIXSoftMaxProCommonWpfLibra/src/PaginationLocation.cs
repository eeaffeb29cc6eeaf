namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Represents pagination location
    /// </summary>
    public enum PaginationLocation
    {
        /// <summary>
        /// Undefined is the default value of the enum.
        /// </summary>
        Undefined,

        Top,

        Bottom,
    }
}
