namespace SoftMaxPro.ViewController
{
  using GALRARIX.SoftMaxPro.CommonWpfLibrary;

  /// <summary>
  /// Controller that manages known commands for an SMP document
  /// </summary>
  public interface IDocumentCommandController
  {
    /// <summary>
    /// Gets a
    /// value indicating if locking data should be enabled
    /// </summary>
    bool IsSectionLockEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if the current item is a
    /// document AND only one section is selected
    /// </summary>
    bool IsDocumentAndSingleSectionSelected { get; }

    /// <summary>
    /// Gets a
    /// value indicating if the save buttom should be enabled
    /// </summary>
    bool IsSaveButtonEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if the SaveAs should be enabled
    /// </summary>
    bool IsSaveAsButtonEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if the Save And Close documentShould be enabled
    /// </summary>
    bool IsDocumentSaveOrCloseEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if the button for adding experiments should be enabled
    /// </summary>
    bool IsAddExperimentButtonEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating whether the add new note button should be enabled
    /// </summary>
    bool IsAddNoteButtonEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if the button to add a
    /// plate should be enabled
    /// </summary>
    bool IsAddPlateButtonEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if the button to add a
    /// cuvette set should be enabled
    /// </summary>
    bool IsAddCuvetteSetButtonEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if the section delete command should be enabled
    /// </summary>
    bool IsSectionDeleteMenuEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if we can rename sections
    /// </summary>
    bool CanRenameSelectedSection { get; }

    /// <summary>
    /// Gets a
    /// value indicating if we can dipslay duplicate command
    /// </summary>
    bool CanDuplicateSection { get; }
    /// <summary>
    /// Moves sourceItem to the position of targetItem. Both sections must belong to the same
    /// document.
    /// </summary>
    void MoveItem(ISection sourceItem, ISection targetItem);
  }
}
