using SoftMaxPro.Logger;
using System;
using System.Globalization;

namespace SoftMaxPro.ReadersSpecL.Parsers
{
    /// <summary>
    /// This class provides methods to parse
    /// SPECL-specific response strings.
    /// </summary>
    public class SpecLModelParser
    {
        /// <summary>
        /// Parses the status response string
        /// to extract instrument's hardware status information.
        /// </summary>
        /// <param name="statusResponse">string containing the response.</param>
        /// <param name="status">Parsed result.</param>
        /// <returns>Returns true if the string is parsed successfully.</returns>
        public static bool ParseSpecLStatusResponse(
            string statusResponse,
            out SpecLStatusItems status)
        {
            // Splitting on both CR and LF with empty entries removed lets CRLF, LF-only and blank
            // lines all produce the same row indexes.
            char[] seperator = { '\n', '\r' };
            string[] statusRows = statusResponse.Split(
                seperator,
                StringSplitOptions.RemoveEmptyEntries);

            // Each response should have following lines:
            //   Original response = followed by
            //   Drawer status: Landscape
            //   Temperature: Temp 0.0    0.0
            //                or Temp Off
            //   Status:     Idle Ok
            //   PS1800A
            if (statusRows.Length < 5)
            {
                // The out value is null whenever false is returned, so callers must check the
                // result before using status.
                status = null;
                return false;
            }
            status = new SpecLStatusItems();

            // Rows are read by fixed position: row 0 is skipped, row 1 is the drawer, row 2 the
            // temperature and row 3 the state. Row 4 is counted by the length check but never
            // read.
            status.DrawerStatus = GetDrawerStatus(statusRows[1]);

            // A row that does not start with TEMP leaves IsTempStatusFound false and the
            // temperature fields at their defaults.
            if (statusRows[2].StartsWith(
                "TEMP",
                StringComparison.InvariantCultureIgnoreCase))
            {
                status.IsTempStatusFound = true;
                // The fields are passed by ref so one call can fill both the set point and the
                // current reading.
                status.TemperatureOn = GetTemperature(
                                    statusRows[2],
                                    ref status.TemperatureSetPoint,
                                    ref status.Temperature);
            }

            status.Status = GetSpecLReaderStatus(statusRows[3]);

            return true;
        }

        /// <summary>
        /// Parse the drawer status string to status enum.
        /// </summary>
        /// <param name="drawerRow">string representing drawer status.</param>
        /// <returns>DrawerOrientation enum.</returns>
        private static DrawerOrientation GetDrawerStatus(string drawerRow)
        {
            // Any text other than the three recognised words maps to Open, so Open is also the
            // result for unexpected text.
            DrawerOrientation drawerStatus = DrawerOrientation.Open;
            // Trim and upper-casing make the match ignore surrounding spaces and letter case.
            switch (drawerRow.Trim().ToUpper())
            {
                case "LANDSCAPE":
                    drawerStatus = DrawerOrientation.Landscape;
                    break;
                case "PORTRAIT":
                    drawerStatus = DrawerOrientation.Portrait;
                    break;
                case "EMPTY":
                    drawerStatus = DrawerOrientation.Empty;
                    break;
            }
            return drawerStatus;
        }

