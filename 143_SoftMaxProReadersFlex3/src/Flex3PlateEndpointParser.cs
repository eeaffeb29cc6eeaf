using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GALRARIX.Utilities;
using SoftMaxPro.NaNUtility;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Logger;
using SoftMaxPro.Readers;

namespace SoftMaxPro.ReadersFlex3
{
    /// <summary>
    /// Parses one endpoint data set. The constructor parses the start tick, validates the checksum,
    /// then builds per-wavelength column data and remaps it by row.
    /// </summary>
    public class Flex3PlateEndpointParser : EndpointParser
    {
        private double mDefaultTime;

        private readonly int _mFirstWellRowIndex;
        private readonly int _mLastWellRowIndex;

        public Flex3PlateEndpointParser(string dataSet, int firstWellRowIndex, int lastWellRowIndex, double referenceTicks, double defaultTime)
            : base(dataSet)
        {
            _mFirstWellRowIndex = firstWellRowIndex;
            _mLastWellRowIndex = lastWellRowIndex;
            // DataSetTicks must be known before mReadStartTick is chosen, and mReadStartTick must
            // be set before ParseWavelengthData, because the time rows are converted relative to
            // it.
            DataSetTicks = ParseDataSetTicks();
            mDefaultTime = defaultTime;

            // A negative reference means the data set's own tick is the start, so its times are
            // relative to itself.
            mReadStartTick = referenceTicks < 0 ? DataSetTicks : referenceTicks;
            mChecksumResult = CompareChecksum(mRawData);

            ParseWavelengthData();
            MapDataForSettings();
        }

        public int ColumnIndex { get; private set; }

        public double DataSetTicks { get; private set; }

        /// <summary>
        /// Uses the first digit run on line 2; -1 means no tick was found.
        /// </summary>
        private double ParseDataSetTicks()
        {
            double result;
            var tokens = Regex.Match(GetLine(2), "\\d+").Value;
            return (double.TryParse(tokens, out result)) ? result : -1;
        }

        private new void ParseWavelengthData()
        {
            //get defaulttime
            base.ParseTickTemperatureName();

            //set up the collection for the unmapped data
            mUnmappedParsedData = new Collection<WavelengthData>();

            WavelengthData currentWavelengthData = null;

            var s = string.Empty;

            // Wavelength headers start a new block. Column rows ("n:") hold values, and "nT:" rows
            // hold tick times for a column already seen in the current block.
            while (GetNextLine(out s))
            {
                int i;
                if (LineStartsWithLAndColon(s))
                {
                    //add the old wavelength to the set of wavelengths
                    var currentWaveLengthString = GetWavelengthNumber(s);
                    if (currentWaveLengthString != null)
                    {
                        //need to add the old wavelength (if there is one) to current set, and set up a new current
                        if (currentWavelengthData == null)
                        {
                            //if there isn't a current, create one
                            currentWavelengthData = new WavelengthData(currentWaveLengthString);
                            // The first header only opens a block; there is nothing yet to store.
                            continue;
                        }
                        //so we have an old current
                        if (currentWavelengthData.Count >= 1)
                        {
                            mUnmappedParsedData.Add(currentWavelengthData);
                        }
                        //need to set up a new current
                        currentWavelengthData = new WavelengthData(currentWaveLengthString);
                    }
                }

                if (LineStartsWithIntegerAndColon(s, out i))
                {
                    ColumnIndex = i;
                    if (currentWavelengthData != null)
                    {
                        var columnList = ConvertRowStringToData(s, _mFirstWellRowIndex, _mLastWellRowIndex, mDefaultTime) ?? new Dictionary<int, ReadData>();
                        if (!currentWavelengthData.ContainsKey(i))
                        {
                            currentWavelengthData.Add(i, columnList);
                        }
                        else
                        {
                            // A repeated column index overwrites the earlier values rather than
                            // adding to them.
                            currentWavelengthData[i] = columnList;
                        }
                    }
                }

                else if (LineStartsWithIntegerAndTextAndColon(s, "T", out i))
                {
                    ColumnIndex = i;
                    if (currentWavelengthData != null && currentWavelengthData.ContainsKey(i))
                        UpdateTimeOnReadData(s, currentWavelengthData[i], false, _mFirstWellRowIndex, _mLastWellRowIndex);
                }
            }

            // add the last wavelength data
            if (currentWavelengthData != null && currentWavelengthData.Count >= 1)
            {
                mUnmappedParsedData.Add(currentWavelengthData);
            }
        }

