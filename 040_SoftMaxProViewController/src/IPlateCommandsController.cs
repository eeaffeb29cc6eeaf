namespace SoftMaxPro.ViewController
{
  /// <summary>
  /// Controller that manages known commands for an plate
  /// </summary>
  public interface IPlateCommandsController
  {
    /// <summary>
    /// Gets a
    /// value indicating if plate section operation possible or not - whether it is a
    /// plate section
    /// and only one section is selected.
    /// </summary>
    bool IsPlateSectionOperationPossible { get; }

    /// <summary>
    /// Gets a
    /// value indicating if export button should be active or not.
    /// </summary>
    bool IsExportCommandEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if plate mask button should be active or not.
    /// </summary>
    bool IsMaskButtonEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if zoom button should be active or not.
    /// </summary>
    bool IsZoomButtonEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if 3D graph button should be active or not.
    /// </summary>
    bool Is3DGraphButtonEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if open tif image button should be active or not.
    /// </summary>
    bool IsOpenTifImageButtonEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if Plate Clone should be active or not.
    /// </summary>
    bool IsPlateCloneEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if Plate Auto Read should be active or not.
    /// </summary>
    bool IsAutoReadEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if Plate Stacker should be active or not.
    /// </summary>
    bool IsPlateStackerEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if Reduction Edit should be active or not.
    /// </summary>
    bool IsReductionEditPossible { get; }

    /// <summary>
    /// Gets a
    /// value indicating if display edit should be active or not.
    /// </summary>
    bool IsDisplayEditPossible { get; }

    /// <summary>
    /// Gets a
    /// value indicating if Analysis Settings should be active or not.
    /// </summary>
    bool IsAnalysisSettingEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if the Import Command is enabled or not.
    /// </summary>
    bool IsImportCommandEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if the Settings button command is enabled or not.
    /// </summary>
    bool IsSettingsButtonEnabled { get; }

    /// <summary>
    /// Checks on the type of the section that is currently selected.
    /// </summary>
    bool IsSelectedSectionIsPlateSection();

    bool IsSelectedSectionIsCuvetteSetSection();

    bool IsSelectedSectionIsPlateOrCuvetteSection();

    /// <summary>
    /// True if the current user may edit the settings of the given section.
    /// </summary>
    bool IsEditSettingsPermitted(PlateOrCuvetteSetSection plateOrCuvetteSection);
  }
}
