using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.NaNUtility;
using SoftMaxPro.ReaderInterface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Globalization;


namespace SoftMaxPro.Readers
{
    /// <summary>
    /// This class will parse the data set for single mode endpoint read.
    /// </summary>
    public class PlateEndpointParser : EndpointParser
    {

        private int mRelativeStartRow = 0;
        private double mStartTime = 0.0;

        /// <summary>
        /// Extracts ticks,temperature and raw data from the data set
        /// </summary>
        /// <param name="dataSet">Individual data set, such as that from a single timepoint</param>
        public PlateEndpointParser(string dataSet, IList<RowColumnBase> selectedWells, double startTick, int relativeStartRow, double startTime)
            : base(dataSet)
        {
            // Order matters: the checksum is taken over the raw data before any parsing, and
            // mapping needs the parsed data.
            mRelativeStartRow = relativeStartRow;
            mStartTime = startTime;
            mReadStartTick = startTick;
            mChecksumResult = CompareChecksum(mRawData);
            ParseWavelengthData();
            MapDataForSettings(selectedWells);
        }

        /// <summary>
        /// To parse the lines starting with 'L' to extract wavelength data.
        /// </summary>
        private void ParseWavelengthData()
        {
            ParseTickTemperatureName();

            mUnmappedParsedData = new Collection<WavelengthData>();
            WavelengthData tempData = null;
            string line = string.Empty;
            while (GetNextLine(out line))
            {
                //get the wavelength number.
                if (LineStartsWithLAndColon(line))
                {
                    string wavelength = GetWavelengthNumber(line);
                    if (wavelength != null)
                    {
                        // The first wavelength line only opens a set; a later one closes the
                        // current set only if it has at least one row.
                        if (tempData == null)
                        {
                            tempData = new WavelengthData(wavelength);
                            continue;
                        }
                        else
                        {
                            // A wavelength line arriving before any rows keeps the existing set
                            // and its name, so the new name is ignored.
                            if (tempData.Count >= 1)
                            {
                                mUnmappedParsedData.Add(tempData);
                                tempData = new WavelengthData(wavelength);
                            }
                        }

                    }
                }

                //Get the row data and map it with wavelenth number.
                if (LineStartsWithIntegerAndColon(line))
                {
                    if (tempData != null)
                    {
                        // get RawValue dataset single row (like 001)
                        var singleRowDataDic = ConvertRowStringToData(line, mRelativeStartRow, mStartTime);
                        // Rows are keyed by arrival order, 0, 1, 2 and so on, not by the number in
                        // the line.
                        tempData.Add(tempData.Count, singleRowDataDic);
                    }
                }
                else if ((LineStartsWithIntegerAndTextAndColon(line, "B")) && (tempData != null))
                {
                    // A B line fills ValueB on the most recent row; if no row has been added yet,
                    // indexing Count - 1 gives -1.
                    UpdateBValueOnReadData(line, tempData[tempData.Count - 1], mRelativeStartRow);
                }
            }
            // The last set has no following wavelength line to close it, so it is added here if it
            // has rows.
            if (tempData != null)
            {
                if (tempData.Count >= 1) { mUnmappedParsedData.Add(tempData); }
            }
        }

        /// <summary>
        /// Map the wellsToRead with the data read for popular settings for plate
        /// </summary>
        private void MapDataForSettings(IList<RowColumnBase> wellsToRead)
        {
            mMappedData = new Collection<WavelengthData>();
            foreach (WavelengthData dataSet in mUnmappedParsedData)
            {
                WavelengthData customDataSet = new WavelengthData(dataSet.WavelengthName);
                // Column count comes from row 0, so every row is assumed to have at least that
                // many values.
                for (int column = 0; column < dataSet[0].Count; column++)
                {
                    for (int row = 0; row < dataSet.Count; row++)
                    {
                        // Column-major order: with 8 rows, row 2 of column 1 gives offset 2 + 8 *
                        // 1 = 10.
                        int counterOffset = row + (dataSet.Count * column);  // mapping e.g. for 96 wells: A1, B1, C1,... H1, A2,B2,...
                        // Data beyond the selected wells is dropped; wells with no data stay
                        // absent from the result.
                        if (counterOffset < wellsToRead.Count)
                        {
                            // Each selected well must be a RowColumn, since the cast result is
                            // used without a null check.
                            RowColumn well = wellsToRead[counterOffset] as RowColumn;
                            if (!customDataSet.ContainsKey(well.RowIndex))
                            {
                                var customRow = new System.Collections.Generic.Dictionary<int, ReadData>();
                                customDataSet.Add(well.RowIndex, customRow);
                            }
                            var tempReadData = dataSet[row][column];
                            // Two wells with the same row and column would throw here because the
                            // key already exists.
                            customDataSet[well.RowIndex].Add(well.ColumnIndex, tempReadData);
                        }
                    }
                }
                mMappedData.Add(customDataSet);
            }
        }

