/*
 * Reads and writes single named string properties in an XML configuration file stored under the
 * common application data folder, in a subfolder named after the running product version.
 * GetProperty and SaveProperty each load the whole file through ReadDataSetFromFile, match the key
 * without regard to case, and dispose the data set in their finally blocks. Exceptions are traced
 * and not rethrown, so a failed read returns the caller's default and a failed save changes
 * nothing.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using GALRARIX.SoftMaxProGxP.DataSets;
using ConnectionDataSet = GALRARIX.SoftMaxProGxP.DataSets.ConnectionDataSet;

namespace GALRARIX.SoftMaxProGxP
{
  internal class PropertiePersistence
  {
    private static string mFileName = "SoftMaxGxPProExe.config";
    private static string mSubFolder = "Example Labs";
    private static string mConfigFileName;

    private static string GetConfigFileName
    {
      get
      {
        // The path is built once and cached in a static field, so every later call uses the first
        // result.
        if (string.IsNullOrEmpty(mConfigFileName))
        {
          mConfigFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), mSubFolder);
          mConfigFileName = Path.Combine(mConfigFileName, GetSmpVersion());
          mConfigFileName = Path.Combine(mConfigFileName, mFileName);
        }
        return mConfigFileName;

      }
    }

    internal static string GetProperty(string key, string defaultValue)
    {
      DataSets.ConnectionDataSet userdata = null;
      try
      {
        userdata = ReadDataSetFromFile();
        // When there is no file, userdata is null here, so this loop throws. The catch then traces
        // the error and defaultValue is returned.
        foreach (DataSets.ConnectionDataSet.PropertiesTableRow row in userdata.PropertiesTable.Rows)
        {
          // Keys are compared after ToLowerInvariant, and the first matching row wins. For
          // example, the key "WebBaseUri" matches a row named "webbaseuri".
          if (row.PropertyName.ToLowerInvariant() == key.ToLowerInvariant())
            return row.PropertyValue;
        }
      }
      catch (Exception exp)
      {
        Trace.WriteLine("Exception parse Configuration: " + exp.Message);
      }
      finally
      {
        userdata?.Dispose();
      }
      return defaultValue;
    }

    private static ConnectionDataSet ReadDataSetFromFile()
    {
      ConnectionDataSet userdata = new ConnectionDataSet();
      try
      {
        // A missing file gives null, but an unreadable file traces the error and throws it on.
        if (!File.Exists(GetConfigFileName))
          return null;
        userdata.ReadXml(GetConfigFileName);
      }
      catch (Exception exp)
      {
        Trace.WriteLine("Exception read Configuration: " + exp.Message);
        // The caller never receives this instance when the read fails, so it is disposed here
        // before the exception is rethrown.
        userdata.Dispose();
        throw;
      }

      return userdata;
    }

    internal static void SaveProperty(string key, string newValue)
    {
      DataSets.ConnectionDataSet userdata = null;
      bool projectNameFound = false;
      try
      {
        userdata = ReadDataSetFromFile();
        if (userdata == null)
        {
          userdata = new DataSets.ConnectionDataSet();
        }
        // Every matching row is updated, not only the first, so duplicate keys that differ only in
        // case all take the new value.
        foreach (DataSets.ConnectionDataSet.PropertiesTableRow row in userdata.PropertiesTable.Rows)
        {
          if (row.PropertyName.ToLowerInvariant() == key.ToLowerInvariant())
          {
            row.PropertyValue = newValue;
            projectNameFound = true;
          }
        }
        if (!projectNameFound)
        {
          userdata.PropertiesTable.AddPropertiesTableRow(key, "string", newValue);
        }
        // The whole data set is written back, which replaces the file's previous contents.
        userdata.WriteXml(GetConfigFileName);
      }
      catch (Exception exp)
      {
        Trace.WriteLine("Exception parse Configuration: " + exp.Message);
      }
      finally
      {
        userdata?.Dispose();
      }
    }

    private static string GetSmpVersion()
    {
      // GetEntryAssembly can return null, so the executing assembly is used instead.
      Assembly thisAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
      return "SMP" + FileVersionInfo.GetVersionInfo(thisAssembly.Location).ProductMajorPart + FileVersionInfo.GetVersionInfo(thisAssembly.Location).ProductMinorPart
        + (FileVersionInfo.GetVersionInfo(thisAssembly.Location).ProductBuildPart == 0 && FileVersionInfo.GetVersionInfo(thisAssembly.Location).ProductPrivatePart == 0 ? "" : FileVersionInfo.GetVersionInfo(thisAssembly.Location).ProductBuildPart.ToString())
        + (FileVersionInfo.GetVersionInfo(thisAssembly.Location).ProductPrivatePart == 0 ? "" : FileVersionInfo.GetVersionInfo(thisAssembly.Location).ProductPrivatePart.ToString());
    }
  }
}
