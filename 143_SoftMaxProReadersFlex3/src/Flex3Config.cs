namespace SoftMaxPro.ReadersFlex3
   {
   using System.IO;
   using System.Xml.Serialization;
   using SoftMaxPro.Utilities;

   /// <summary>
   /// A class contains fields for settings from flex3.config file.
   /// </summary>
   public class Flex3Config
      {
      /// <summary>
      /// Gets the full path of file Flex3Reader.config
      /// </summary>
      /// <returns>full path of file Flex3Reader.config</returns>
      public static string GetConfigFileName()
         {
         // The file name is fixed, so every instance reads and writes the same file in the program
         // data folder.
         return Path.Combine(SettingsPersistence.GetProgramDataFolder(), "Flex3Reader.config");
         }

      /// <summary>Z axis AirGap value</summary>
      [XmlElement]
      public int AirGap;
      }
   }
