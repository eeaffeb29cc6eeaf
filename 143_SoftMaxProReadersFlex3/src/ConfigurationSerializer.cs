namespace SoftMaxPro.ReadersFlex3
   {
   using System;
   using System.IO;
   using System.Text;
   using System.Xml;
   using System.Xml.Serialization;
   using SoftMaxPro.Logger;

   /// <summary>
   /// A class provides load / save methods for specified classes.
   /// </summary>
   public static class ConfigurationSerializer
      {
      #region Methods

      /// <summary>
      /// Load a specified configuration class from a xml file.
      /// </summary>
      /// <param name="filePath">file path name</param>
      /// <param name="type">Type of the class holds configuration data</param>
      /// <returns>instance of the specified class</returns>
      public static object Load(string filePath, Type type)
         {
         // A missing file returns null rather than throwing, so callers must handle null and fall
         // back to defaults.
         if (!File.Exists(filePath))
            {
            return null;
            }

         return LoadExistingFile(filePath, type);
         }

      /// <summary>
      /// Load a specified configuration class from an existing xml file.
      /// </summary>
      /// <param name="filePath">file path name</param>
      /// <param name="type">Type of the class holds configuration data</param>
      /// <returns>instance of the specified class</returns>
      private static object LoadExistingFile(string filePath, Type type)
         {
         // The serializer is built from the type passed in, which should match the type used by
         // Save for the same file.
         XmlSerializer xmlser = new XmlSerializer(type);

         using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
            using (XmlTextReader xt = new XmlTextReader(fs))
               {
               // DTDs are refused and external resources are not resolved, so a config file cannot
               // pull in outside content; a file containing a DTD throws instead.
               xt.DtdProcessing = DtdProcessing.Prohibit;
               xt.XmlResolver = null;
               // Malformed XML or a root element that does not match the type throws here; unlike
               // Save, Load does not catch exceptions.
               return xmlser.Deserialize(xt);
               }
            }
         }

      /// <summary>
      /// Save a specified configuration class to a xml file.
      /// </summary>
      /// <param name="filePath">file path name</param>
      /// <param name="type">Type of the class holds configuration data</param>
      /// <param name="config">instance of the class holds configuration data</param>
      public static void Save(string filePath, Type type, object config)
         {
         XmlSerializer xmlser = new XmlSerializer(type);

         // Every failure, including a null config, is logged and swallowed, so callers never learn
         // that the save did not happen.
         try
            {
            // serializer.Serialize cannot catch this exception.
            if (config == null)
               throw new NullReferenceException();

            // FileMode.Create truncates an existing file before writing, so a failure partway
            // through can leave a partial or empty config file.
            using (FileStream fs = new FileStream(filePath, FileMode.Create))
               {
               using (XmlTextWriter x = new XmlTextWriter(fs, new UTF8Encoding()))
                  {
                  // format properly, make it look nice!
                  x.Formatting = Formatting.Indented;
                  x.IndentChar = ' ';
                  x.Indentation = 4;

                  // write it all out!
                  xmlser.Serialize(x, config);
                  }
               }
            }
         catch (Exception ex)
            {
            // Only the exception message is logged, not the stack trace.
            SmpLogger.Trace(TraceEventId.FileOpen, "[ConfigurationSerializer] Save exception.", ex.Message);
            }
         }

      #endregion Methods
      }
   }
