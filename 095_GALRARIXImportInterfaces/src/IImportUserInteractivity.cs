namespace GALRARIX.Import.Interfaces
{
  /// <summary>
  /// This Interface aggregates all user interaction service dependencies of the particular import plugins.
  /// </summary>
  public interface IImportUserInteractivity
  {
    /// <summary>
    /// Gets the import service specific file selection.
    /// </summary>
    /// <param name="initialDirectory">The initial directory.</param>
    /// <param name="filterString">The filter string.</param>
    /// <returns>The resulting file selection.</returns>
    FileSelection GetFileSelection(string initialDirectory, string filterString);
    
    /// <summary>
    /// Outputs the given text to the user as notification.
    /// The way the notification is displayed depends on the 
    /// concrete implementation of the interface.
    /// </summary>
    /// <param name="text">Text to tell the user.</param>
    void Notify(string text);
  }
}
