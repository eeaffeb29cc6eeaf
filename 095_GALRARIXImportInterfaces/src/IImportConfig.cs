namespace GALRARIX.Import.Interfaces
{
  /// <summary>
  /// Provides read and write access to the import plugins configuration source,
  /// which allows plugins to store and load their configuration.
  /// (for example: the last folder they saved a file, or the last experiment file type they used, etc.)
  /// </summary>
  public interface IImportConfig
  {
    /// <summary>
    /// Loads an application setting from the configuration source
    /// (Tecan plugin uses app.config).
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="oldValue">
    /// The value to return in the case where the specified setting doesn't exist.
    /// </param>
    /// <returns>The setting value, or the default value if the setting couldn't be found.</returns>
    string GetAppSetting(string key, string oldValue);
    /// <summary>
    /// Adds a setting with the specified key if it does not exist, or updates the 
    /// existing setting with the specified key to the specified value if the setting exists.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    void AddOrUpdateAppSetting(string key, string value);
  }
}
