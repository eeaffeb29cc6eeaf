using System;

namespace SoftMaxPro.ViewController
{
  /// <summary>
  /// Controller that manages known commands for a
  /// notes section
  /// </summary>
  public interface INotesCommandController
  {
    /// <summary>
    /// Gets a
    /// value indicating if the new formula command should be enabled.
    /// </summary>
    bool IsNewFormulaEnabled { get; }

    /// <summary>
    /// Gets value indicating if the show/hide formula command should be enabled.
    /// </summary>
    bool IsShowHideFormulaEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if the delete notes section item command should be enabled.
    /// </summary>
    bool IsDeleteNoteSectionItemEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if the edit formula command should be enabled.
    /// </summary>
    bool IsEditFormulaEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if the paste notes command should be enabled.
    /// </summary>
    bool IsPasteSummaryEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if the copy notes command should be enabled.
    /// </summary>
    bool IsCopySummaryEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if the add section image button command should be enabled.
    /// </summary>
    bool IsAddSectionImageButtonEnabled { get; }

    /// <summary>
    /// Sets the NoteEditorProperties of the Section, provided relevant notes editor has focus.
    /// </summary>
    /// <param name="newNoteEditorProperties">New note editor properties.</param>
    void SetNewNoteSelectionProperties(NoteEditorEventArgs newNoteEditorProperties);

    /// <summary>
    /// Gets or sets a
    /// value indicating if the Undo command should be enabled.
    /// </summary>
    bool IsUndoEnabled { get; set; }

    /// <summary>
    /// Gets or sets a
    /// value indicating if the Redo command should be enabled.
    /// </summary>
    bool IsRedoEnabled { get; set; }
  }

  /// <summary>
  /// Responsible for drawing a
  /// notes editor for the applicable
  /// notes that are of a
  /// notes section.
  /// </summary>
  public interface INotesUI : IDisposable
  {
    /// <summary>
    /// Takes the notes that are displayed and applies them to the
    /// ToolBox in the Section object
    /// </summary>
    void PushNotesContentToViewModel();

    /// <summary>
    /// Determines how the command should be applied to the editing
    /// object model and updates the notes editor.
    /// </summary>
    /// <param name="noteEditorEventArgs">event to apply to notes</param>
    void ApplyToolBarCommand(NoteEditorEventArgs noteEditorEventArgs);

    /// <summary>
    /// Gets a
    /// value indicating if mouse click point is available
    /// </summary>
    bool IsMouseClickPointAvailable { get; }

    /// <summary>
    /// Brings up the add section image dialog and handles the logic
    /// </summary>
    void AddSectionImage();

    /// <summary>
    /// Brings up the add image dialog and handles the logic
    /// </summary>
    void AddImage();

    /// <summary>
    /// Pastes the given text on notes ui.
    /// </summary>
    /// <param name="text">Text to be pasted</param>
    void PasteText(string text);

    /// <summary>
    /// Set the given boolean value to the notes description Isdirty.
    /// </summary>
    /// <param name="isDirty">A Boolean value to be set.</param>
    void SetNotesAsDirty(bool isDirty);
  }
}
