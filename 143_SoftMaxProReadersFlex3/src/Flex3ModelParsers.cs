/*
 * Turns the text replies of a Flex3 reader into drawer, reader, plate, fluidic, door and
 * head-count values. Each reply is split into lines, and fixed line indices carry fields: index 2
 * is the drawer, 3 the reader state, 4 the plate and 5 the fluidics. ParseFlex3StatusResponse
 * passes the drawer and reader lines to MaxlineModelParsers and the plate and fluidic lines to the
 * converters here. All methods are static and stateless, so no call order is needed.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;

namespace SoftMaxPro.ReadersFlex3
{
    public class Flex3ModelParsers
    {
        public static bool ParseFlex3StatusResponse(string statusResponse, out DrawerStatus drawerStatus, out MaxlineReaderStatus readerStatus, ref int calibratingWavelength, out PlateStatus plateStatus, out FluidicStatus fluidStatus)
        {
            // The outs get defaults before any check, so a false return or a short reply still
            // leaves defined values.
            plateStatus = PlateStatus.Unknown;
            fluidStatus = FluidicStatus.Idle;
            drawerStatus = DrawerStatus.Closed;
            readerStatus = MaxlineReaderStatus.InvalidResponse;

            if (string.IsNullOrEmpty(statusResponse))
                return false;

            // The split is on '\n' only, so tokens can keep a trailing '\r' and blank lines still
            // count toward the indices; the Trim calls below remove the '\r'.
            var tokens = statusResponse.Trim().Split('\n');

            if (tokens.Length > 2)
                drawerStatus = MaxlineModelParsers.ConvertStatusStringToDrawerStatusEnum(tokens[2].Trim());

            if (tokens.Length > 3)
            {
                readerStatus = MaxlineModelParsers.ConvertStatusStringToMaxlineReaderStatus(tokens[3].Trim(), ref calibratingWavelength);

				// A paused status reported by the reader is treated as measuring.
                if (readerStatus == MaxlineReaderStatus.InvalidResponse)
                {
                    // A reply the Maxline parser rejects gets a second look here, e.g. "PAUSED"
                    // gives "PAU" and is reported as Measuring.
                    var txt = tokens[3];
                    if (!string.IsNullOrEmpty(txt) && txt.Length >= 3)
                    {
                        var status = txt.Substring(0, 3).ToUpper();
                        if (status == "PAU")
                            readerStatus = MaxlineReaderStatus.Measuring;
                    }
                }
            }

            // A plate line that is present but unreadable fails the whole parse, and fluidStatus
            // then keeps its Idle default.
            if (tokens.Length > 4 && !ConvertStatusStringToPlateFoundStatus(tokens[4].Trim(), out plateStatus))
                return false;

            if (tokens.Length > 5 && !ConvertStatusStringToFluidicStatus(tokens[5].Trim(), out fluidStatus))
                return false;

            return true;
        }

        public static bool ParseFlex3FStatusResponse(string statusResponse, out bool isTipsOpen, out bool isReagentOpen)
        {
            isTipsOpen = false;
            isReagentOpen = false;

            // Here empty entries are dropped after splitting on both CR and LF, so index 2 means
            // the third non-blank line, unlike ParseFlex3StatusResponse.
            string[] tokens = statusResponse.Trim().Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

            // Because the token must start with TIPS, any OPEN found lies past index 0, so "TIPS
            // OPEN" sets the flag.
            if (tokens.Length > 2 &&
                tokens[2].StartsWith("TIPS", StringComparison.CurrentCultureIgnoreCase) &&
                (tokens[2].IndexOf("OPEN", 0, StringComparison.CurrentCultureIgnoreCase) > 0)) 
            {
                isTipsOpen = true;
            }

            if (tokens.Length > 3 &&
                tokens[3].StartsWith("REAGENT", StringComparison.CurrentCultureIgnoreCase) &&
                (tokens[3].IndexOf("OPEN", 0, StringComparison.CurrentCultureIgnoreCase) > 0))
            {
                isReagentOpen = true;
            }

            // Success only means both lines exist; both flags can still be false.
            return (tokens.Length > 3);
        }

        public static bool ConvertStatusStringToPlateFoundStatus(string statusString, out PlateStatus plateStatus)
        {
            plateStatus = PlateStatus.Unknown;

            if (string.IsNullOrEmpty(statusString))
                return false;

            // Substring(6, 3) below needs at least nine characters, i.e. three letters after the
            // six-character "PLATE " prefix.
            if (!statusString.StartsWith("PLATE ", StringComparison.CurrentCultureIgnoreCase))
                return false;

            // An unmatched word keeps Unknown but still returns true.
            switch (statusString.Substring(6, 3).ToUpper(CultureInfo.InvariantCulture))
            {
                case "PRE":
                    plateStatus = PlateStatus.Present;
                    break;
                case "ABS":
                    plateStatus = PlateStatus.Absent;
                    break;
            }

            return true;
        }

        public static bool ConvertStatusStringToFluidicStatus(string statusString, out FluidicStatus fluidStatus)
        {
            fluidStatus = FluidicStatus.Idle;

            if (string.IsNullOrEmpty(statusString))
                return false;

            if (!statusString.StartsWith("FLUID ", StringComparison.CurrentCultureIgnoreCase))
                return false;

            // E.g. "FLUID PIPETTING" gives "PIPE" and maps to Busy; any unrecognised word falls
            // back to Idle.
            switch (statusString.Substring(6, 4).ToUpper(CultureInfo.InvariantCulture))
            {
                case "IDLE":
                    fluidStatus = FluidicStatus.Idle;
                    break;
                case "PIPE":
                    fluidStatus = FluidicStatus.Busy;
                    break;
                case "FATA":
                    // "FLUID FATAL UNDISPENSED" gives FatalUndispensed, and a fatal line without
                    // that word gives Fatal.
                    fluidStatus = statusString.IndexOf("UNDISPENSED", StringComparison.CurrentCultureIgnoreCase) <= -1 ? FluidicStatus.Fatal : FluidicStatus.FatalUndispensed;
                    break;
                default:
                    fluidStatus = FluidicStatus.Idle;
                    break;
            }

            return true;
        }

        public static int ParseHeadCountResponse(string response)
        {
            // Takes the first run of digits on the third non-blank line, e.g. "4 HEADS" gives 4;
            // with no digits, int.Parse of the empty match throws FormatException, and fewer than
            // three lines gives 0.
            var tokens = response.Trim().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length > 2)
            {
                var headValue = Regex.Match(tokens[2], "\\d+").Value;
                return int.Parse(headValue, NumberFormatInfo.CurrentInfo);
            }
            return 0;
        }
    }
}
