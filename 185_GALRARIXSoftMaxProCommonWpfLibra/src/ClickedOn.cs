namespace GALRARIX.SoftMaxPro.CommonWpfLibraryModel
{
    /// <summary>
    /// To discriminate the mouse click on flags.
    /// </summary>
    public enum ClickedOn
    {
        /// <summary>
        /// Passed to NodeModel.SelectSection; the base class ignores it.
        /// </summary>
        HeaderBar,
        ChildControl,
        Expander,
        SectionToPrint,
        Other

    }

}
