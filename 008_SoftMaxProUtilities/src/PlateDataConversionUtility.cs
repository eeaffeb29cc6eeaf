using System;
using System.Collections.Generic;
using System.Globalization;

namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// Parses tab-delimited clipboard text into per-well measurement lists. Cells that do not parse
    /// as numbers are kept as text in a parallel grid, and DataContainsNaNAndErrors is set. All
    /// state lives in fields and is overwritten by each Create call.
    /// </summary>
    public class PlateDataConversionUtility
    {
        public PlateDataConversionUtility()
        {
            mReadMode = ReadMode.Absorbance;
            mReadType = ReadType.Unknown;
            // Parsing and formatting use the invariant culture unless a caller replaces it, so
            // "1.5" parses and "1,5" does not.
            ConvertCulture = CultureInfo.InvariantCulture;
        }

        public CultureInfo ConvertCulture { get; set; }
        public bool DataContainsNaNAndErrors { get; private set; }

        public void SetFluorescencePolarization(bool isFPMode)
        {
            // Only changes how the time-format paths parse. Any value other than true returns the
            // mode to absorbance.
            mReadMode = isFPMode ? ReadMode.FluorescencePolarization : ReadMode.Absorbance;
        }

        /// <summary>
        /// GetWellMeasurements returns a multidimensional array of measurements.
        /// One index for number of rows, another for number of columns.
        /// The measurement class holds the value, value boolean, and value b boolean.
        /// Each measurement class also contains a list of measurements, index corresponds to the timepoint or spectral index.
        /// </summary>
        /// <returns>Multidimensional array of measurements.</returns>
        public List<Measurement>[,] GetWellMeasurements()
        {
            return mWellMeasurements;
        }

        /// <summary>
        /// GetWellMeasurementStrings returns a multidimensional array of measurements.
        /// One index for number of rows, another for number of columns.
        /// The measurement string array holds the invalid strings like NaN or #Err etc... in its corresponding indices.
        /// Each dimension also contains a list of strings, index corresponds to the timepoint or spectral index.
        /// </summary>
        /// <returns>Multidimensional array of measurement strings.</returns>
        public List<string>[,] GetWellMeasurementStrings()
        {
            return mWellMeasurementStrings;
        }

        /// <summary>
        /// Gets the element value in the wellMeasurement array corresponding to the row, column and wavelength index
        /// </summary>
        /// <param name="rowIndex">row index</param>
        /// <param name="colIndex">column index</param>
        /// <param name="wavelengthIndex">wavelength index</param>
        /// <returns></returns>
        public string GetWellMeasurementValueString(int rowIndex, int colIndex, int wavelengthIndex)
        {
            // Returns the "#ERR" text for a non-endpoint read, for no data, or for an index past
            // the grid. Negative indexes are not rejected here, and they throw when the list is
            // indexed.
            if (mReadType != ReadType.Endpoint || mWellMeasurements == null ||
                !AreIndexesValid(rowIndex, colIndex, wavelengthIndex))
            {
                return "#ERR";
            }
            
            // A NaN value marks a cell that did not parse. The original text kept in the string
            // grid is returned in its place.
            return (double.IsNaN(mWellMeasurements[rowIndex, colIndex][wavelengthIndex].Value) ?
                    mWellMeasurementStrings[rowIndex, colIndex][wavelengthIndex] :
                    mWellMeasurements[rowIndex, colIndex][wavelengthIndex].Value.ToString(ConvertCulture));
        }

        /// <summary>
        /// Gets the element value in the wellMeasurement array corresponding to the row, column and spectral index
        /// </summary>
        /// <param name="rowIndex">row index</param>
        /// <param name="colIndex">column index</param>
        /// <param name="spectralIndex">spectral index</param>
        /// <returns></returns>
        public string GetWellSpectrumMeasurementValueString(int rowIndex, int colIndex, int spectralIndex)
        {
            if (mReadType != ReadType.Spectrum || mWellMeasurements == null ||
                !AreIndexesValid(rowIndex, colIndex, spectralIndex))
            {
                return "#ERR";
            }

            return (double.IsNaN(mWellMeasurements[rowIndex, colIndex][spectralIndex].Value) ?
                    mWellMeasurementStrings[rowIndex, colIndex][spectralIndex] :
                    mWellMeasurements[rowIndex, colIndex][spectralIndex].Value.ToString(ConvertCulture));
        }

        /// <summary>
        /// Gets the element value in the wellMeasurement array corresponding to the row, column, spectral index and time index.
        /// </summary>
        /// <param name="rowIndex">row index</param>
        /// <param name="colIndex">column index</param>
        /// <param name="spectralIndex">spectral index</param>
        /// <param name="timeIndex">time index</param>
        /// <returns></returns>
        public string GetWellKineticMeasurementValueString(int rowIndex, int colIndex, int spectralIndex, int timeIndex)
        {
            if (mReadType != ReadType.Kinetic || mWellMeasurements == null ||
                !AreIndexesValid(rowIndex, colIndex, spectralIndex, timeIndex))
            {
                return "#ERR";
            }

            // Kinetic lists are laid out wavelength-major, so the pair (time, wavelength) is
            // flattened first.
            int index = GetKineticMeasurementIndex(timeIndex, spectralIndex);
            return (double.IsNaN(mWellMeasurements[rowIndex, colIndex][index].Value) ?
                    mWellMeasurementStrings[rowIndex, colIndex][index] :
                    mWellMeasurements[rowIndex, colIndex][index].Value.ToString(ConvertCulture));
        }

        /// <summary>
        /// CreatePlateModelEndpointDataFromTimeFormat takes in inputText, rows, columns, wavelengths of the endpoint experiment and creates
        /// a multidimensional array of well measurements, contained in mWellMeasurements.
        /// </summary>
        /// <param name="inputText"> input text from clipboard.</param>
        /// <param name="rows"> experiment rows used to calculate _dataRows.</param>
        /// <param name="cols"> experiment columns used to calculate _dataColumns.</param>
        /// <param name="wavelengths"> experiment wavelengths used to calculate _wavelengths.</param>
        /// <returns>Returns true if successful, otherwise false.</returns>
        public bool CreatePlateModelEndpointDataFromTimeFormat(string inputText, int rows, int cols, int wavelengths)
        {
            // mReadType is not set here, so the parse runs under whatever read type is already
            // stored. That is Unknown on a fresh instance, and then the switch below leaves
            // success false.
            ClearWellMeasurements();
            return CreatePlateModelFromTimeFormat(inputText, rows, cols, wavelengths, 1);
        }

        /// <summary>
        /// CreatePlateModelKineticDataFromTimeFormat takes in inputText, rows, columns, wavelengths, and time points of the
        /// kinetic experiment and creates a multidimensional array of well measurements, contained in mWellMeasurements.
        /// </summary>
        /// <param name="inputText"> input text from clipboard.</param>
        /// <param name="rows"> experiment rows used to calculate _dataRows.</param>
        /// <param name="cols"> experiment columns used to calculate _dataColumns.</param>
        /// <param name="wavelengths"> experiment wavelengths used to calculate _wavelengths.</param>
        /// <param name="timePoints"> experiment time points used to calculate _timePoints.</param>
        /// <returns>Returns true if successful, otherwise false.</returns>
        public bool CreatePlateModelKineticDataFromTimeFormat(string inputText, int rows, int cols, int wavelengths, int timePoints)
        {
            ClearWellMeasurements();
            mReadType = ReadType.Kinetic;
            // mAvailableTimePoints is only incremented while the time-format text is scanned, so
            // it has to be reset here. Otherwise a second paste would count its rows on top of the
            // first paste's rows.
            mAvailableTimePoints = 0;
            return CreatePlateModelFromTimeFormat(inputText, rows, cols, wavelengths, timePoints);
        }

        /// <summary>
        /// CreatePlateModelSpectrumDataFromTimeFormat takes in inputText, rows, columns, and wavelengths of the spectrum
        /// experiment and creates a multidimensional array of well measurements, contained in mWellMeasurements.
        /// </summary>
        /// <param name="inputText"> input text from clipboard.</param>
        /// <param name="rows"> experiment rows used to calculate _dataRows.</param>
        /// <param name="cols"> experiment columns used to calculate _dataColumns.</param>
        /// <param name="wavelengths"> experiment wavelengths used to calculate _wavelengths.</param>
        /// <returns>Returns true if successful, otherwise false.</returns>
        public bool CreatePlateModelSpectrumDataFromTimeFormat(string inputText, int rows, int cols, int wavelengths)
        {
            ClearWellMeasurements();
            mReadType = ReadType.Spectrum;
            return CreatePlateModelFromTimeFormat(inputText, rows, cols, wavelengths, 1);
        }

        /// <summary>
        /// CreatePlateModelKineticData takes in inputText, rows, columns, wavelengths, and time points of the
        /// kinetic experiment and creates a multidimensional array of well measurements, contained in mWellMeasurements.
        /// </summary>
        /// <param name="inputText"> input text from clipboard.</param>
        /// <param name="rows"> experiment rows used to calculate _dataRows.</param>
        /// <param name="cols"> experiment columns used to calculate _dataColumns.</param>
        /// <param name="wavelengths"> experiment wavelengths used to calculate _wavelengths.</param>
        /// <param name="timePoints"> experiment time points used to calculate _timePoints.</param>
        /// <returns>Returns true if successful, otherwise false.</returns>
        public bool CreatePlateModelKineticData(string inputText, int rows, int cols, int wavelengths, int timePoints)
        {
            ClearWellMeasurements();
            mReadType = ReadType.Kinetic;
            // Tries the plain grid layout first, then falls back to the time-format layout when
            // the dimensions or the parse do not fit.
            MakeClipboardStringsFromClipboardText(inputText);
            if (ValidateKineticDimensions(rows, cols, wavelengths, timePoints))
            {
                // init well measurements
                InitializeMeasurementStruct(rows, cols, wavelengths, timePoints);
                if (CreateModelKinetic(timePoints, wavelengths, rows, cols))
                {
                    return true;
                }
            }

            // This fallback clears the model again and re-reads the same text as time-format data.
            return CreatePlateModelKineticDataFromTimeFormat(inputText, rows, cols, wavelengths, timePoints);
        }

        /// <summary>
        /// CreatePlateModelEndpointData takes in inputText, rows, columns, and wavelengths of the endpoint
        /// experiment and creates a multidimensional array of well measurements, contained in mWellMeasurements.
        /// </summary>
        /// <param name="inputText"> input text from clipboard.</param>
        /// <param name="rows"> experiment rows used to calculate _dataRows.</param>
        /// <param name="cols"> experiment columns used to calculate _dataColumns.</param>
        /// <param name="wavelengths"> experiment wavelengths used to calculate _wavelengths.</param>
        /// <param name="timePoints"> experiment time points used to calculate _timePoints.</param>
        /// <returns>Returns true if successful, otherwise false.</returns>
        public bool CreatePlateModelEndpointData(string inputText, int rows, int cols, int wavelengths, int timePoints)
        {
            ClearWellMeasurements();
            mReadType = ReadType.Endpoint;
            MakeClipboardStringsFromClipboardText(inputText);
            if (ValidateEndpointsDimensions(rows, cols, wavelengths))
            {
                // init well measurements
                InitializeMeasurementStruct(rows, cols, wavelengths, timePoints);
                if (CreateModelEndpoints())
                {
                    return true;
                }
            }

            // On fallback the read type stays Endpoint.
            return CreatePlateModelEndpointDataFromTimeFormat(inputText, rows, cols, wavelengths);
        }

        /// <summary>
        /// Create the Data Model for Kinetic Experiments form delimited data. This should be called from
        /// CreateDataModel.  It is an internal function and validates that all data is present before it parses.
        /// </summary>
        /// <returns>True if the data was sucessfully parsed and put into the data model, false otherwise.</returns>
        protected bool CreateModelKinetic(int timePoints, int wavelengths, int wRows, int wCols)
        {
            // Check to be sure that this is a kinetic read
            if (mReadType != ReadType.Kinetic)
            {
                return false;
            }

            // Each clipboard row after the headers is one time point. Its offset from the header
            // rows is the index into every well's list.
            for (int clipboardRow = mHeaderRows; clipboardRow < mClipboardRows; clipboardRow++)
            {
                int measurementIndex = clipboardRow - mHeaderRows;
                AssignKineticWellMeasurementStrings(wRows, wCols, measurementIndex);
            }

            return true;
        }

        /// <summary>
        /// CreateModelEndpoints is an internal function that is called from CreateModel.  This parses the clipboard
        /// string for endpoint experiments and sets the data model accordingly.
        /// </summary>
        /// <returns>True if successful, false if there are problmes.  The calling subroutine should call CreateModelFromText</returns>
        protected bool CreateModelEndpoints()
        {
            // Check to be sure that this is an endpoint read
            if (mReadType != ReadType.Endpoint)
            {
                return false;
            }
            
            // Columns per wavelength block, capped at the data columns plus one separator column.
            // For example, 26 clipboard columns over 2 wavelengths gives 13, capped to 13 when
            // mDataColumns is 12.
            int numColumns = mClipboardCols / mWavelengths;
            if (numColumns > mDataColumns + 1)
            {
                numColumns = mDataColumns + 1;
            }

            for (int clipboardRow = mHeaderRows; clipboardRow < mClipboardRows; clipboardRow++)
            {
                int measurementIndex = clipboardRow - mHeaderRows;
                // A single-row plate uses only the first data row and ignores any further
                // clipboard rows.
                if (mDataRows == 1 && measurementIndex >= mDataRows)
                {
                    continue;
                }

                string[] cellData = mClipboardMatrix[clipboardRow];
                // Each wavelength block spans mDataColumns plus one column, plus any extra header
                // columns. The total is clamped to the row's real length so that short rows are
                // not overrun.
                int expectedColumns = (mDataColumns + 1) * mWavelengths;
                if (mHeaderColumns > 1)
                {
                    expectedColumns += mHeaderColumns - 1;
                }
                if (expectedColumns > cellData.Length)
                {
                    expectedColumns = cellData.Length;
                }
                AssignWellMeasurementStrings(expectedColumns, numColumns, clipboardRow, measurementIndex);
            }

            return true;
        }

        /// <summary>
        /// Returns dataCol modulo wCols, computed by repeated subtraction. For example, 13 with
        /// wCols 12 gives 1.
        /// </summary>
        private int GetWellColumn(int dataCol, int wRows, int wCols)
        {
            int wellColumn = dataCol;
            while (wellColumn >= wCols)
            {
                wellColumn -= wCols;
            }

            return wellColumn;
        }

        /// <summary>
        /// Returns dataCol divided by wCols, so 13 with wCols 12 gives row 1. The two helpers
        /// together map a flat well index to (row, column).
        /// </summary>
        private int GetWellRow(int dataCol, int wRows, int wCols)
        {
            int wellColumn = dataCol;
            int wellRow = 0;
            while (wellColumn >= wCols)
            {
                wellColumn -= wCols;
                wellRow++;
            }

            return wellRow;
        }

        private void AssignKineticWellMeasurementStrings(int wRows, int wCols, int rowIndex)
        {
            const int colunmIndex = 0;
            // The loop variable walks wells in row-major order, not wavelengths. Only the first
            // block of wRows*wCols columns is read.
            for (int wavelength = 0; wavelength < wRows * wCols; wavelength++)
            {
                int wellRow = GetWellRow(wavelength, wRows, wCols);
                int wellCol = GetWellColumn(wavelength, wRows, wCols);
                int colOffset = mHeaderColumns + colunmIndex * wRows * wCols;
                int measurementValueIndex = wavelength + colOffset;
                
                string[] cellData = mClipboardMatrix[rowIndex + mHeaderRows];
                // A missing trailing cell is treated as empty, and an empty cell parses to a NaN
                // measurement, not an error.
                string measurementString = (measurementValueIndex < cellData.Length) ? cellData[measurementValueIndex].Trim() : "";

                Measurement measurement = ConvertStringToMeasurement(measurementString);
                if (measurement == null)
                {
                    DataContainsNaNAndErrors = true;
                    mWellMeasurementStrings[wellRow, wellCol][rowIndex] = measurementString;
                }
                else
                {
                    // The time is taken from the first cell when it reads "h:m:s". A malformed
                    // time part throws rather than returning false.
                    string[] timeString = cellData[0].Split(':');
                    if (timeString.Length == 3)
                    {
                        TimeSpan time = new TimeSpan(Convert.ToInt32(timeString[0]), Convert.ToInt32(timeString[1]), Convert.ToInt32(timeString[2]));
                        measurement.Time = time.TotalSeconds;
                    }
                    mWellMeasurements[wellRow, wellCol][rowIndex] = measurement;
                }
            }
        }

        /// <summary>
        /// AssignWellMeasurementStrings assigns the strings from the clipboard to the 2d measurement arrays.
        /// </summary>
        /// <param name="expectedColumns"></param>
        /// <param name="actualNumberOfColumnsPerWavelength"></param>
        /// <param name="row"></param>
        /// <param name="rowIndex"></param>
        private void AssignWellMeasurementStrings(int expectedColumns, int actualNumberOfColumnsPerWavelength, int row, int rowIndex)
        {
            int wavelength = 0;
            for (int column = mHeaderColumns; column < expectedColumns; column++)
            {
                // Each wavelength block starts mHeaderColumns + wavelength*blockWidth columns in.
                // Once the column index reaches mDataColumns the separator is skipped and the next
                // wavelength begins.
                int colOffset = mHeaderColumns + wavelength * actualNumberOfColumnsPerWavelength;
                int colunmIndex = column - colOffset;
                if (colunmIndex >= mDataColumns)
                {
                    wavelength++;
                    continue;
                }
                if (mDataColumns == 1 && colunmIndex >= mDataColumns)
                {
                    continue;
                }

                string measurementString = mClipboardMatrix[row][column].Trim();
                Measurement measurement = ConvertStringToMeasurement(measurementString);

                if (measurement == null)
                {
                    DataContainsNaNAndErrors = true;
                    mWellMeasurementStrings[rowIndex, colunmIndex][wavelength] = measurementString;
                }
                else
                {
                    mWellMeasurements[rowIndex, colunmIndex][wavelength] = measurement;
                }
            }
        }
        
        /// <summary>
        /// CreatePlateModelFromTimeFormat is for paste from plate view and Excel interoperability.
        /// </summary>
        /// <param name="inputText"></param>
        /// <param name="rows"></param>
        /// <param name="cols"></param>
        /// <param name="wavelengths"></param>
        /// <param name="timePoints"></param>
        /// <returns></returns>
        private bool CreatePlateModelFromTimeFormat(string inputText, int rows, int cols, int wavelengths, int timePoints)
        {
            // FP data has its own layout with paired value A and value B rows, so it takes a
            // separate path.
            if (mReadMode == ReadMode.FluorescencePolarization)
            {
                return CreateFPPlateModelFromTimeFormat(inputText, rows, cols, wavelengths, timePoints);
            }

            mTimePoints = timePoints;
            
            bool success = false;
            if(!MakeClipboardStringsFromTimeFormatText(inputText))
            {
                return false;
            }

            if (ValidateTimeFormatDimensions(mReadType, rows, cols, wavelengths, timePoints))
            {
                InitializeMeasurementStruct(rows, cols, wavelengths, timePoints);

                switch (mReadType)
                {
                    case ReadType.Endpoint:
                    case ReadType.Kinetic:
                    case ReadType.WellScan:
                        // Endpoint and well scan reads share the kinetic time-format layout. An
                        // endpoint is treated as a single time point.
                        success = CreateModelKineticDataFromTimeFormat();
                        break;

                    case ReadType.Spectrum:
                        success = CreateModelSpectrumDataFromTimeFormat();
                        break;
                    // An Unknown read type leaves success false.
                    default:
                        break;
                }
            }

            return success;
        }

        /// <summary>
        /// Create the Data Model for Kinetic Experiments form time formatted delimited data. This should be called from
        /// CreateDataModel.  It is an internal function and validates that all data is present before it parses.
        /// </summary>
        /// <returns>True if the data was sucessfully parsed and put into the data model, false otherwise.</returns>
        protected bool CreateModelKineticDataFromTimeFormat()
        {
            if (mReadType == ReadType.Spectrum)
            {
                return false;
            }
            
            if (!CheckKineticClipboardMatrixDataLines())
            {
                return false;
            }
            for (int row = 0; row < mDataRows; row++)
            {
                for (int column = 0; column < mDataColumns; column++)
                {
                    // Parse data
                    int colOffset = mHeaderColumns + GetWellIndex(row, column);
                    for (int w = 0; w < mWavelengths; w++)
                    {
                        for (int tp = 0; tp < mAvailableTimePoints && tp < mTimePoints; tp++)
                        {
                            // Kinetic blocks are stacked per wavelength. Each block holds
                            // mAvailableTimePoints rows plus one separator row.
                            int rowOffset = GetClipboardRowIndex(tp, w);
                            int modelIndex = GetKineticMeasurementIndex(tp, w);

                            // The well index selects the column. For example, row 1, column 2 on a
                            // 12-column plate is 14 + 2 header columns = 16.
                            string measurementString = mClipboardMatrix[rowOffset][colOffset].Trim();
                            Measurement measurement = ConvertStringToMeasurement(measurementString);

                            if (measurement == null)
                            {
                                DataContainsNaNAndErrors = true;
                                mWellMeasurementStrings[row, column][modelIndex] = measurementString;
                            }
                            else
                            {
                                mWellMeasurements[row, column][modelIndex] = measurement;
                            }
                        }
                    }
                }
            }

            return true;
        }

        private bool CheckKineticClipboardMatrixDataLines()
        {
            // Requires mTimePoints rows plus a separator for every wavelength, below the header
            // rows. For example, 2 wavelengths with 5 time points and 3 header rows need 15 rows.
            int minClipboardRows = mWavelengths * (mTimePoints + 1) + mHeaderRows;
            if (mClipboardMatrix.Length < minClipboardRows)
            {
                return false;
            }

            int minClipboardCols = mDataRows * mDataColumns + mHeaderColumns;
            // Checks the widths of the rows the parse will read, using the same row index the
            // parse uses.
            for (int timePoint = 0; timePoint < mTimePoints; timePoint++)
            {
                for (int wavelength = 0; wavelength < mWavelengths; wavelength++)
                {
                    int rowOffset = GetClipboardRowIndex(timePoint, wavelength);
                    if (mClipboardMatrix[rowOffset].Length < minClipboardCols)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// GetWellIndexReturns the well index that contains the array of measurements for each spectral index *timeIndez to get specfics.
        /// </summary>
        /// <param name="row"> row input</param>
        /// <param name="column"> column input</param>
        /// <returns>Well index. The index to the multidimensional wellmeasurement array. can be used to get measurement well of timePoint *spectralIndex..</returns>
        protected int GetWellIndex(int row, int column)
        {
            return (row * mDataColumns) + column;
        }

        /// <summary>
        /// GetKineticMeasurementIndex - for kinetic measurements, gets the index of a measurement given a time and wavelength index.
        /// </summary>
        /// <param name="timeIndex">Time Index.</param>
        /// <param name="spectralIndex">Wavelength Index.</param>
        /// <returns>kinetic measurement index.</returns>
        public int GetKineticMeasurementIndex(int timeIndex, int spectralIndex)
        {
            return (spectralIndex * mTimePoints) + timeIndex;
        }

        /// <summary>
        /// GetClipboardRowIndex gets the row offset of a measurement set in the clipboard using an index to that set.
        /// </summary>
        /// <param name="timeIndex"> time point index.</param>
        /// <param name="spectralIndex">spetral index.</param>
        /// <returns>Clipboard row index.</returns>
        protected int GetClipboardRowIndex(int timeIndex, int spectralIndex)
        {
            // For example, 10 available time points with 3 header rows put wavelength 1, time 0 at
            // row 3 + 11 = 14.
            return mHeaderRows + (spectralIndex * (mAvailableTimePoints + 1)) + timeIndex;
        }

        /// <summary>
        /// Create the Data Model for Spectrum Experiments form time formatted delimited data. This should be called from
        /// CreatePlateModelSpectrumDataFromTimeFormat.  It is an internal function and validates that all data is present before it parses.
        /// </summary>
        /// <returns>True if the data was sucessfully parsed and put into the data model, false otherwise.</returns>
        protected bool CreateModelSpectrumDataFromTimeFormat()
        {
            // Check to be sure that this is a spectrum read
            if (mReadType != ReadType.Spectrum)
            {
                return false;
            }
            if (!CheckSpectrumClipboardMatrixDimensions())
            {
                return false;
            }

            // Parse data
            for (int row = 0; row < mDataRows; row++)
            {
                for (int column = 0; column < mDataColumns; column++)
                {
                    int colOffset = GetWellIndex(row, column) + mHeaderColumns;
                    for (int wavelength = 0; wavelength < mWavelengths; wavelength++)
                    {
                        // Spectrum data has one clipboard row per wavelength, with wells across
                        // the columns.
                        string measurementString = mClipboardMatrix[wavelength + mHeaderRows][colOffset].Trim();
                        Measurement measurement = ConvertStringToMeasurement(measurementString);
                        if (measurement == null)
                        {
                            DataContainsNaNAndErrors = true;
                            mWellMeasurementStrings[row, column][wavelength] = measurementString;
                        }
                        else
                        {
                            mWellMeasurements[row, column][wavelength] = measurement;
                        }
                    }
                }
            }

            return true;
        }

        private bool CheckSpectrumClipboardMatrixDimensions()
        {
            if (mClipboardMatrix.Length < mWavelengths + mHeaderRows)
            {
                return false;
            }
            
            int minClipboardCols = mDataRows * mDataColumns + mHeaderColumns;
            // This width check covers mTimePoints*mWavelengths rows. A spectrum passes 1 time
            // point, so that equals the wavelength row count checked above.
            int minClipboardRows = mTimePoints * mWavelengths;
            for (int timeIndex = mHeaderRows; timeIndex < minClipboardRows + mHeaderRows; timeIndex++)
            {
                if (mClipboardMatrix[timeIndex].Length < minClipboardCols)
                {
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Converts a string to measurements. e.g.. ">3.5" is the input string, it will return the value 3.5
        /// </summary>
        /// <param name="valueString">measurement string.</param>
        /// <returns>measurement value.</returns>
        protected Measurement ConvertStringToMeasurement(string valueString)
        {
            // An empty cell yields a Measurement with its default value. Only a non-empty string
            // that does not parse returns null.
            if (string.IsNullOrEmpty(valueString))
            {
                return new Measurement();
            }

            try
            {
                double valueDouble = 0.0;
                // NumberStyles.Float accepts a sign, a decimal point, an exponent and surrounding
                // whitespace, but not thousands separators.
                if (Double.TryParse(valueString, System.Globalization.NumberStyles.Float, ConvertCulture, out valueDouble))
                {
                    Measurement measurement = new Measurement();
                    measurement.Value = valueDouble;
                    return measurement;
                }
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {

            }
            return null;
        }

        private bool AreIndexesValid(int rowIndex, int colIndex, int measurementIndex)
        {
            // Only upper bounds are checked. measurementIndex is compared against the total of
            // time points times wavelengths.
            if (rowIndex < mDataRows && colIndex < mDataColumns && measurementIndex < mTotalMeasurements)
            {
                return true;
            }

            return false;
        }

        private bool AreIndexesValid(int rowIndex, int colIndex, int spectralIndex, int timeIndex)
        {
            if (rowIndex < mDataRows && colIndex < mDataColumns && spectralIndex < mWavelengths && timeIndex < mTimePoints)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Initializes the well measurements
        /// </summary>
        /// <param name="rows"></param>
        /// <param name="cols"></param>
        /// <param name="wavelengths"></param>
        /// <param name="timePoints"></param>
        protected void InitializeMeasurementStruct(int rows, int cols, int wavelengths, int timePoints)
        {
            mDataRows = rows;
            mDataColumns = cols;
            mWavelengths = wavelengths;
            // A time point count of 0 means the count found while scanning the clipboard is used.
            mTimePoints = (timePoints == 0) ? mAvailableTimePoints : timePoints;
            if (mDataColumns == 1 && mClipboardMatrix.Length > 2)
            {
                // A single-column request takes its width from clipboard row 2 minus 3 columns.
                // That is only done when there are at least three clipboard rows.
                mDataColumns = mClipboardMatrix[2].Length - 3;
            }
            InitializeMeasurementStruct();
            InitializeMeasurementStrings(ref mWellMeasurementStrings);
        }

        /// <summary>
        /// Initializes well measurement struct based on member variables
        /// </summary>
        protected void InitializeMeasurementStruct()
        {
            // Each well's list holds every (wavelength, time) pair. For example, 2 wavelengths
            // with 5 time points gives 10 entries.
            int wellTimePoints = mTimePoints * mWavelengths;
            mTotalMeasurements = wellTimePoints;
            mWellMeasurements = new List<Measurement>[mDataRows, mDataColumns];

            for (int row = 0; row < mDataRows; row++)
            {
                for (int column = 0; column < mDataColumns; column++)
                {
                    mWellMeasurements[row, column] = new List<Measurement>();
                    for (int timePoint = 0; timePoint < wellTimePoints; timePoint++)
                    {
                        mWellMeasurements[row, column].Add(new Measurement());
                    }
                }
            }
        }

        protected void InitializeMeasurementStrings(ref List<string>[,] wellMeasurementStrings)
        {
            int wellTimePoints = mTimePoints * mWavelengths;
            wellMeasurementStrings = new List<string>[mDataRows, mDataColumns];

            for (int row = 0; row < mDataRows; row++)
            {
                for (int column = 0; column < mDataColumns; column++)
                {
                    wellMeasurementStrings[row, column] = new List<string>();
                    for (int timePoint = 0; timePoint < wellTimePoints; timePoint++)
                    {
                        // Every slot starts as "NaN". This text is returned for any cell that
                        // never received a parse failure string.
                        wellMeasurementStrings[row, column].Add("NaN");
                    }
                }
            }
        }

        /// <summary>
        /// CreateFPPlateModelFromTimeFormat creates the FP Plate based on a new export format.  
        /// </summary>
        /// <param name="inputText"></param>
        /// <param name="rows"></param>
        /// <param name="cols"></param>
        /// <param name="wavelengths"></param>
        /// <param name="timePoints"></param>
        /// <returns></returns>
        private bool CreateFPPlateModelFromTimeFormat(string inputText, int rows, int cols, int wavelengths, int timePoints)
        {
            // initialize
            mHeaderRows = 3;
            // The FP export always has 3 header rows and 2 header columns, so no dimension
            // detection is done.
            mHeaderColumns = 2;
            mDataRows = rows;
            mDataColumns = cols;
            mTimePoints = timePoints;

            if (!MakeClipboardStringsFromTimeFormatText(inputText))
            {
                return false;
            }

            InitializeMeasurementStruct(rows, cols, wavelengths, timePoints);
            // Value B gets its own string grid. It has the same shape and is initialized after the
            // main grids, so it uses their dimensions.
            InitializeMeasurementStrings(ref mWellMeasurementStringsValueB);
            return CreateModelFPKineticDataFromTimeFormat();
        }

        /// <summary>
        /// CreateModelFPKineticDataFromTimeFormat creates the FP data model from time formatted data.
        /// </summary>
        /// <returns></returns>
        protected bool CreateModelFPKineticDataFromTimeFormat()
        {
            // Check to be sure that this is not a spectrum read
            if (mReadType == ReadType.Spectrum)
            {
                return false;
            }

            if (!CheckFPKineticClipboardMatrixDataLines())
            {
                return false;
            }

            // Non-endpoint FP reads put two columns per well, so the well index is doubled.
            // Endpoint reads have one column per well.
            int rowDifference = (mReadType == ReadType.Endpoint) ? 1 : 2;
            for (int row = 0; row < mDataRows; row++)
            {
                for (int column = 0; column < mDataColumns; column++)
                {
                    int colOffset = mHeaderColumns + rowDifference * GetWellIndex(row, column);
                    for (int w = 0; w < mWavelengths; w++)
                    {
                        for (int tp = 0; tp < mTimePoints; tp++)
                        {
                            int rowOffset = GetFPClipboardRowIndex(tp, w);
                            int modelIndex = GetKineticMeasurementIndex(tp, w);
                            string measurementString = mClipboardMatrix[rowOffset][colOffset].Trim();
                            // The value B row sits mTimePoints + 2 rows below value A. It is read
                            // at the same column.
                            string measurementStringValueB = mClipboardMatrix[rowOffset + mTimePoints + 2][colOffset].Trim();
                            Measurement measurement = ConvertStringToMeasurement(measurementString);
                            Measurement measurementValueB = ConvertStringToMeasurement(measurementStringValueB);
                            if (measurement == null)
                            {
                                DataContainsNaNAndErrors = true;
                                mWellMeasurementStrings[row, column][modelIndex] = measurementString;
                            }
                            else
                            {
                                // in this case its shares the measurementList indexing so we measurement but set valueB
                                mWellMeasurements[row, column][modelIndex] = measurement;
                            }

                            // for FP for example, while measurements emission at index modelIndex will hold both measurements for emission and valueBemission
                            // measurements at GetKineticMeasurementIndex(tp, 1) will hold both for excitation and valueBexcitation
                            // of the same index.
                            if (measurementValueB == null)
                            {
                                DataContainsNaNAndErrors = true;
                                mWellMeasurementStringsValueB[row, column][modelIndex] = measurementStringValueB;
                            }
                            else if (mWellMeasurements[row, column][modelIndex] != null)
                            {
                                // Value B is merged into the same Measurement as value A, so a
                                // single list entry carries both values.
                                mWellMeasurements[row, column][modelIndex].ValueB = measurementValueB.Value;
                            }
                            else
                            {
                                mWellMeasurements[row, column][modelIndex] = new Measurement() { ValueB = measurementValueB.Value };
                            }
                        }
                    }
                }
            }

            return true;
        }

        private bool CheckFPKineticClipboardMatrixDataLines()
        {
            // for FP, there are two rows per time point.
            int minClipboardRows = 2 * (mWavelengths * (mTimePoints + 1));
            // Beyond the doubled blocks, this allows one extra row per wavelength plus the header
            // rows. For example, 1 wavelength with 3 time points gives 2*4 + 1 + 3 = 12 rows.
            minClipboardRows += mWavelengths + mHeaderRows;
            if (mClipboardMatrix.Length < minClipboardRows)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// GetFPClipboardRowIndex just finds the index of the row in the clipboard matrix based on time index and spectral index
        /// </summary>
        /// <param name="timeIndex"> time point index.</param>
        /// <param name="spectralIndex">spetral index.</param>
        /// <returns>Clipboard row index.</returns>
        protected int GetFPClipboardRowIndex(int timeIndex, int spectralIndex)
        {
            // For FP experiments
            // Relative index relative to index of first measurement read, assumes that indices oreder the row numbers.
            // meaning we should always know that after header rows ranging init the clipboard matrix,
            // we will get two repeating rows of number of time points unique measurements for value A and then two rows of number of time points
            // for Value B.
            // That is for every ((2 * interval) + 3) it will add 1, hence we mutliply time by 2, add 3(time to skip two header rows and ms)
            // There are two header rows inbetween hence the 2 * interval and then for every editable field and row that has t(time) data, it adds one.
            int intervalBetween = (2 * mTimePoints) + 3;
            return timeIndex + mHeaderRows + (spectralIndex * intervalBetween);
        }

        /// <summary>
        /// Make clipboard string array copy the entire clipboard to another structure. Clip board text is taken as the last resort of data.
        /// </summary>
        protected void MakeClipboardStringsFromClipboardText(string clipboardText)
        {
            // Splitting on "\n" only leaves any "\r" inside cells. Trimming each cell later
            // removes it.
            string[] clipboardRow = clipboardText.TrimEnd().Split(new char[] { '\n' });
            mClipboardRows = 0;
            mClipboardCols = 0;
            mClipboardMatrix = new string[clipboardRow.Length][];
            for (int row = 0; row < clipboardRow.Length; row++)
            {
                // Blank lines are dropped only before the first data row. Blank lines in between
                // are kept as rows with a single empty cell.
                if (string.IsNullOrEmpty(clipboardRow[row].Trim()) && mClipboardRows <= 0) 
                {
                    continue;
                }

                mClipboardMatrix[mClipboardRows] = clipboardRow[row].Split(new char[] { '\t' });
                mClipboardCols = (mClipboardCols > mClipboardMatrix[mClipboardRows].Length) ? mClipboardCols : mClipboardMatrix[mClipboardRows].Length;
                mClipboardRows++;
            }
        }

        protected bool MakeClipboardStringsFromTimeFormatText(string clipboardText)
        {
            string[] clipboardRow = clipboardText.TrimEnd().Split(new char[] { '\n' });
            // Time-format text needs at least three lines, because rows 1 and 2 are read below.
            if (clipboardRow.Length < 3)
            {
                return false;
            }
            mClipboardMatrix = new string[clipboardRow.Length][];

            for (int row = 0; row < clipboardRow.Length; row++)
            {
                mClipboardMatrix[row] = clipboardRow[row].Split(new char[] { '\t' });
            }

            // Time-format data is recognized by a row 1 wider than 20 columns. Otherwise the row
            // and column counts stay 0, and the later dimension check fails.
            if (mClipboardMatrix[1].Length > 20)
            {
                mClipboardRows = mClipboardMatrix.Length;
                mClipboardCols = mClipboardMatrix[2].Length;
            }
            else
            {
                mClipboardRows = 0;
                mClipboardCols = 0;
            }

            // Kinetic time points are counted from row 3 until the first blank line. Other read
            // types use the requested count.
            if (mReadType == ReadType.Kinetic && clipboardRow.Length > 3)
            {
                for (int row = 3; row < clipboardRow.Length; row++)
                {
                    if (string.IsNullOrEmpty(clipboardRow[row].Trim()))
                    {
                        break;
                    }
                    mAvailableTimePoints++;
                }
            }
            else
            {
                mAvailableTimePoints = mTimePoints;
            }
            return true;
        }

        /// <summary>
        /// Validates the dimensions of the clipboard.
        /// </summary>
        /// <param name="rows">rows.</param>
        /// <param name="cols">columns.</param>
        /// <param name="wavelengths">wavelengths.</param>
        /// <param name="timepoints">timepoints.</param>
        /// <returns></returns>
        protected bool ValidateKineticDimensions(int rows, int cols, int wavelengths, int timepoints)
        {
            if (mReadType != ReadType.Kinetic)
            {
                return false;
            }

            if (mClipboardRows < timepoints)
            {
                return false;
            }

            // there should be expected values such as labels so the clipboard columns should be greater than rows * cols 
            // the clipboard cols should be multiplied by the product of rows and columns
            if (mClipboardCols < cols * rows)
            {
                return false;
            }

            // Whatever rows exceed the time points are headers, and at most one header row is
            // allowed.
            mHeaderRows = mClipboardRows - timepoints;
            // For example, 97 columns with 1 wavelength on an 8x12 plate leaves 1 header column.
            mHeaderColumns = mClipboardCols / wavelengths - cols * rows;
            int temp = 1;

            //special case for synergy neo in 8 rows, one can have selected 2 columns or 1 column.
            if (mHeaderRows == 1 && mClipboardMatrix[0].Length > 1 && mClipboardMatrix[0][1].StartsWith("Temp", StringComparison.Ordinal))
            {
                mHeaderColumns = 2;
                temp = 2;
            }

            if (mHeaderColumns < 0 || mHeaderColumns > temp || mHeaderRows > 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates that the clipboard dimensions are proper, this is stated by that there should be atleast as many rows as cols, those checktype well becsuse ot the stated
        /// columns and rows, And that the columns and rows of the clipboard should be more than some modifying factor that depends on the clipboard and wavelengths.
        /// </summary>
        /// <param name="rows"></param>
        /// <param name="cols"></param>
        /// <param name="wavelengths"></param>
        /// <returns></returns>
        protected bool ValidateEndpointsDimensions(int rows, int cols, int wavelengths)
        {
            if (mReadType != ReadType.Endpoint)
            {
                return false;
            }

            if (mClipboardRows < rows)
            {
                return false;
            }

            if (mClipboardCols < cols)
            {
                return false;
            }
            // mDataRows and mDataColumns still hold the previous model's size at this point. The
            // 1x1 branch therefore depends on the last parse, not on this request.
            if (mDataRows == 1 && mDataColumns == 1)
            {
                mHeaderRows = (mClipboardRows > 1 && mClipboardRows != rows) ? 1 : 0;
                mHeaderColumns = (mClipboardCols > 1 && mClipboardCols != cols) ? 1 : 0;
            }
            else
            {
                mHeaderRows = mClipboardRows - rows;
                // Header columns per wavelength block. The check below rejects negative counts and
                // counts above the allowed number.
                mHeaderColumns = (mClipboardCols / wavelengths) - cols;
            }
            
            
            int temp = 1;
            if (mHeaderRows == 1 && mClipboardMatrix[0].Length > 1 && mClipboardMatrix[0][1].StartsWith("Temp", StringComparison.Ordinal)) // special case for synergy neo in 8 rows, those one can have selected 2 columns or 1 column.
            {
                mHeaderColumns = 2;
                temp = 2;
            }

            if (mHeaderColumns < 0 || mHeaderColumns > temp || mHeaderRows > 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the time format from clipboard
        /// </summary>
        /// <param name="rows"></param>
        /// <param name="cols"></param>
        /// <param name="wavelengths"></param>
        /// <param name="readType"></param>
        /// <param name="timePoints"></param>
        /// <returns></returns>
        protected bool ValidateTimeFormatDimensions(ReadType readType, int rows, int cols, int wavelengths, int timePoints)
        {
            if (mReadType != readType)
            {
                return false;
            }

            // This repeats the width test from the time-format read, so any row 1 of 20 columns or
            // fewer is rejected.
            if (mClipboardMatrix[1].Length < 21)
            {
                return false;
            }

            int minExpectedClipboardRows;
            if (readType == ReadType.Spectrum)
            {
                // A spectrum needs the 3 header rows, one row per wavelength and one separator
                // row.
                minExpectedClipboardRows = wavelengths + 1 + 3;
            }
            else
            {
                minExpectedClipboardRows = wavelengths * (timePoints + 1) + 3;
            }

            if (mClipboardRows < minExpectedClipboardRows)
            {
                return false;
            }

            if (mClipboardCols < rows * cols + 2)
            {
                return false;
            }

            mHeaderRows = 3;
            mHeaderColumns = 2;
            return true;
        }

        /// <summary>
        /// Clears the well measurements.
        /// </summary>
        protected void ClearWellMeasurements()
        {
            // The string grids are not cleared. They are replaced only when the struct is
            // initialized again.
            mWellMeasurements = null;
            DataContainsNaNAndErrors = false;
        }

        protected enum ReadMode
        {
            Absorbance,
            FluorescencePolarization
        }

        protected enum ReadType
        {
            Endpoint,
            Kinetic,
            Spectrum,
            WellScan,
            Unknown
        }

        protected int mWavelengths = 1;
        protected int mTimePoints = 1;

        private List<Measurement>[,] mWellMeasurements;
        private List<string>[,] mWellMeasurementStrings;
        private List<string>[,] mWellMeasurementStringsValueB;
        protected string[][] mClipboardMatrix;
        protected int mHeaderRows;
        protected int mHeaderColumns;
        protected int mDataRows;
        protected int mDataColumns;
        protected int mClipboardRows;
        protected int mClipboardCols;
        /// <summary>
        /// This is a count that is only ever incremented, so callers must reset it before
        /// re-reading kinetic text.
        /// </summary>
        protected int mAvailableTimePoints; //for endpoints and for kinectics
        int mTotalMeasurements;
        private ReadMode mReadMode;
        protected ReadType mReadType;
    }
}
