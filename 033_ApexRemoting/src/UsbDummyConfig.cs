/*
 * Builds a fixed configuration reply for ports whose description contains one of three known
 * device names, matched case-insensitively, and an empty string for every other port.
 */
using System;
using System.Linq;

namespace Apex.Remoting
{
    public class UsbDummyConfig
    {
        private static readonly string[] DevicesForDummySupport = {"paradigm", "spectramax ix", "spectramax i3"};
        public static string CreateDummyConfig(IUSBPort usbPort)
        {
            return ShouldWeCreateDummy(usbPort)
                ? CreateDummyConfig(usbPort.SerialNumber)
                : string.Empty;
        }

        /// <summary>
        /// The first four serial characters are read as hex into the device number and the next
        /// four into the serial number, each 0 when not hex; "00A1002F" gives 161 and 47. A serial
        /// shorter than eight characters throws from Substring.
        /// </summary>
        public static string CreateDummyConfig(string usbSerialNr)
        {
            int dev;
            if(!Int32.TryParse(usbSerialNr.Substring(0, 4), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out dev))
                dev = 0;

            int ser;
            if (!Int32.TryParse(usbSerialNr.Substring(4, 4), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out ser))
                ser = 0;
            return string.Format(GetDummyStringFormat(dev), dev, ser);
        }

        public static string GetDummyStringFormat(int deviceTypeNr)
        {
            // The same template is returned for any device number; {0} and {1} take the two parsed
            // values.
            const string dummyStr = "+\rContoso Instruments SpectraMax Paradigm USBDUMMY\rV1.2 b39 11.06.2010\r{0}\r{1}" +
                "\rDevice Code: 25087\rPlate Control: TRUE\rPIC Firmware: + V1.0 b1 24.04.2007\rCartridge: " +
                "Pos Type Version SerienNr\r1 0 0 0\r2 0 0 0\r3 0 0 0\r4 0 0 0\r5 0 0 0\r6 0 0 0\r7 0 0 0\r8 " +
                "0 0 0\r9 0 0 0\r10 0 0 0\r11 0 0 0\r12 0 0 0";
            return dummyStr;
        }

        private static bool ShouldWeCreateDummy(IUSBPort usbPort)
        {
            if (usbPort == null) return false;
            if (string.IsNullOrEmpty(usbPort.Description)) return false;

            foreach (var s in DevicesForDummySupport)
            {
                // Lower-casing the description makes the match against the lower-case list
                // case-insensitive.
                if (usbPort.Description.ToLower().Contains(s))
                    return true;
            }

            return false;
        }
    }
}
