namespace GALRARIX.SoftMaxPro.CommonWpfLibraryModel
{
    /// <summary>
    /// To discriminate the keyboard flags.
    /// </summary>
    public enum KeyboardKeyPressed
    {
        /// <summary>
        /// Passed to NodeModel.SelectSection; the base class ignores it.
        /// </summary>
        None, 
        Ctrl,
        Shift
    }

}
