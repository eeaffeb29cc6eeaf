/*
 * Reads and writes EEPROM pages by EEPROM type, unit and page index.
 */
namespace Apex.Device
{
   public interface IEepromReaderWriter
   {
      void WriteEepromPage(EEPROMTypes eeprom, int unit, int[] values, int page);

      int[] ReadEepromPage(EEPROMTypes eeprom, int unit, int page, out bool virgin);
      
   }
}
