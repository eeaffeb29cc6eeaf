namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// Encapsulates reading the config file.
  /// </summary>
  internal interface IConfigFile
  {
    /// <summary>
    /// Returns the default namespace of the assembly.
    /// </summary>
    /// <returns>default namespace</returns>
    string GetDefaultNamespace();

    /// <summary>
    /// Returns the Pellalin configuration when given an xml config file.
    /// </summary>
    /// <returns>The assembly configuration filename.</returns>
    string GetConfigFileName();

    /// <summary>
    /// Returns the path to the configuration file.
    /// </summary>
    /// <returns>The full path to the assembly configuration file.</returns>
    string GetConfigPath();
  }
}
