using SoftMaxPro.Utilities;
using System;
using System.Globalization;

namespace SoftMaxPro.MembraneImageControlPlugIn.Operations
{
  /// <summary>
  /// Keeps what a command remembers for a kind of external data in the application settings, under
  /// the key "ExternalDataCommand_{data id}\" that the application reads a command's settings from.
  /// </summary>
  internal static class MembraneOperationsUtility
  {
    /// <summary>
    /// The folder of the last export for this data id, or empty when none was saved.
    /// </summary>
    internal static string GetDefaultExportFolder(string externalDataId)
    {
      return SettingsUtility.GetAppSetting(GetCommandSettingsKey(externalDataId), String.Empty);
    }

    internal static void SaveCommandSettings(string externalDataId, string settings)
    {
      SettingsUtility.AddOrUpdateAppSetting(GetCommandSettingsKey(externalDataId), settings);
    }

    private static string GetCommandSettingsKey(string externalDataId)
    {
      return String.Format(CultureInfo.CurrentCulture, "{0}_{1}\\", "ExternalDataCommand", externalDataId);
    }
  }
}
