namespace SoftMaxProApp
{
    /// <summary>
    /// The notes editor of a section takes the focus when the section is selected, expanded and
    /// the only selected section: every bound value is true.
    /// </summary>
    public class NotesEditorSelectionAndEnabledToFocusConverterConverter : Converters.MultipleBooleanToEnableConverter
    {
    }
}