        protected static bool LineStartsWithIntegerAndColon(string lineData)
        {
            bool status = false;
            // Only lines containing a colon qualify; Split always gives at least one token.
            if ((!string.IsNullOrEmpty(lineData)) && (lineData.Contains(":")))
            {
                string[] tokens = lineData.Trim().Split(':');
                if (tokens.Count() >= 1)
                {
                    if (IsInt(tokens[0])) { status = true; }
                }
            }
            return status;
        }

        protected static bool LineStartsWithIntegerAndTextAndColon(string lineData, string textToCheck)
        {
            bool status = false;
            if ((!string.IsNullOrEmpty(lineData)) && (lineData.Contains(":")))
            {
                string[] tokens = lineData.Trim().Split(':');
                if (tokens.Count() >= 1)
                {
                    // The match is a suffix test on the label, so any label ending in the text
                    // counts.
                    if (tokens[0].EndsWith(textToCheck, StringComparison.CurrentCulture)) { status = true; }
                }
            }
            return status;
        }

        protected static Dictionary<int, ReadData> ConvertRowStringToData(string line, int start, double startTime)
        {
            Dictionary<int, ReadData> tempReadData = null;
            string[] rowTokens = GetAllTokensAfterColon(line);
            if (rowTokens != null && rowTokens.Count() >= 1)
            {
                tempReadData = new Dictionary<int, ReadData>();
                // Tokens before start are skipped, and output keys restart at 0 from the first
                // kept token.
                for (int i = start; i < rowTokens.Length; i++)
                {
                    string intensityData = rowTokens[i];
                    double intensityValue;
                    if (!double.TryParse(intensityData, NumberStyles.Float,
                                                        CultureInfo.InvariantCulture, out intensityValue))
                    {
                        intensityValue = ReasonForNaNConversionUtility.GetReasonType(intensityData);

                    }
                    // TimeB starts equal to Time; both take the start time given to the parser.
                    tempReadData.Add(tempReadData.Count, new ReadData() { Value = intensityValue, Time = startTime, TimeB = startTime });
                }
            }
            return tempReadData;
        }

        protected static void UpdateBValueOnReadData(string line, Dictionary<int, ReadData> dataList, int start)
        {
            // i counts kept tokens so B values line up with the keys made by
            // ConvertRowStringToData; keys not in the row are skipped.
            int i = 0;
            string[] rowTokens = GetAllTokensAfterColon(line);
            if (rowTokens != null && rowTokens.Count() >= 1)
            {
                for (int j = start; j < rowTokens.Length; j++)
                {
                    var bValue = rowTokens[j];
                    double currentBValue;
                    if (!double.TryParse(bValue, NumberStyles.Float,
                                                        CultureInfo.InvariantCulture, out currentBValue))
                    {
                        currentBValue = ReasonForNaNConversionUtility.GetReasonType(bValue);
                    }

                    if (dataList.ContainsKey(i))
                    {
                        dataList[i].ValueB = currentBValue;
                    }
                    i++;
                }
            }
        }

        protected void UpdateTimeOnReadData(string line, Dictionary<int, ReadData> dataList, bool isTimeB, int start)
        {
            int i = 0;
            List<double> allTickedTimes = GetValuesFromString(line, start);
            foreach (double value in allTickedTimes)
            {
                if (dataList.ContainsKey(i))
                {
                    if (isTimeB)
                    {
                        // Tick difference divided by 5000: 15000 ticks after the start tick gives
                        // 2.
                        dataList[i].TimeB = (value - mReadStartTick) / 5000;
                    }
                    else
                    {
                        dataList[i].Time = (value - mReadStartTick) / 5000;
                    }
                }
                i++;
            }
        }