        /// <summary>
        /// Parse Temperature set point and the current temperature.
        /// </summary>
        /// <param name="tempString">Temperature response string</param>
        /// <param name="setTemp">set point temp in string</param>
        /// <param name="currentTemp">current temp in string</param>
        private static bool GetTemperature(string tempString, ref double setTemp, ref double currentTemp)
        {
            if (!IsTemperatureSetOn(tempString))
            {
                return false;
            }

            // Splitting on spaces with empty entries removed means runs of spaces, as in "Temp
            // 37.0    36.8", still give "Temp", "37.0" and "36.8" at indexes 0, 1 and 2.
            string[] temparature = tempString.Split(
                new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            // A token that is not a number becomes NaN here rather than throwing.
            setTemp = StringToDouble(temparature[1]);
            currentTemp = StringToDouble(temparature[2]);
            return true;
        }

        private static bool IsTemperatureSetOn(string tempRow)
        {
            return (!string.IsNullOrEmpty(tempRow) &&
                    (tempRow.IndexOf("off", StringComparison.OrdinalIgnoreCase) <= 0));
        }

        /// <summary>
        /// Gets the spec l reader status based on status string.
        /// </summary>
        /// <param name="statusRow">The status row.</param>
        private static SpecLReaderStatus GetSpecLReaderStatus(string statusRow)
        {
            // The checks are prefix matches tried in order, so the first prefix that matches wins.
            if (statusRow.StartsWith("IDLE", StringComparison.OrdinalIgnoreCase))
            {
                return SpecLReaderStatus.Idle;
            }

            if (statusRow.StartsWith("BUSY", StringComparison.OrdinalIgnoreCase))
            {
                // A BUSY row that mentions MOVI or MEAS anywhere is reported as Moving, not Busy.
                // For example, "Busy Measuring" gives Moving.
                if ((statusRow.IndexOf("MOVI", StringComparison.OrdinalIgnoreCase) > -1) ||
                    (statusRow.IndexOf("MEAS", StringComparison.OrdinalIgnoreCase) > -1))
                {
                    return SpecLReaderStatus.Moving;
                }
                return SpecLReaderStatus.Busy;
            }

            // A row that starts with MEASURING is only reached here because it does not start with
            // BUSY.
            if (statusRow.StartsWith("INJECTING", StringComparison.OrdinalIgnoreCase))
            {
                return SpecLReaderStatus.Injecting;
            }
            if (statusRow.StartsWith("MEASURING", StringComparison.OrdinalIgnoreCase))
            {
                return SpecLReaderStatus.Measuring;
            }

            // On warning, even though the warning flag is raised, the operation can
            // continue.
            if (statusRow.StartsWith("WARNING", StringComparison.OrdinalIgnoreCase))
            {
                return SpecLReaderStatus.Warning;
            }

            if (statusRow.StartsWith("FATAL", StringComparison.OrdinalIgnoreCase))
            {
                return SpecLReaderStatus.Fatal;
            }

            // Rows that match none of the prefixes, including empty ones, give Unknown.
            return SpecLReaderStatus.Unknown;
        }

        /// <summary>
        /// Parse hardware response.
        /// </summary>
        /// <param name="hardwareCommandResponse">hardware string.</param>
        /// <param name="hardwareInfo">Parse output.</param>
        /// <returns>True if the string passed was successfully parsed,
        /// false otherwise.!
        /// </returns>
        public static bool ParseHardwareResponse(
            string hardwareCommandResponse,
            out SpecLHardwareInfo hardwareInfo)
        {
            char[] seperator = { '\n', '\r' };
            // The whole reply is trimmed before it is split, so leading blank text does not shift
            // the row indexes.
            string[] responseArray = hardwareCommandResponse.Trim().Split(
                seperator, StringSplitOptions.RemoveEmptyEntries);

            // Has barcode reader and Temperature IR sensor are the last
            // few lines in the response. So the last line should at least
            // have 10 lines:
            //   ???                   = Unknown
            //   Instrument Version: 2.0 = Follow with new line
            //   INSTRUMENTID: SPEC (96/384 Luminometer)
            //   LUMI 96 PORTRAIT
            //   LUMIINJ -injectors+top
            //   LUMIAperture 96
            //   LUMIFilter OPEN 0.0
            //   BARCODEREADER YES
            //   TEMPIRSENSOR YES
            if (responseArray.Length < 10)
            {
                hardwareInfo = null;
                return false;
            }
            hardwareInfo = new SpecLHardwareInfo();

            // Remove the "INSTRUMENTID: " initial header if exist
            hardwareInfo.InstrumentIdString = GetParameter(responseArray, "INSTRUMENTID", 2).Substring(12).TrimStart(':').Trim();
            // Each search starts at a minimum row index. The line is found on that row or any
            // later one, so extra rows inserted before it are tolerated.
            hardwareInfo.HasBarcodeReader = GetBoolParameter(responseArray, "BARCODEREADER", 7);
            hardwareInfo.HasTempIrSensor = GetBoolParameter(responseArray, "TEMPIRSENSOR", 8);

            // Parse the instrument version
            hardwareInfo.FirmwareVersionString = ParseInstrumentVersion(responseArray);

            // The start index in GetParamter() is 0-based, the hardware info
            // is at least 3rd line of the resonse array
            hardwareInfo.SetLumiString(GetParameter(responseArray, "LUMI ", 3));
            // The injector search starts at row 4, after the LUMI row. This works together with
            // the trailing space in "LUMI " to keep the LUMI search from matching LUMIINJ,
            // LUMIAperture or LUMIFilter rows.
            hardwareInfo.SetInjectorsString(GetParameter(responseArray, "LUMIINJ", 4));
            hardwareInfo.SetApertureString(GetParameter(responseArray, "LUMIAperture", 5));
            hardwareInfo.SetFilterString(GetParameter(responseArray, "LUMIFilter", 6));

            // Missing optional lines yield empty strings or false rather than a failure; only a
            // reply shorter than 10 rows fails.
            return true;
        }

        /// <summary>
        /// Parse the firmware version string from list of response strings.
        /// </summary>
        /// <param name="responseArray">response string array.</param>
        /// <returns>instrument version</returns>
        private static string ParseInstrumentVersion(string[] responseArray)
        {
            // The version is the second line in the response, and has the 
            // format of "Instrument Version: 2.0"
            return responseArray[1].Trim();
        }

        /// <summary>
        /// Gets the corresponding parameter from the response.
        /// </summary>
        /// <param name="responseArray">The response array.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="startIndex">The start index.</param>
        /// <returns>Parameter string</returns>
        private static string GetParameter(string[] responseArray,
            string parameterName,
            int startIndex)
        {
            // The first row at or after startIndex that starts with the name wins, and the prefix
            // match ignores case.
            for (int i = startIndex; i < responseArray.Length; i++)
            {
                string parameter = responseArray[i];
                if (parameter.StartsWith(parameterName, StringComparison.OrdinalIgnoreCase))
                {
                    return parameter;
                }
            }

            // An empty string means the name was not found.
            return string.Empty;
        }

        /// <summary>
        /// Gets the corresponding parameter from the response.
        /// </summary>
        /// <param name="responseArray">The response array.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="startIndex">The start index.</param>
        /// <returns>Parameter string</returns>
        private static bool GetBoolParameter(string[] responseArray,
            string parameterName,
            int startIndex)
        {
            bool returnValue = false;
            for (int i = startIndex; i < responseArray.Length; i++)
            {
                string parameter = responseArray[i];
                if (parameter.StartsWith(parameterName, StringComparison.OrdinalIgnoreCase))
                {
                    // The value starts one character after the name, which skips the single
                    // separator. For example, "BARCODEREADER YES" gives "YES", which is true. Any
                    // value other than yes gives false.
                    returnValue = parameter.Substring(parameterName.Length + 1).Trim().Equals(
                        "yes", StringComparison.OrdinalIgnoreCase);
                    break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Parse nvRAM response.
        /// </summary>
        /// <param name="nvramCommandResponse">string</param>
        /// <returns>value in double</returns>
        public static double ParseNvramResponse(string nvramCommandResponse)
        {
            char[] seperator = { '\n', '\r' };
            string[] responseArray = nvramCommandResponse.Split(
                seperator, StringSplitOptions.RemoveEmptyEntries);
            // The value is taken from the second row, so row 0 is treated as a header or echo
            // line. A reply with a single row throws.
            string doubleString = responseArray[1];
            return StringToDouble(doubleString);
        }

        /// <summary>
        /// parse the double formatted string to double.
        /// </summary>
        /// <param name="doubleString">Double string.</param>
        public static double StringToDouble(string doubleString)
        {
            try
            {
                double returnValue;
                // The invariant culture makes '.' the decimal separator whatever the machine's
                // locale. With NumberStyles.Float, "1.5e3" parses as 1500.
                if (double.TryParse(
                                doubleString,
                                NumberStyles.Float,
                                CultureInfo.InvariantCulture,
                                out returnValue))
                {
                    // Unparseable text returns NaN, so callers must test with double.IsNaN,
                    // because NaN compares unequal to everything, itself included.
                    return returnValue;
                }
            }
            catch (FormatException)
            {
                //ignore - catch code and allow function to exit.
            }
            catch (Exception ex)
            {
                SmpLogger.Trace(TraceEventId.SPECL_ERROR,
                    ex.Message,
                    ex.StackTrace);
            }
            // return NaN on failure.
            return double.NaN;
        }

        /// <summary>
        /// Parse int formatted string to int.
        /// </summary>
        /// <param name="intString">string of int values.</param>
        public static int StringToInteger(string intString)
        {
            try
            {
                int returnValue;
                // Unlike StringToDouble, this method signals failure with a FormatException rather
                // than a sentinel value.
                if (int.TryParse(
                                intString,
                                NumberStyles.Integer,
                                CultureInfo.InvariantCulture,
                                out returnValue))
                {
                    return returnValue;
                }
            }
            catch (FormatException)
            {
                //ignore - catch code and exit.
            }
            catch (Exception ex)
            {
                SmpLogger.Trace(TraceEventId.SPECL_ERROR, ex.Message, ex.StackTrace);
            }
            // Every path that does not return a parsed value reaches this throw.
            throw new FormatException("Invalid Integer string: " + intString);
        }

        /// <summary>
        /// Parse fail response.
        /// Expected fail response: Fail: OpenError (first is the failed command).
        /// </summary>
        /// <param name="response">string</param>
        /// <returns>string</returns>
        public static string ParseFailResponseForErrorId(string response)
        {
            // The tab character, the fail and error number string are sepertated
            // with a '\t'
            char[] seperator = {'\t'};

            // Empty entries are kept here, so two adjacent tabs make field 1 an empty string.
            var responseArray = response.Trim().Split(
                seperator);

            // A reply with no tab gives an empty id.
            if (responseArray.Length > 1)
            {
                return responseArray[1].Trim();
            }

            return string.Empty;
        }

        /// <summary>
        /// Parse the queue response into integer.
        /// </summary>
        /// <param name="response">string instance.</param>
        /// <returns>int.</returns>
        public static int ParseQueueResponse(string response)
        {
            // The count is the second token, whether it sits after a line break or a tab. For
            // example, "Queue\t3" gives 3.
            char[] seperator = { '\n', '\r', '\t' };

            var responseArray = response.Trim().Split(
                seperator, StringSplitOptions.RemoveEmptyEntries);

            if (responseArray.Length > 1)
            {
                int result;
                if (int.TryParse(responseArray[1],
                    NumberStyles.Integer,
                    CultureInfo.InvariantCulture,
                    out result))
                {
                    return result;
                }

                SmpLogger.Trace(TraceEventId.SPECL_WARNING,
                    "[SpecLModel.ParseQueue] Invalid Queue Response.",
                    "Response: " + response);
            }

            // A missing or unparseable count gives 0, so 0 is also the result of an unparseable
            // reply. Only an unparseable second token is logged.
            return 0;
        }

        /// <summary>
        /// Parses the double response.
        /// </summary>
        public static double ParseDoubleResponse(string response)
        {
            // The parsing follows the same rules as ParseQueueResponse, but failure returns NaN
            // instead of 0.
            char[] seperator = { '\n', '\r', '\t' };

            var responseArray = response.Trim().Split(
                seperator, StringSplitOptions.RemoveEmptyEntries);

            if (responseArray.Length > 1)
            {
                double result;
                if (double.TryParse(responseArray[1],
                    NumberStyles.Float,
                    CultureInfo.InvariantCulture,
                    out result))
                {
                    return result;
                }

                SmpLogger.Trace(TraceEventId.SPECL_WARNING,
                    "[SpecLModel.ParseDoubleResponse] Invalid Response.",
                    "Response: " + response);
            }

            return double.NaN;
        }

        /// <summary>
        /// Parses the string response.
        /// </summary>
        public static string ParseStringResponse(string response)
        {
            char[] seperator = { '\n', '\r', '\t' };

            var responseArray = response.Trim().Split(
                seperator, StringSplitOptions.RemoveEmptyEntries);

            // Only the second token is returned, and any later tokens are dropped.
            return responseArray.Length <= 1 ? string.Empty : responseArray[1];
        }
    }
}