        /// <summary>
        /// Transposes each wavelength from column to row mapping into row to column mapping. Add
        /// throws if the same row and column pair occurs twice.
        /// </summary>
        private void MapDataForSettings()
        {
            mMappedData = new Collection<WavelengthData>();
            foreach (var waveforData in mUnmappedParsedData)
            {
                var properColumnList = new WavelengthData(waveforData.WavelengthName);
                foreach (int cols in waveforData.Keys)
                {
                    var columnList = waveforData[cols];
                    foreach (int rows in columnList.Keys)
                    {
                        if (!properColumnList.ContainsKey(rows))
                        {
                            var newRowData = new Dictionary<int, ReadData>();
                            properColumnList.Add(rows, newRowData);
                        }

                        var readData = columnList[rows];
                        properColumnList[rows].Add(cols, readData);
                    }
                }
                mMappedData.Add(properColumnList);
            }
        }

        public static bool LineStartsWithIntegerAndColon(string lineData, out int columnIndex)
        {
            columnIndex = 0;
            var foundColumnIndexNumber = false;

            if (string.IsNullOrEmpty(lineData))
                return false;

            if (lineData.Contains(":"))
            {
                var tokens = lineData.Trim().Split(':');

                // Count is always at least 1 after Split, so only IsInt decides.
                if (tokens.Count() >= 1 && IsInt(tokens[0]))
                {
                    //support >= 4P
                    columnIndex = int.Parse(Regex.Match(tokens[0], "\\d+").Value, NumberFormatInfo.CurrentInfo) - 1;
                    foundColumnIndexNumber = true;
                }
            }

            return foundColumnIndexNumber;
        }

        public static bool LineStartsWithIntegerAndTextAndColon(string lineData, string textToCheck, out int columnIndex)
        {
            columnIndex = 0;
            var foundColumnIndexNumber = false;

            if (string.IsNullOrEmpty(lineData))
                return false;

            if (lineData.Contains(":"))
            {
                var tokens = lineData.Trim().Split(':');

                // EndsWith uses the current culture and is case-sensitive, so "3t:" is not treated
                // as a time row.
                if (tokens.Count() >= 1 && tokens[0].EndsWith(textToCheck))
                {
                    //support >= 4P
                    columnIndex = int.Parse(Regex.Match(tokens[0], "\\d+").Value, NumberFormatInfo.CurrentInfo) - 1;
                    foundColumnIndexNumber = true;
                }
            }

            return foundColumnIndexNumber;
        }

        /// <summary>
        /// Maps tokens to consecutive rows starting at firstRow. Extra tokens past lastRow are
        /// dropped, and fewer tokens leave the trailing rows absent.
        /// </summary>
        public static Dictionary<int, ReadData> ConvertRowStringToData(string line, int firstRow, int lastRow, double defaultTime)
        {
            var tokens = GetAllTokensAfterColon(line);
            if (tokens == null || !tokens.Any())
            {
                return null;
            }

            var rowIndex = firstRow;

            var retVal = new Dictionary<int, ReadData>();

            for (var i = 0; i < tokens.Length && rowIndex <= lastRow; i++, rowIndex++)
            {
                var valuestring = tokens[i];

                double well_reading;
                //values that could not be parsed are converted to their NaN reason
                if (!double.TryParse(valuestring, NumberStyles.Float, CultureInfo.InvariantCulture, out well_reading))
                {
                    // Text that is not a number is stored as the numeric NaN-reason code, not as a
                    // plain NaN.
                    well_reading = ReasonForNaNConversionUtility.GetReasonType(valuestring);
                }

                var tmpReadData = new ReadData();
                tmpReadData.Value = well_reading;
                tmpReadData.Time = defaultTime;
                tmpReadData.TimeB = defaultTime;
                retVal.Add(rowIndex, tmpReadData);
            }
            return retVal;
        }

        public void UpdateTimeOnReadData(string line, Dictionary<int, ReadData> columnList, bool isTimeB, int firstRow, int lastRow)
        {
            var values = GetValuesFromString(line, 0);
            var rowIndex = firstRow;
            for (int i = 0; i < values.Count && rowIndex <= lastRow; i++, rowIndex++)
            {
                if (columnList.ContainsKey(rowIndex))
                {
                    // Ticks are converted to time relative to the read start at 5000 ticks per
                    // unit; for example, a start of 10000 and a tick of 35000 give 5. Without a
                    // positive start tick the default time is used.
                    var time = mReadStartTick > 0 ? (values[i] - mReadStartTick) / 5000d : mDefaultTime;

                    if (isTimeB)
                        columnList[rowIndex].TimeB = time;
                    else
                        columnList[rowIndex].Time = time;
                }
            }

        }

