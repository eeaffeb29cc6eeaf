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
        Other,
        // Names the view controller (040) uses.
        ClearMileanderPasteTimerAndSelectSection,
        Keyboard,
        None,
        OnText,
        // Names the desktop program (063) uses.
        Body = 100,
        TreeTab,
        Section,
        WhiteSpace,
        MainViewDocument,
        ExperimentDocumentMemberList,
        SectionCloseButton,
        CLASSIC_DATA_GRID,
        ClickedOnSection
    }

}
