namespace SoftMaxPro.PlateLibrary
{
    /// <summary>
    /// it denotes different version of Reader.
    /// </summary>
    public enum ReaderGroup
    {
        /// <summary>
        /// Reader with more than one mode.
        /// </summary>
        MultipleModeReader,
        /// <summary>
        /// Reader with only one mode.
        /// </summary>
        SingleModeReader
    }
}
