/*
 * A section that also exposes its notes UI and notes-editor view model.
 */
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxPro.ViewController
{
    public interface ISummaryContainerSection : ISection, ISectionPublic
    {
        INotesUI NotesUI { get; }

        NotesEditorViewModel NotesEditorViewModel { get; }
    }
}