        /// <summary>
        /// Tokens that are not numbers become NaN, so the positions still line up with the rows.
        /// </summary>
        private static List<double> GetValuesFromString(string line, int start)
        {
            var retVal = new List<double>();
            var tokens = GetAllTokensAfterColon(line);
            if (tokens == null || !tokens.Any())
            {
                return retVal;
            }

            for (var i = start; i < tokens.Length; i++)
            {
                //values that could not be parsed are treated as NaN
                double tmpdouble;
                if (!double.TryParse(tokens[i], NumberStyles.Float, CultureInfo.InvariantCulture, out tmpdouble))
                {
                    tmpdouble = double.NaN;
                }
                retVal.Add(tmpdouble);
            }
            return retVal;
        }

        /// <summary>
        /// Looks for the checksum in the character stream represented by the string of raw data, and compares it with the one
        /// calculated from the rest of the stream. The checksum is defined as an unsigned byte value which occurs as the
        /// string after the last occurrence of a doubled carriage return and line feed (ASCII 13,10).
        /// A simple example: OK[CR][LF][CR][LF]5[CR][LF]
        /// If the raw data does not seem to contain the checksum at all, this function will return ChecksumResult.NotAvailable.
        /// If a checksum is available and appears to be valid, the function will return ChecksumResult.Pass.
        /// Otherwise the result is ChecksumResult.Fail.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static ChecksumResult CompareChecksum(string data)
        {
            var checksumStart = -1;
            // Bytes before this index never count toward the checksum.
            const int kStart = 8;
            byte checksumReceived;
            byte checksumCalculated = 0;
            var validChecksumExists = IsChecksumAvailable(ref data, out checksumStart, out checksumReceived);

            if (validChecksumExists == false)
            {
                return ChecksumResult.NotAvailable;
            }

            var enc = new ASCIIEncoding();
            // Indexes the bytes by character position, which holds only while every character maps
            // to one ASCII byte.
            var dataBytes = enc.GetBytes(data);

            // Summing starts after the prompt character if it lies beyond the minimum start index.
            int startOfRawData = data.IndexOf('>') + 3;
            int realStart = (startOfRawData > kStart) ? startOfRawData : kStart;
            for (var i = realStart; i < checksumStart; i++)
            {
                // Carriage returns are left out of the sum, and the byte sum wraps modulo 256 to
                // match the one-byte checksum.
                if (dataBytes[i] != 13)
                    checksumCalculated += dataBytes[i];
            }

            if (checksumCalculated != checksumReceived)
            {
                return ChecksumResult.Fail;
            }

            return ChecksumResult.Pass;
        }

        /// <summary>
        /// Returns true if data starts with OK and contains a checksum value between the last doubled CRLF and
        /// the following carriage return.
        /// </summary>
        /// <param name="data">The data stream, which is to be validated, by reference.</param>
        /// <param name="checksumStart">The zero-based index at which the checksum begins.</param>
        /// <param name="checksumReceived">The checksum value found in the stream.</param>
        /// <returns></returns>
        private static bool IsChecksumAvailable(ref string data, out int checksumStart,
            out byte checksumReceived)
        {
            checksumStart = -1;
            checksumReceived = 0;

            const int kShortestValidDataLength = 5;
            if (data == null || data.Length < kShortestValidDataLength || !data.StartsWith("OK"))
                return false;
            const string kDelimiter = "\r\n\r\n";
            // lastIndexOf is used to avoid any occurrences of \r\n\r\n in the description strings and names.
            checksumStart = data.LastIndexOf(kDelimiter);
            // If the double CRLF doesn't occur at all in data, there's no way there could be a checksum.
            if (checksumStart < 0 || checksumStart > data.Length - kShortestValidDataLength)
                return false;
            // Step over the delimiter so the checksum starts just after it.
            checksumStart += kDelimiter.Length;
            var checksumString = data.Substring(checksumStart);
            var carriageReturnIndex = checksumString.IndexOf("\r");
            if (carriageReturnIndex == -1)
                return false;
            checksumString = checksumString.Substring(0, carriageReturnIndex);
            // We could easily have garbage following the delimiter; in that case this function returns false.
            if (!byte.TryParse(checksumString, NumberStyles.Float, CultureInfo.InvariantCulture,
                    out checksumReceived))
                return false;
            return true;
        }
    }
}
