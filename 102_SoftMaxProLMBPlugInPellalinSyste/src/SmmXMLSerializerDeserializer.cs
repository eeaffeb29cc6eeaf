using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.Logging;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
  /// <summary>
  /// Internal static class used by the SMM to serialize and deserialize calibration data.
  /// This is necessary so that each calibration upgrade can use the same codes to serialize 
  ///  and deserialize their calibration data.
  /// </summary>
  static class SmmXMLSerializerDeserializer
  {
    #region Fields
    private static readonly ISoftwareLog Logger = LoggerFactory.Logger;

    /// <summary>
    /// Both directions share this root name so saved files load back under any T.
    /// </summary>
    private static readonly XmlRootAttribute RootAttribute = new XmlRootAttribute()
    {
      ElementName = @"MiniMaxCalibration"
    };
    #endregion Fields

    #region Methods
    /// <summary>
    /// Method to deserialize an object
    /// </summary>
    /// <returns>Deserialized object</returns>
    internal static T Deserialize<T>(FileInfo calFileInfo)
    {
      try
      {
        // The whole file is read once just to log its text, then reopened below for parsing, so
        // each load opens the file twice.
        StreamReader calTextReader = calFileInfo.OpenText();
        Logger.Info(String.Format(@"minimax.cal: {0}", calTextReader.ReadToEnd()));
        calTextReader.Close();
        XmlSerializer serializer =
            new XmlSerializer(typeof(T), SmmXMLSerializerDeserializer.RootAttribute);

        using (FileStream readStream = calFileInfo.OpenRead())
        {
          using (XmlTextReader reader = new XmlTextReader(readStream))
          {
            // A null resolver keeps external DTDs and entities from being fetched while the
            // calibration XML is parsed.
            reader.XmlResolver = null;
            return (T)serializer.Deserialize(reader);
          }
        }
      }
      catch (Exception ex)
      {
        // The deserialization didn't work, fail quietly and post to log
        Logger.Warning(string.Format(@"MiniMaxCalibration: unable to deserialize MiniMax calibration file {0}: {1}",
            calFileInfo.Name, ex.Message));
      }

      // Any read or parse failure ends here; callers get null for reference types and must check
      // for it.
      return default(T);
    }

    /// <summary>
    /// SSmmCalibrationUpgrade object to serializer.
    /// </summary>
    /// <param name="calFileInfo"></param>
    /// <returns>True for success</returns>
    internal static bool Serialize<T>(T calData, FileInfo calFileInfo)
    {
      DirectoryInfo parentDirectory = calFileInfo.Directory;
      // Directory is null for a root path, and Create below would otherwise fail.
      if (parentDirectory == null)
      {
        Logger.Warning(string.Format(@"Unable to serialize MiniMax calibration file {0}: could not determine parent directory", calFileInfo.FullName));
        return false;
      }

      try
      {
        if (!parentDirectory.Exists)
        {
          parentDirectory.Create();
        }

        XmlSerializer serializer =
          new XmlSerializer(typeof(T), SmmXMLSerializerDeserializer.RootAttribute);

        using (FileStream writeStream = new FileStream(calFileInfo.FullName, FileMode.Create))
        {
          // The writer is never wrapped in a using block, so the finally below is what closes it
          // and flushes the indented UTF-8 output before the stream is disposed.
          XmlTextWriter textWriter = new XmlTextWriter(writeStream, new System.Text.UTF8Encoding())
          {
            Formatting = Formatting.Indented,
            IndentChar = ' ',
            Indentation = 4
          };

          try
          {
            serializer.Serialize(textWriter, calData);
          }
          catch (Exception ex)
          {
            Logger.Warning(string.Format(@"Unable to serialize MiniMax calibration file {0}: {1}", calFileInfo.FullName,
                ex.Message));
            return false;
          }
          finally
          {
            textWriter.Close();
          }

          // Reached only when serialization completed; on a failure the inner catch returns false,
          // though FileMode.Create has already truncated any earlier copy.
          return true;
        }
      }
      catch (Exception ex)
      {
        Logger.Warning(string.Format(@"Unable to save MiniMax calibration file {0}: {1}", calFileInfo.FullName,
                ex.Message));
      }

      return false;
    }
    #endregion Methods
  }
}
