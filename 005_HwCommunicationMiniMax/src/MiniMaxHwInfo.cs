/*
 * Holds the hardware identity read from an INFO reply and parses that reply into it. Setters are
 * private, so only ResponseParser fills an instance, and fields it does not find keep the
 * constructor defaults of 0, empty text and an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hw.Communication.MiniMax
{
    public sealed class MiniMaxHwInfo
    {
        public MiniMaxHwInfo()
        {
            SerialNumber = 0;
            FirmwareVersion = "";
            Product = "";
            NvramVersion = "";
            Wavelengths = new List<string>();
        }

        public int SerialNumber { get; private set; }
        public string FirmwareVersion { get; private set; }
        public string Product { get; private set; }
        public string NvramVersion { get; private set; }
        public IEnumerable<string> Wavelengths { get; private set; }

        internal static MiniMaxHwInfo ResponseParser(string response)
        {
            var result = new MiniMaxHwInfo();
            // Each line is split at every ':', and only the text between the first and second
            // colon is used, so "firmware: 1:2" gives "1". Unknown keys are ignored, and a
            // repeated key overwrites the earlier value.
            var resultLines = response.Split('\r');
            foreach (var resultLine in resultLines)
            {
                var resultParts = resultLine.Split(':');
                if (resultParts.Length >= 2)
                {
                    var key = resultParts[0].Trim();
                    if (key.Equals("firmware", StringComparison.OrdinalIgnoreCase))
                    {
                        result.FirmwareVersion = resultParts[1].Trim();
                    }
                    else if (key.Equals("sn", StringComparison.OrdinalIgnoreCase))
                    {
                        int sn;
                        // The part is parsed without Trim, and int.TryParse's default style
                        // accepts surrounding spaces; a failed parse leaves the serial number at
                        // 0.
                        if (int.TryParse(resultParts[1], out sn))
                        {
                            result.SerialNumber = sn;
                        }
                    }
                    else if (key.Equals("product", StringComparison.OrdinalIgnoreCase))
                    {
                        result.Product = resultParts[1].Trim();
                    }
                    else if (key.Equals("nvram", StringComparison.OrdinalIgnoreCase))
                    {
                        result.NvramVersion = resultParts[1].Trim();
                    }
                    else if (key.Equals("wavelengths", StringComparison.OrdinalIgnoreCase))
                    {
                        // Splits on single spaces and drops any "null" token in any case, so "470
                        // null 555" becomes 470 and 555.
                        var excitationChannels = resultParts[1].Trim().Split(' ');
                        if (excitationChannels.Length > 0)
                        {
                            var modifiedChannels =
                                excitationChannels.Where(s => !s.Equals("null", StringComparison.OrdinalIgnoreCase))
                                                  .ToList();
                            result.Wavelengths = modifiedChannels;
                        }
                    }
                }
            }
            return result;
        }
    }
}
