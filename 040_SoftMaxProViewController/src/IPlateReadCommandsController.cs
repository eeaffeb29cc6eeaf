namespace SoftMaxPro.ViewController
{
  using System.Collections.Generic;

  /// <summary>
  /// Controller that manages known commands for an plate
  /// </summary>
  public interface IPlateReadCommandsController
  {
    /// <summary>
    /// Gets a
    /// value indicating if reader setting button should be active or not.
    /// </summary>
    bool IsPlateReaderSettingsButtonEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if the settings button should be active or not
    /// </summary>
    bool IsSettingsButtonEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if cuvette reader setting button should be active or not.
    /// </summary>
    bool IsCuvetteReaderSettingsButtonEnabled { get; }

    /// <summary>
    /// Gets the external operations that are available, should not be null.
    /// </summary>
    /// <value>The external operations.</value>
    IEnumerable<IExternalCommand> ExternalOperations { get; }

    /// <summary>
    /// Gets a value
    /// indicating if external reader commands can be executed  
    /// </summary>
    bool CanExecuteExternalCommands { get; }

    /// <summary>
    /// Gets a value
    /// indicating if the user is reading a
    /// plate by pressing pause button while the current document read is not possible
    /// </summary>
    bool IsReadingPlateWithExternalData { get; }

    /// <summary>
    /// Gets a
    /// value specifying if a
    /// document save is required before a
    /// plate can be read.
    /// </summary>
    bool IsSaveBeforeReadRequired { get; }

  }
}
