using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.NaNUtility;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Globalization;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Parses a cuvette fluorescence endpoint response: each L line names a wavelength and the next
    /// line holds its one value.
    /// </summary>
    public class CuvetteFluorescenceEndpointParser : EndpointParser
    {
        private double mStartTime = 0.0;

        /// <summary>
        /// Extracts ticks,temperature and raw data from the data set
        /// </summary>
        /// <param name="dataSet">Individual data set, such as that from a single timepoint</param>
        public CuvetteFluorescenceEndpointParser(string dataSet, double startTime)
            : base(dataSet)
        {
            mStartTime = startTime;
            ParseWavelengthData();
        }

        /// <summary>
        /// To parse the lines starting with 'L' to extract wavelength data.
        /// </summary>
        private void ParseWavelengthData()
        {
            ParseTickTemperatureName();

            mMappedData = new Collection<WavelengthData>();
            bool isWavelengthLine = false;
            string rawData = string.Empty;

            string line = string.Empty;
            string wavelength = string.Empty;
            while (GetNextLine(out line))
            {
                //get the wavelength number.
                if (LineStartsWithLAndColon(line))
                {
                    wavelength = GetWavelengthNumber(line);
                    isWavelengthLine = true;
                    continue;
                }

                //Get the row data and map it with wavelenth number.
                else if (isWavelengthLine == true && !(String.IsNullOrEmpty(wavelength)))
                {
                    double rfu;
                    // Whitespace is stripped first so a padded value still parses.
                    string tempRawData = StringFormatter.StripAllSpacesNewLinesAndTabs(line);
                    WavelengthData tempData = new WavelengthData(wavelength);
                    var singleDataTimeDic = new System.Collections.Generic.Dictionary<int, ReadData>();
                    if (!double.TryParse(tempRawData, NumberStyles.Float, CultureInfo.InvariantCulture, out rfu))
                    {
                        rfu = ReasonForNaNConversionUtility.GetReasonType(tempRawData);
                    }
                    singleDataTimeDic.Add(0, new ReadData() { Value = rfu, Time = mStartTime });
                    tempData.Add(0, singleDataTimeDic);

                    mMappedData.Add(tempData);
                    // The flag is cleared so a second value line under the same wavelength is not
                    // added twice.
                    isWavelengthLine = false;
                    continue;
                }
            }
        }
    }
}
