/*
 * Static parsers that turn Maxline reader replies into strings, numbers and status enums. Most of
 * them trim the reply, split it on '\n' and read a fixed line, usually index 2, which is the value
 * line after "OK" and a blank line. Reader status runs through
 * ConvertStatusStringToMaxlineReaderStatus, which calls ParseStatusStringToMaxlineReaderStatus
 * and, only for air calibration, ParseCalibratingWavelength. Flex3ModelParsers reuses the drawer
 * and reader converters. No state is shared, so the methods can be called in any order.
 */
using System;
using System.Globalization;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Logger;

namespace SoftMaxPro.ReadersFlex3
{
    public class MaxlineModelParsers
    {
        public static string ParseFirmwareVersion(string optionsCommandResponse)
        {
            // Lines can keep a trailing '\r' from the '\n'-only split, which is why the chosen
            // line is trimmed; a reply with fewer than six lines returns its last line.
            var lines = optionsCommandResponse.Trim().Split('\n');

            // Fw is the sixth row returned by Options command
            if (lines.Length >= 6)
            {
                string fwVersion = lines[5].Trim();
                return fwVersion;
            }

            // otherwise Fw is taken from the last row
            return lines[lines.Length - 1].Trim();
        }

        /// <summary>
        /// Needs at least three lines after trimming; a shorter reply throws
        /// IndexOutOfRangeException from the index.
        /// </summary>
        public static string ParseReaderModelName(string response)
        {
            //OK[cr]
            //[cr]
            //model name[cr]
            //>

            return response.Trim().Split('\n')[2].Trim();
        }

        /// <summary>
        /// Returns true for any non-empty reply even when the status lines are missing, so callers
        /// must check readerStatus for InvalidResponse.
        /// </summary>
        public static bool ParseMaxlineStatusResponse(string statusResponse, out DrawerStatus drawerStatus, out MaxlineReaderStatus readerStatus, ref int calibratingWavelength)
        {
            drawerStatus = DrawerStatus.Closed;
            readerStatus = MaxlineReaderStatus.InvalidResponse;

            if (string.IsNullOrEmpty(statusResponse))
                return false;

            var tokens = statusResponse.Trim().Split('\n');

            if (tokens.Length > 2)
                drawerStatus = ConvertStatusStringToDrawerStatusEnum(tokens[2].Trim());

            if (tokens.Length > 3)
                readerStatus =
                    ConvertStatusStringToMaxlineReaderStatus(tokens[3].Trim(), ref calibratingWavelength);

            return true;
        }


        /// <param name="response">A string usually of the form OK[CR][LF][CR][LF]1[CR][LF]>.</param>
        /// <returns>The queue value as an integer, represented by the 3rd line after OK.</returns>
        public static int ParseQueueResponse(string response)
        {
            // NumberStyles.Integer allows trailing whitespace, so a token such as "1\r" still
            // parses to 1.
            string[] tokens = response.Trim().Split('\n');	// line having value for queue

            const int kLineIndexForQueue = 2;
            if (tokens.Length > kLineIndexForQueue)
            {
                int result;
                if (Int32.TryParse(tokens[kLineIndexForQueue], NumberStyles.Integer, CultureInfo.InvariantCulture,
                        out result))
                    return result;

                // A failed parse is only logged and then falls through to 0, so a result of 0 can
                // mean either an empty queue or a bad reply.
                SmpLogger.Trace(TraceEventId.Readers, "[MaxlineModel.ParseQueue] Invalid Queue Response.", "Response: " + tokens[kLineIndexForQueue]);
            }

            return 0;
        }

        public static bool ParseWaterConstantResponse(string pathCheckResponseString, out double pCal1, out double pCal2)
        {
            var returnVal = false;
            pCal1 = 0;
            pCal2 = 0;

            if (string.IsNullOrEmpty(pathCheckResponseString))
                return returnVal;

            var resultLines = StringFormatter.RemoveFormattingCharactersFromResponseString(pathCheckResponseString);

            double tmpP1;
            double tmpP2;
            if (resultLines.Length > 2 && double.TryParse(resultLines[1], NumberStyles.Float, CultureInfo.InvariantCulture, out tmpP1)
                && double.TryParse(resultLines[2], NumberStyles.Float, CultureInfo.InvariantCulture, out tmpP2))
            {
                pCal1 = tmpP1;
                pCal2 = tmpP2;
                returnVal = true;
            }

            return returnVal;
        }

        public static int ParseErrorCountResponse(string statusResponse)
        {
            var tokens = statusResponse.Trim().Split('\n');

            // At least four lines are required even though only index 2 is read; a non-numeric
            // value throws FormatException.
            if (tokens.Length > 3)
                return int.Parse(tokens[2].Trim(), CultureInfo.InvariantCulture);

            return 0;
        }

        public static string ParseErrorDetailResponse(string statusResponse)
        {
            var tokens = statusResponse.Trim().Split('\n');

            if (tokens.Length > 3)
            {
                string retVal = tokens[2].Trim();

                // remove error code if any attached at the end of the string
                var pos = retVal.IndexOf("(", StringComparison.Ordinal);
                // Keeps the text before the first '(' without trimming it, e.g. "Motor stall (42)"
                // gives "Motor stall ".
                if (pos > -1)
                    return retVal.Substring(0, pos);
                else
                    return retVal;
            }

            return string.Empty;
        }

