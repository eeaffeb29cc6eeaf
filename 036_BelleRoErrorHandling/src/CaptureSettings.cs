using System;
using System.Collections.Generic;
using System.IO;

namespace BelleRo.ErrorHandling
{
  /// <summary>
  /// Notes settings files for diagnosis under capture names: a snapshot notes a file's path only if
  /// the file exists when captured, a deferred capture notes the path whether or not the file exists
  /// yet. No file is read here.
  /// </summary>
  public class CaptureSettings
  {
    private static readonly CaptureSettings s_uniqueInstance = new CaptureSettings();

    private readonly object _syncObject = new object();
    private readonly Dictionary<string, string> _snapshots = new Dictionary<string, string>();
    private readonly Dictionary<string, string> _deferredFiles = new Dictionary<string, string>();
    private readonly Dictionary<string, KeyValuePair<string, DateTime>> _deferredPatterns = new Dictionary<string, KeyValuePair<string, DateTime>>();
    private readonly Dictionary<string, Action<string>> _deferredSettings = new Dictionary<string, Action<string>>();

    public static CaptureSettings UniqueInstance
    {
      get { return s_uniqueInstance; }
    }

    /// <summary>
    /// Notes the file under the capture name if it exists now; a file that does not exist yet is not
    /// captured.
    /// </summary>
    public void CaptureFileSnapshot(string filePath, string captureName)
    {
      if (File.Exists(filePath))
      {
        lock (_syncObject)
        {
          _snapshots[captureName] = filePath;
        }
      }
    }

    /// <summary>
    /// Notes the file under the capture name, to be read when the captures are taken.
    /// </summary>
    public void CaptureFileDeferred(string filePath, string captureName)
    {
      lock (_syncObject)
      {
        _deferredFiles[captureName] = filePath;
      }
    }

    /// <summary>
    /// Notes the files of the folder whose names match the pattern and that were written since the
    /// given time, to be read when the captures are taken; the pattern is the capture name.
    /// </summary>
    public void CaptureFilePatternDeferred(string directoryPath, string pattern, DateTime since)
    {
      lock (_syncObject)
      {
        _deferredPatterns[pattern] = new KeyValuePair<string, DateTime>(Path.Combine(directoryPath, pattern), since);
      }
    }

    /// <summary>
    /// Notes a writer that saves the settings to the path it is given, to be called under the
    /// capture name when the captures are taken.
    /// </summary>
    public void CaptureSettingsDeferred(Action<string> saveSettings, string captureName)
    {
      lock (_syncObject)
      {
        _deferredSettings[captureName] = saveSettings;
      }
    }

    /// <summary>
    /// Drops every capture held under the name.
    /// </summary>
    public void RemoveCapture(string captureName)
    {
      lock (_syncObject)
      {
        _snapshots.Remove(captureName);
        _deferredFiles.Remove(captureName);
        _deferredPatterns.Remove(captureName);
        _deferredSettings.Remove(captureName);
      }
    }
  }
}
