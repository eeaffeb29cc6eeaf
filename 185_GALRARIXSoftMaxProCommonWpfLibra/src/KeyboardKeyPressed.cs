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
        Shift,
        // Names the view controller (040) uses.
        Control = Ctrl,
        CTLKey = Ctrl,
        ShiftKey = Shift
    }

}
