/*
 * Turns EEPROM page reads and writes into text commands sent over a direct communication channel,
 * choosing the command form by EEPROM type: device commands carry a page, cartridge commands a
 * unit and a page, and the PIC EEPROM has only page 0. Writing formats the values with
 * EepromUtils.GetStringFromArray, and reading parses the reply with
 * EepromUtils.GetArrayFromResponse, which also reports whether every entry is 0xff.
 */
using System.Diagnostics;
using System.Globalization;

namespace Apex.Device
{
    internal class ParadigmEepromReaderWriter : IEepromReaderWriter
    {
        private readonly Extensibility.Interfaces.IDirectCommunication mDirectCommunication;

        internal ParadigmEepromReaderWriter(Extensibility.Interfaces.IDirectCommunication communication)
        {
            mDirectCommunication = communication;
        }

        public void WriteEepromPage(EEPROMTypes eeprom, int unit, int[] values, int page)
        {
            string command;
            switch (eeprom)
            {
                case EEPROMTypes.Device:
                    // Numbers are formatted with the current culture; page 3 with values {1, 2}
                    // yields "EEWRA 3 1 2 ".
                    command = $"EEWRA {page.ToString(CultureInfo.CurrentCulture)} {EepromUtils.GetStringFromArray(values)}";
                    break;
                case EEPROMTypes.Pic:
                    // The PIC EEPROM has a single page, so writing any page above 0 throws.
                    if (page > 0)
                    {
                        throw new System.InvalidOperationException();
                    }
                    command = $"PEEWRA {EepromUtils.GetStringFromArray(values)}";
                    break;
                case EEPROMTypes.Cartridge:
                    command = $"EEWRA C {unit.ToString(CultureInfo.CurrentCulture)} {page.ToString(CultureInfo.CurrentCulture)} {EepromUtils.GetStringFromArray(values)}";
                    break;
                default:
                    throw new System.InvalidOperationException();
            }
            Trace.WriteLine(command);
            // The reply string is not used when writing.
            mDirectCommunication.SendSimpleCmd(command, 10, 20);
        }

        public int[] ReadEepromPage(EEPROMTypes eeprom, int unit, int page, out bool virgin)
        {
            string command;
            switch (eeprom)
            {
                case EEPROMTypes.Device:
                    command = $"EEREA {page.ToString(CultureInfo.CurrentCulture)}";
                    break;
                case EEPROMTypes.Pic:
                    if (page > 0)
                    {
                        // Reading a PIC page above 0 returns no data and reports it as virgin
                        // instead of throwing, unlike the write path.
                        virgin = true;
                        return new int[0];
                    }
                    command = "PEEREA";
                    break;
                case EEPROMTypes.Cartridge:
                    command = $"EEREA C {unit.ToString(CultureInfo.CurrentCulture)} {page.ToString(CultureInfo.CurrentCulture)}";
                    break;
                default:
                    throw new System.InvalidOperationException();
            }

            return EepromUtils.GetArrayFromResponse(mDirectCommunication.SendSimpleCmd(command, 10, 20), out virgin);
        }
    }
}
