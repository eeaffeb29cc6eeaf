/*
 * Turns one cuvette absorbance endpoint data set into wavelength entries that each hold a single
 * reading. The constructor stores the start time before parsing. ParseWavelengthData then walks
 * the lines that follow ParseTickTemperatureName, skips the first 'L:' line, and hands each later
 * one to GetWavelengthNumber, which splits it into a wavelength name and a value.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Globalization;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.NaNUtility;

namespace SoftMaxPro.Readers
{
    public class CuvetteAbsorbanceEndpointParser : EndpointParser
    {
        private double mStartTime = 0.0;

        /// <summary>
        /// Extracts ticks,temperature and raw data from the data set
        /// </summary>
        /// <param name="dataSet">Individual data set, such as that from a single timepoint</param>
        public CuvetteAbsorbanceEndpointParser(string dataSet, double startTime)
            : base(dataSet)
        {
            // Must be assigned before ParseWavelengthData runs, because that method copies it into
            // every ReadData it builds.
            mStartTime = startTime;
            ParseWavelengthData();
        }

        /// <summary>
        /// To parse the lines starting with 'L' to extract wavelength data.
        /// </summary>
        private void ParseWavelengthData()
        {
            ParseTickTemperatureName();
            bool isFirstLabelLine = true;

            mMappedData = new Collection<WavelengthData>();
            string line = string.Empty;
            while (GetNextLine(out line))
            {
               
                //get the wavelength number.
                if (LineStartsWithLAndColon(line))
                {
                    // Only the first label line is passed over; every later label line can produce
                    // an entry.
                    if (isFirstLabelLine)
                    {
                        isFirstLabelLine = false;
                    }
                    else
                    {
                        double absValue;
                        string wavelength = GetWavelengthNumber(line, out absValue);
                        // A line with fewer than two tokens after the colon yields null and is
                        // dropped, while a name that trims to empty is still added.
                        if (wavelength != null)
                        {
                            WavelengthData tempData = new WavelengthData(wavelength);
                            var singleDataTimeDic = new System.Collections.Generic.Dictionary<int, ReadData>();
                            // Each entry holds exactly one reading, keyed 0 at both levels.
                            singleDataTimeDic.Add(0, new ReadData() { Value = absValue, Time = mStartTime });
                            tempData.Add(0, singleDataTimeDic);
                            mMappedData.Add(tempData);

                        }
                    }
                }

            }
        }

        private static string GetWavelengthNumber(string line, out double value)
        {
            string wavelength = null;
            value = double.NaN;
            string[] rowTokens = GetAllTokensAfterColon(line);
            // Example: tokens "340 " and " 0.512" give wavelength "340" and value 0.512, and any
            // tokens past the second are ignored.
            if (rowTokens != null && rowTokens.Count() >= 2)
            {
                wavelength = rowTokens[0].Trim();
                string absValue = rowTokens[1].Trim();
                if (!double.TryParse(absValue, NumberStyles.Float,
                                                    CultureInfo.InvariantCulture, out value))
                {
                    // Text that does not parse as a number goes to the NaN reason utility rather
                    // than staying plain NaN.
                    value = ReasonForNaNConversionUtility.GetReasonType(absValue);
                }
            }
            return wavelength;
        }
    }
}
