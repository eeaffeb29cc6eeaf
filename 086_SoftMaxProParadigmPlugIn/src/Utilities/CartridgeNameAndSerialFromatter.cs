/*
 * Adds and strips a " (s/n…)" serial-number suffix on cartridge names used as read mode titles.
 * The marker "(s/n" is used both to detect the suffix and to split it off.
 */
using System;

namespace SoftMaxPro.ParadigmPlugIn.Utilities
{
    class CartridgeNameAndSerialFromatter
    {
        internal static String FormatCartridgeNameForReadModeSummaryTitle(string cartridgeName, string serialNumber)
        {
            // A name that already has the marker is returned as it is, so formatting twice does
            // not add two suffixes.
            if (String.IsNullOrEmpty(cartridgeName) || cartridgeName.Contains("(s/n"))
                return cartridgeName;
            bool isSerialNumberValid = !String.IsNullOrEmpty(serialNumber);
            // With "Cart" and "123" this gives "Cart (s/n123)". With an empty serial it gives
            // "Cart " with a trailing space.
            return String.Format("{0} {1}{2}{3}",
                                 cartridgeName,
                                 isSerialNumberValid ? "(s/n" : "",
                                 isSerialNumberValid ? serialNumber : "",
                                 isSerialNumberValid ? ")" : "");
        }

        internal static String RemoveSerialNumber(String readModeTitle)
        {
            return String.IsNullOrEmpty(readModeTitle)
                       ? String.Empty
                       : readModeTitle.Split(new[] {" (s/n"}, StringSplitOptions.RemoveEmptyEntries)[0];
        }

        internal static String GetCartridgeName(String readModeTitle, Boolean removeSerialNumber)
        {
            return !removeSerialNumber
                       ? readModeTitle
                       : RemoveSerialNumber(readModeTitle);
        }
    }
}
