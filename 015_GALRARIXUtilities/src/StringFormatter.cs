/*
 * Provides static string helpers for stripping whitespace and formatting characters, formatting
 * TimeSpans as clock-style text, and reading instrument response strings. The string overloads of
 * FormatDateTimeStringForDisplay parse with TimeSpan.Parse under the current culture and hand off
 * to the TimeSpan overloads, which share GetMilliSecondString for their fractional part.
 * FormatCalibrationDate runs a response through StripAllWhiteSpaceAndExtraFormatChar,
 * MakeMonthTwoDigits, DateThatMatchesFormat and FormatDateForDisplay in that order. The class
 * keeps no state.
 */
using System;
using System.Globalization;

using GALRARIX.Utilities.Properties;

namespace GALRARIX.Utilities
{
    /// <summary>
    ///     Object holding class of static methods to help format strings
    /// </summary>
    public static class StringFormatter
    {
        /// <summary>
        /// Tabs, carriage returns and line feeds are removed wherever they occur, but spaces
        /// survive except at the ends, where Trim drops them. Null or empty input gives an empty
        /// string.
        /// </summary>
        public static string StripAllNewLinesAndTabs(string input)
        {
            // Handle empty strings
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            input = input.Replace("\t", "");
            input = input.Replace("\r", "");
            input = input.Replace("\n", "");
            input = input.Trim();
            return input;
        }

        public static string StripAllSpacesNewLinesAndTabs(string input)
        {
            // Handle empty strings
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            // Spaces go first, then the remaining work is handed off, so " a b\t\n" ends as "ab".
            input = input.Replace(" ", "");
            return StripAllNewLinesAndTabs(input);
        }

        public static string StripAllSpaces(string input)
        {
            // Handle empty strings
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            input = input.Replace(" ", "");
            return input;
        }

        /// <summary>
        /// Hours come from TotalHours truncated, so a span over a day keeps counting hours: 1 day
        /// 2:05:07 gives "26:05:07". Under an hour the minutes are unpadded, as in "5:07", and
        /// milliseconds are ignored.
        /// </summary>
        public static string FormatDateTimeStringForDisplay(TimeSpan timeSpan)
        {
            int minutes = timeSpan.Minutes;
            int hours = (int) timeSpan.TotalHours;
            int seconds = timeSpan.Seconds;

            string Sdate;

            if (hours == 0)
                Sdate = minutes.ToString(CultureInfo.CurrentCulture);
            else
                Sdate = hours.ToString(CultureInfo.CurrentCulture) + ":" + minutes.ToString("D2", CultureInfo.CurrentCulture);

            Sdate += ":" + seconds.ToString("D2", CultureInfo.CurrentCulture);

            return Sdate;
        }

        public static string FormatDateTimeStringForDisplay(string input)
        {
            // Handle empty strings
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            // Only null or empty input is short-circuited; any other text TimeSpan.Parse cannot
            // read throws.
            return FormatDateTimeStringForDisplay(TimeSpan.Parse(input, CultureInfo.CurrentCulture));
        }

        public static string FormatDateTimeStringForDisplay(TimeSpan timeSpan, bool Use5xMillisecondsFormat)
        {
            int minutes = timeSpan.Minutes;
            int hours = (int) timeSpan.TotalHours;
            int seconds = timeSpan.Seconds;
            int milliseconds = timeSpan.Milliseconds;

            string millisecondsString = string.Empty;
            // The fractional part is appended only when there are milliseconds, so 0:01:07 gives
            // "1:07".
            if (milliseconds > 0)
            {
                millisecondsString = GetMilliSecondString(milliseconds, Use5xMillisecondsFormat);
            }

            // Under a minute with milliseconds, the result is seconds plus fraction plus the
            // localized seconds word, as in "7.250 " followed by Resources.Seconds. A whole-second
            // span under a minute falls to the next branch instead and gives "0:07".
            if ((hours == 0) && (minutes == 0) && (milliseconds > 0))
            {
                return seconds.ToString(CultureInfo.CurrentCulture) + millisecondsString + " " + Resources.Seconds;
            }
            if (hours == 0)
            {
                return minutes.ToString(CultureInfo.CurrentCulture) + ":" + seconds.ToString("D2", CultureInfo.CurrentCulture) + millisecondsString;
            }
            return hours.ToString(CultureInfo.CurrentCulture) + ":" + minutes.ToString("D2", CultureInfo.CurrentCulture) + ":" + seconds.ToString("D2", CultureInfo.CurrentCulture) + millisecondsString;
        }

        private static string GetMilliSecondString(int milliseconds, bool use5XMillisecondsFormat)
        {
            string millisecondsString = use5XMillisecondsFormat ? Get5xMilliSecondString(milliseconds) : GetStandardMilliSecondString(milliseconds);
            return millisecondsString;
        }

        /// <summary>
        /// Pads to three digits: 5 gives ".005", 42 gives ".042", 250 gives ".250".
        /// </summary>
        private static string GetStandardMilliSecondString(int milliseconds)
        {
            string millisecondsString = string.Empty;
            
            // If the millisecond is a value between 10 and 99 it needs a hanging .0 to display properly 
            if ((milliseconds >= 10) && (milliseconds < 100))
            {
                millisecondsString = ".0" + milliseconds.ToString(CultureInfo.CurrentCulture); 
            }
            // If the millisecond is a value less than 10 it needs a hanging .00 to display properly 
            else if (milliseconds < 10)
            {
                millisecondsString = ".00" + milliseconds.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                // If the millisecond is a value over 100 it does not need a pad 
                millisecondsString = "." + milliseconds.ToString(CultureInfo.CurrentCulture);
            }
            return millisecondsString;
        }

