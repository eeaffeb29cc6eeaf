namespace SoftMaxPro.ViewController
{
  using System.Collections.ObjectModel;
  using DocumentModelInterface;
  using GALRARIX.PlateMap.ViewModel;
  using GALRARIX.PlateMapModel;
  using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
  using SoftMaxPro.ReaderInterface;
  using SoftMaxPro.ViewController.SerializationModel;
  using SoftMaxPro.ViewController.ViewModel;
  using CommonWpfLibrary = GALRARIX.SoftMaxPro.CommonWpfLibrary;

  /// <summary>
  /// Plate section as seen from inside the project. It adds plate clones, access to the model data
  /// and serialization.
  /// </summary>
  internal interface IPlateSection : IReaderDataSectionInfo, IExperimentsChildSection, ISection, ISectionPublic, IAuditableSection, IPlateSectionPublic
  {
    /// <summary>
    /// Plate clone that is currently selected. It is one of the entries in PlateClones.
    /// </summary>
    PlateCloneViewModel SelectedPlateClone { get; }
    ObservableCollection<PlateCloneViewModel> PlateClones { get; }
    /// <summary>
    /// Access to the plate or cuvette data of the model.
    /// </summary>
    IPlateOrCuvetteDataAccess ModelPlateOrCuvetteSetSection { get; }

    /// <summary>
    /// Returns a serializable form of this plate section.
    /// </summary>
    SerializablePlateSection GetSerializablePlateSection();

    /// <summary>
    /// Update visual items for use after paste complete
    /// </summary>
    void UpdateVisualAfterPaste(bool useInternalData);

    int NumberOfRows { get; }

    int NumberOfColumns { get; }
  }


  /// <summary>
  /// Controller that manages known commands for a
  /// plate template
  /// </summary>
  public interface IPlateTemplateCommandsController
  {
    /// <summary>
    /// Gets a
    /// value indicating if template edit is available
    /// </summary>
    bool IsTemplateEditPossible { get; }

    /// <summary>
    /// Gets a
    /// value indicating if template editor should be active or not.
    /// </summary>
    bool IsTemplateEditorEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if template paste button should be active or not.
    /// </summary>
    bool IsTemplatePasteEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if template import button should be active or not.
    /// </summary>
    bool IsTemplateImportEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if template export button should be active or not.
    /// </summary>
    bool IsTemplateExportEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if the configure plate layout button should be active or not.
    /// </summary>
    bool IsConfigurePlateLayoutEnabled { get; }
  }
}