        public static string ParseFailResponseForErrorId(string response)
        {
            // The trimmed reply is split on tabs and the second field is returned, e.g. "FAIL\t17"
            // gives "17".
            var tokens = response.Trim().Split('\t');
            if (tokens.Length > 1)
            {
                return tokens[1];
            }
            return string.Empty;
        }

        public static string ParseErrorLogResponse(string responseString)
        {
            if (responseString.StartsWith("OK\t\r\n>", StringComparison.OrdinalIgnoreCase))
            {
                // The prefix is six characters, so the text starts at index 6; cutting 7 drops one
                // trailing '>'. E.g. "OK\t\r\n>ABC\r\n>" has length 12, so length is 5 and the
                // result is "ABC\r\n".
                var endTrimCount = responseString.EndsWith(">", StringComparison.OrdinalIgnoreCase) == true ? 7 : 6;
                var length = responseString.Length - endTrimCount;
                // A reply that is only the prefix gives a length of -1 and returns empty.
                if (length > 0)
                {
                    return responseString.Substring(6, length);
                }
            }
            return string.Empty;
        }

        private static MaxlineReaderStatus ParseStatusStringToMaxlineReaderStatus(string statusString)
        {
            var status = MaxlineReaderStatus.InvalidResponse;

            if (string.IsNullOrEmpty(statusString) || statusString.Length < 3)
                return status;

            // Only the first three letters decide the status; unmatched text stays
            // InvalidResponse.
            switch (statusString.Substring(0, 3).ToUpper())
            {
                case "MEA":
                    status = MaxlineReaderStatus.Measuring;
                    break;
                case "IDL":
                    status = MaxlineReaderStatus.Idle;
                    break;
                case "FAT":
                    // E.g. "FATAL DOOR OPEN" maps to FatalDoorOpen; any other fatal text maps to
                    // Fatal.
                    status = statusString.ToUpper(CultureInfo.InvariantCulture).EndsWith("DOOR OPEN", StringComparison.Ordinal) ?
                        MaxlineReaderStatus.FatalDoorOpen : MaxlineReaderStatus.Fatal;
                    break;
                case "AIR":
                    status = MaxlineReaderStatus.AirCalibration;
                    break;
            }
            return status;
        }

        public static MaxlineReaderStatus ConvertStatusStringToMaxlineReaderStatus(string statusString, ref int calibratingWavelength)
        {
            MaxlineReaderStatus eReturn = ParseStatusStringToMaxlineReaderStatus(statusString);
            // Only air calibration touches calibratingWavelength; for every other status the
            // caller's value is left as it was.
            if (eReturn == MaxlineReaderStatus.AirCalibration)
            {
                ParseCalibratingWavelength(statusString, ref calibratingWavelength);
            }
            return eReturn;
        }

        private static void ParseCalibratingWavelength(string statusString, ref int calibratingWavelength)
        {
            var tokens = statusString.Split('\t');

            // The wavelength is the second tab-separated field, e.g. "AIR\t405" gives 405; an
            // unparseable field leaves the ref value unchanged.
            if (tokens.Length > 1 && int.TryParse(tokens[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var wavelength))
                calibratingWavelength = wavelength;
        }

        public static DrawerStatus ConvertStatusStringToDrawerStatusEnum(string statusString)
        {
            var drawerStatus = DrawerStatus.Closed;

            // Short or unknown drawer text yields Closed, so an unreadable drawer line reads as
            // closed.
            if (string.IsNullOrEmpty(statusString) || statusString.Length < 3)
                return drawerStatus;

            switch (statusString.Substring(0, 3).ToUpper(CultureInfo.InvariantCulture))
            {
                case "OPE":
                    drawerStatus = DrawerStatus.Open;
                    break;
                case "CLO":
                    drawerStatus = DrawerStatus.Closed;
                    break;
            }

            return drawerStatus;
        }

        public static int ParseBaudRateResponse(string response, string comPortString)
        {
            foreach (var line in response.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The first line starting with comPortString, compared case-insensitively,
                // supplies the number after it, e.g. "COM1 9600" with "COM1" gives 9600; only
                // leading white is allowed, so trailing text throws FormatException.
                if (line.StartsWith(comPortString, StringComparison.CurrentCultureIgnoreCase))
                    return int.Parse(line.Substring(comPortString.Length), NumberStyles.AllowLeadingWhite);
            }

            return 0;
        }

        public static double ParseTickTimeResponse(string response)
        {
            return ParseCommonResponseForDouble(response);
        }

        /// <summary>
        /// Fewer than three lines returns 0; otherwise a non-numeric third line throws
        /// FormatException, while the Float style accepts surrounding whitespace such as a trailing
        /// '\r'.
        /// </summary>
        public static double ParseCommonResponseForDouble(string response)
        {
            // Response is this
            //   OK
            //   <CR>
            //   29
            //   >

            var lines = response.Trim().Split('\n');

            // The value sits on the third line and is read with the invariant decimal
            // separator.
            return lines.Length > 2
                ? double.Parse(lines[2], NumberStyles.Float, CultureInfo.InvariantCulture)
                : 0;
        }

        public static long ParseCommonResponseForLong(string response)
        {
            var lines = response.Trim().Split('\n');
            const int lineIndexForValue = 2;

            // The whitespace styles let "29\r" parse to 29; as with the double version, a short
            // reply yields 0.
            return lines.Length > lineIndexForValue
                ? long.Parse(lines[lineIndexForValue], NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite)
                : 0;
        }
    }
}