        /// <summary>
        /// Branches are tried in order: 250 is above 100 and not a multiple of 100, so it becomes
        /// 25 and ".25". 300 becomes 3 and ".3", and 100 reaches the second branch and gives ".1".
        /// 42 becomes 4 and ".04", and 5 gives ".005".
        /// </summary>
        private static string Get5xMilliSecondString(int milliseconds) 
        {
            string millisecondsString = string.Empty;

            if ((milliseconds > 100) && (milliseconds % 100 != 0))
            {
                 milliseconds /= 10;
                 millisecondsString = "." + milliseconds.ToString(CultureInfo.CurrentCulture);                              
            }
            else if (milliseconds % 100 == 0)
            {
                milliseconds /= 100;
                millisecondsString = "." + milliseconds.ToString(CultureInfo.CurrentCulture);
            }

            // If the millisecond is a value between 10 and 99 it needs a hanging .0 to display properly 
            else if ((milliseconds >= 10) && (milliseconds < 100))
            {
                milliseconds /= 10;
                millisecondsString = ".0" + milliseconds.ToString(CultureInfo.CurrentCulture);
            }
            // If the millisecond is a value less than 10 it needs a hanging .00 to display properly 
            else
            {
                millisecondsString = ".00" + milliseconds.ToString(CultureInfo.CurrentCulture);
            }
            return millisecondsString;
        }

        public static string FormatDateTimeStringForDisplay(string input, bool Use5xMillisecondsFormat)
        {
            // Handle empty strings
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            return FormatDateTimeStringForDisplay(TimeSpan.Parse(input, CultureInfo.CurrentCulture), Use5xMillisecondsFormat);
        }
        
        public static string[] RemoveFormattingCharactersFromResponseString(string responseString)
        {
            if (string.IsNullOrEmpty(responseString))
                return new string[0];

            // Only CRLF pairs are removed, so a lone "\r" or "\n" stays in the pieces. For example
            // "1\t2\r\n>" splits into "1" and "2", and a trailing tab yields an empty last entry.
            string temp = responseString.Replace("\r\n", "");
            temp = temp.Replace(">", "");
            return temp.Split('\t');
        }

        public static string StripAllWhiteSpaceAndExtraFormatChar(string responseString)
        {
            if (string.IsNullOrEmpty(responseString))
                return string.Empty;

            responseString = responseString.Replace(">", "");
            // ">" and every "OK" substring are removed before the whitespace pass, so "OK 0312
            // 2024\r\n>" becomes "03122024".
            responseString = responseString.Replace("OK", "");
            return StripAllSpacesNewLinesAndTabs(responseString);
        }

        public static string FormatCalibrationDate(string instrumentResponse)
        {
            // Empty input gives an empty string, whereas any other unusable response gives
            // "Unknown".
            if (string.IsNullOrEmpty(instrumentResponse))
                return string.Empty;

            string date = "Unknown";

            // Without "OK" in the response, the text is not examined and "Unknown" is returned.
            if (instrumentResponse.Contains("OK"))
            {
                instrumentResponse = StringFormatter.StripAllWhiteSpaceAndExtraFormatChar(instrumentResponse); 
                // An odd length gets a leading zero for a single-digit month: "3122024" becomes
                // "03122024". That has 8 characters, so it is read as MMddyyyy and displayed as
                // "March 12, 2024". Lengths other than 6 or 8 stay "Unknown".
                instrumentResponse = MakeMonthTwoDigits(instrumentResponse);
                if (instrumentResponse.Length == 6)
                {
                    date = DateThatMatchesFormat(instrumentResponse, "MMddyy");
                }
                else if (instrumentResponse.Length == 8)
                {
                    date = DateThatMatchesFormat(instrumentResponse, "MMddyyyy"); 
                }
            }
            return date; 
        }

        private static string MakeMonthTwoDigits(string date)
        {
            // Any odd length is padded, not only 5 or 7, so the length checks in
            // FormatCalibrationDate decide what is actually parsed.
            if (date.Length % 2 != 0)
                return "0" + date; 
            return date; 
        }

        private static string DateThatMatchesFormat(string dateString, string dateFormat)
        {
            DateTime date;

            // A new en-US culture with useUserOverride false keeps user settings out and gives a
            // writable DateTimeFormatInfo. Setting LongDatePattern lets the "D" specifier below
            // mean the requested exact format.
            DateTimeFormatInfo dtfi = new CultureInfo("en-US", false).DateTimeFormat;
            dtfi.LongDatePattern = dateFormat;
            if (DateTime.TryParseExact(dateString, "D", dtfi, DateTimeStyles.None, out date))
            {
                return FormatDateForDisplay(date);
            }

            return "Unknown";
        }

        private static string FormatDateForDisplay(DateTime dateTime)
        {
            DateTimeFormatInfo dtfi = new CultureInfo("en-US", false).DateTimeFormat;
            // The same "D" technique, with fixed en-US month names whatever the current culture,
            // gives output such as "March 12, 2024".
            dtfi.LongDatePattern = "MMMM dd, yyyy";
            return dateTime.ToString("D", dtfi); 
        }
    }
}
