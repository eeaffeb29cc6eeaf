namespace GALRARIX.SoftMaxPro.CommonWpfLibraryModel
{
    /// <summary>
    /// To discriminate the type of mouse click event.
    /// </summary>
    public enum ClickCount
    {
        /// <summary>
        /// Passed to NodeModel.SelectSection; the base class ignores it.
        /// </summary>
        SingleClick,
        DoubleClick,
        // Names the view controller (040) uses.
        None
    }
}