        private static List<double> GetValuesFromString(string line, int start)
        {
            List<double> valueList = new List<double>();
            string[] rowTokens = GetAllTokensAfterColon(line);
            if (rowTokens != null && rowTokens.Count() >= 1)
            {
                for (int i = start; i < rowTokens.Length; i++)
                {
                    double value;
                    if (!double.TryParse(rowTokens[i], NumberStyles.Float,
                                                        CultureInfo.InvariantCulture, out value))
                    {
                        // Unparsable time tokens become plain NaN here, not a coded NaN.
                        value = double.NaN;
                    }
                    valueList.Add(value);
                }
            }
            return valueList;
        }

        /// <summary>
        /// Check the checksum received in the response is same as the calculated for OKRaw response 
        /// else it returns a checksum failure result.
        /// </summary>
        /// <param name="data">Raw Data</param>
        private static ChecksumResult CompareChecksum(string data)
        {
            int checksumStart;
            // Summing starts at byte 8, which skips the OK prefix and its line breaks.
            int start = 8;  //OK<CR><CR><Start of PR>
            byte checksumReceived;
            byte checksumCalc = 0;

            if (!IsChecksumAvailable(ref data, out checksumStart, out checksumReceived))
            {
                return ChecksumResult.NotAvailable;
            }

            // ASCII encoding turns any non-ASCII character into one question-mark byte.
            byte[] entireInput = (new System.Text.ASCIIEncoding()).GetBytes(data);
            //We get the checksum portion of the input buffer, duplicate it exactly
            // and later compare it.
            for (int i = start; i < checksumStart; i++)
            {
                // Carriage returns are left out of the sum; line feeds are counted.
                if (entireInput[i] != 0x0D)
                {
                    // The byte sum wraps around at 256, so only the low 8 bits are compared.
                    checksumCalc += entireInput[i];
                }
            }
            if (checksumCalc != checksumReceived)
            {
                return ChecksumResult.Fail;
            }
            else
            {
                return ChecksumResult.Pass;
            }
        }

        /// <summary>
        /// Check that the checksum is available in the data.
        /// This function also finds the location where the checksum is located in the passed data.
        /// </summary>
        /// <param name="data">Data received from the Plate reader</param>
        /// <param name="checksumStart">Output parameter which will indicate the start
        /// of the checksum in the received data</param>
        /// <param name="checksumReceived">Output parameter which will contain the value of the checksum received</param>
        private static bool IsChecksumAvailable(ref string data, out int checksumStart, out byte checksumReceived)
        {
            checksumStart = -1;
            checksumReceived = 0;
            // Anything shorter than 5 characters or not starting with OK has no checksum to check.
            int MinDataSetLength = 5;

            // Check if the data passed is empty and if it starts with "OK"
            if (data == null || data.Length < MinDataSetLength ||
                !data.StartsWith("OK", StringComparison.CurrentCulture))
            {
                return false;
            }

            //Check if the response is properly framed.
            //A valid response contains two CR before server PR.
            string searchPattern = "\r\n" + "\r\n";
            // The last blank line marks where the checksum begins; a match within the final 5
            // characters is treated as missing.
            checksumStart = data.LastIndexOf(searchPattern, StringComparison.CurrentCulture);
            if (checksumStart < 0 || checksumStart > data.Length - MinDataSetLength)
            {
                return false;
            }
            checksumStart = checksumStart + searchPattern.Length;

            //Find the first <Carriage Return> (last byte of the checkusum).
            //We need to partition the received data into Data part and the Checksum part.
            string checksumData = data.Substring(checksumStart);

            // The checksum text ends at the first carriage return after it; with none, no checksum
            // is reported.
            int checksumEndIndex = checksumData.IndexOf("\r", StringComparison.CurrentCulture);  // Got The checksum Portion

            if (checksumEndIndex == -1)
            {
                return false;  //! We really need to fail
                // any unexpected data in the tail results nothing of use.
            }
            checksumData = checksumData.Substring(0, checksumEndIndex);

            //Parse and get the received checksum.
            if (!byte.TryParse(checksumData, NumberStyles.Float, CultureInfo.InvariantCulture, out checksumReceived))
            {
                return false;
            }
            return true;
        }
    }
}
