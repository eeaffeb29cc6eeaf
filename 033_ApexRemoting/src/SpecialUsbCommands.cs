/*
 * Intercepts special USB text commands: the message prefix selects an EEPROM write or one of two
 * reads on the given port. The return value says whether the message was handled, and any read
 * result goes to the out parameter.
 */
using System;
using Nordanix;
using Apex.Remoting;


namespace Apex.Remoting
{
    internal class SpecialUsbCommands
    {
        internal static bool HandleSpecialMsg(string msg, IUSBPort port, out string result)
        {
            result = string.Empty;
            // Prefix order matters, because USBREADEE also starts with USBREAD and must be tested
            // before it.
            if (msg.StartsWith("USBPROG"))
            {
                WriteUsbEeprom(msg, port);
            }
            else if (msg.StartsWith("USBREADEE"))
            {
                result = ReadUsbEepromByAddress(port);
            }
            else if (msg.StartsWith("USBREAD"))
            {
                result = ReadUsbEeprom(port);
            }
            else
            {
                return false;
            }
            return true;
        }

        private static void WriteUsbEeprom(string msg, IUSBPort port)
        {
            try
            {
                // Fields are separated by pipes. Fields 1 and 2 must parse as ushort, and fields 3
                // to 6 pass through as strings. A missing or non-numeric field, like any port
                // error, becomes an ApplicationException.
                string[] values = msg.Split(new char[] { '|' });
                port.WriteUSBEEPROM(
                                    ushort.Parse(values[1]), ushort.Parse(values[2]), values[3], values[4],
                                    values[5]
                                    , values[6]
                    );
            }
            catch (Exception e)
            {
                throw new ApplicationException("Program EEPROM failed: " + e.Message);
            }
        }
        
        private static string ReadUsbEepromByAddress(IUSBPort port)
        {
            try
            {
                return port.ReadUSBEE();
            }
            catch (Exception e)
            {
                // Read failures are returned as text starting with a dash instead of being thrown,
                // while a failed write throws.
                return "- Read EE failed: " + e.Message;
            }
        }

        private static string ReadUsbEeprom(IUSBPort port)
        {
            try
            {
                return port.ReadUSBEEPROM();
            }
            catch (Exception e)
            {
                return "- Read EEPROM failed: " + e.Message;
            }
        }
    }
}
