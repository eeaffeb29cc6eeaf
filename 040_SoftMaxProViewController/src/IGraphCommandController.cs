namespace SoftMaxPro.ViewController
{
  using System;
  using DocumentModelWrapper;

  /// <summary>
  /// Controller that manages known commands for Graph Section
  /// </summary>
  public interface IGraphCommandController
  {
    /// <summary>
    /// Gets a
    /// value indicating if New Graph button should be active or not
    /// </summary>
    bool IsNewGraphButtonEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if Graph Settings button should be active or not
    /// </summary>
    bool IsGraphSettingsButtonEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if Edit Graph button should be active or not
    /// </summary>
    bool IsEditGraphButtonEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if Graph Appearance button should be active or not
    /// </summary>
    bool IsGraphAppearanceButtonEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if Graph Export button should be active or not
    /// </summary>
    bool IsGraphExportButtonEnabled { get; }

    /// <summary>
    /// Gets or sets currently selected graph type
    /// </summary>
    GraphType SelectedGraphType { get; set; }

    /// <summary>
    /// Gets a
    /// value indicating if Graph header command should be enabled or not
    /// </summary>
    bool IsGraphHeaderEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if Graph Type button command should be enabled or not
    /// </summary>
    bool IsGraphTypeButtonsEnabled { get; }

    /// <summary>
    /// Event for changed graph type is selected.
    /// This event is used to notify users that something has changed graph type
    /// and users may want to change UI based on that change.
    /// If handler is null, it does not perform anything, and normal command flow will occur.
    /// If handler is not null, it will e.Cancel property to true, to indicate that event has been processed.
    /// Event args contain previous selection and newly choosen selection.
    /// </summary>
    event EventHandler OnSelectedGraphTypeChangedEventHandler;
  }
}
