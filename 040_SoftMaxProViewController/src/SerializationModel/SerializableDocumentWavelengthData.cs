/*
 * Moves one wavelength's measurement data between a plate or cuvette set and a
 * SerializableDocumentWavelengthDataInfo record, in both directions. On save, the plate overload
 * flattens each well's value and time into row-major arrays, adding B-channel and external values
 * when the reader settings call for them. The cuvette save overload stores one value per cuvette
 * and a single time and temperature. On load, the plate overload hands those arrays back to the
 * plate in one call. The cuvette load methods rebuild a measurement per cuvette through a shared
 * loop that takes the setter as a delegate. The wrapped record is the only state, and the load
 * methods expect its arrays to be sized for the same number of wells or cuvettes.
 */
using SoftMaxPro.DataPersistence;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public class SerializableDocumentWavelengthData
    {
        /// <summary>
        /// Record that every method reads or writes; it is supplied by the caller and is never
        /// replaced.
        /// </summary>
        private readonly SerializableDocumentWavelengthDataInfo mData;

        public SerializableDocumentWavelengthData(SerializableDocumentWavelengthDataInfo data)
        {
            mData = data;
        }

        #region Public Methods

        /// <summary>
        /// Fills the record from one wavelength at one time point of a plate. serializeForExport
        /// picks processed measurements (GetMeasurement) over raw ones (GetMeasurementRaw). Every
        /// per-well array is rows*columns long and indexed through GetWellIndex.
        /// </summary>
        internal void CopyToSerializableProperties(int wavelengthIndex, int columns, int rows,
            PlateCloneViewModel plateClone, int timeIndex, bool serializeForExport)
        {
            mData.WavelengthIndex = wavelengthIndex;

            /*
             * The constructor of SerializableDocumentWavelengthDataInfo sets its mMeasurementValues = null, so
             * we need to allocate one for ourselves, sized for the entire plate.  Organized as an 1-D array,
             * indexed like mWellData, but without the wavelength dimension.
             */
            var arraySize = columns * rows;
            mData.MeasurementValues = new double[arraySize];

            RowColumnBase firstWell = plateClone.CurrentReaderSettings.FirstWell;
            // Temperature here, and TimeValue at the end, are read once from the reader settings'
            // first well and stand for the whole plate at this wavelength and time index.
            mData.Temperature = plateClone.GetMeasurementTemperature((ushort)firstWell.RowIndex, (ushort)firstWell.ColumnIndex,
                (ushort)timeIndex, (ushort)mData.WavelengthIndex);
            //PDT #603431, TFS #30194 -> dual read type has the same requirement of transferring active reader settings as polarization
            var nonMaxlineReader = plateClone.CurrentReaderSettings as INonMaxlineReaderSetting;
            // The B value and B time arrays are allocated and filled only when the settings report
            // fluorescence polarization or the reader is a dual read type; otherwise this method
            // leaves them untouched.
            bool isDualReadType =  nonMaxlineReader != null && nonMaxlineReader.IsDualReadType;

            //Experiment for TFS #157
            ReaderDictionary readerSettingDictionary = plateClone.CurrentReaderSettings.GetReaderDictionary();
            bool serializeMeasurementDataB = readerSettingDictionary.FindBoolItem("IsFluorescencePolarization")
                                           | isDualReadType;
            if (serializeMeasurementDataB)
            {
                mData.MeasurementValueB = new double[arraySize];
                mData.MeasurementTimeB = new double[arraySize];
            }

            // When the settings call for external measurements and the plate reports their data
            // types, NumberExternalValues is the count of types and the array gets that many slots
            // per well; for example, 96 wells with 2 types gives 192 slots.
            if (ReaderSettingsHelper.IsConfiguredForExternalMeasurements(plateClone.CurrentReaderSettings))
            {
                string[] extValueDescrips = plateClone.ModelPlateSection.GetExternalMeasurementDataTypes();
                if (extValueDescrips != null)
                {
                    mData.NumberExternalValues = extValueDescrips.Length;
                    var sizeOfExArray = arraySize * mData.NumberExternalValues;
                    mData.ExternalMeasurementValues = new double[sizeOfExArray];
                }
            }

            mData.MeasurementTime = new double[arraySize];
            
            for (int row = 0; row < rows; row++)
            {
                for (int col = 0; col < columns; col++)
                {
                    int wellIndex = GetWellIndex(col, row, columns);

                    // Measurement lookups take row, column, time and wavelength in that order,
                    // each narrowed to ushort.
                    var measurement = serializeForExport ? 
                        plateClone.GetMeasurement((ushort)row, (ushort)col, (ushort)timeIndex, (ushort)mData.WavelengthIndex) :
                        plateClone.GetMeasurementRaw((ushort)row, (ushort)col, (ushort)timeIndex, (ushort)mData.WavelengthIndex);
                    mData.MeasurementValues[wellIndex] = measurement.mValue;
                    if (serializeMeasurementDataB)
                    {
                        mData.MeasurementValueB[wellIndex] = measurement.mValueB;
                        mData.MeasurementTimeB[wellIndex] = measurement.mTimeB;
                    }
                    mData.MeasurementTime[wellIndex] = measurement.mTime;

                    // External values for a well are copied only when the plate returns a
                    // non-empty array. The loop reads NumberExternalValues entries from it, so
                    // that array must hold at least that many. Well 15 with 2 values fills slots
                    // 30 and 31.
                    if (ReaderSettingsHelper.IsConfiguredForExternalMeasurements(plateClone.CurrentReaderSettings))
                    {
                        double[] extValues = plateClone.GetRawExternalMeasurements(row, col);
                        if (extValues != null && extValues.Length > 0)
                        {
                            for (int i = 0; i < mData.NumberExternalValues; i++)
                            {
                                mData.ExternalMeasurementValues[wellIndex * mData.NumberExternalValues + i] = extValues[i];
                            }
                        }
                    }


                }
            }

            mData.TimeValue = plateClone.GetMeasurementTime((ushort)firstWell.RowIndex, (ushort)firstWell.ColumnIndex,
                (ushort) timeIndex, (ushort) wavelengthIndex);

        }


        /// <summary>
        /// Cuvette counterpart of the plate overload that stores only the primary value per
        /// cuvette. The value comes from raw data when valueType is Data and from the reference
        /// reading for any other value type. Time and temperature are kept as single values, not
        /// arrays.
        /// </summary>
        internal void CopyToSerializableProperties(int wavelengthIndex, int numberCuvettes, ValueType valueType, ICuvetteSection cuvetteSetSection, int timeIndex)
        {
            mData.WavelengthIndex = wavelengthIndex;
            mData.MeasurementValues = new double[numberCuvettes];

            double timeValue = double.NaN;
            float temperature = float.NaN;
            for (int cuvetteIndex = 0; cuvetteIndex < numberCuvettes; cuvetteIndex++)
            {
                DocumentModelWrapper.Measurement measurement;
                if (valueType == ValueType.Data)
                    measurement = cuvetteSetSection.GetMeasurementRaw((ushort)cuvetteIndex, (ushort)timeIndex, (ushort)mData.WavelengthIndex);
                else
                    measurement = cuvetteSetSection.GetMeasurementRef((ushort)cuvetteIndex, (ushort)timeIndex, (ushort)mData.WavelengthIndex);

                // TFS 50927
                double mtime = cuvetteSetSection.GetMeasurementTime((ushort)cuvetteIndex, (ushort)timeIndex, (ushort)wavelengthIndex);
                float mtemp = cuvetteSetSection.GetMeasurementTemperature((ushort)cuvetteIndex, (ushort)timeIndex, (ushort)wavelengthIndex);
                // Time and temperature are taken as a pair from the last cuvette whose time is not
                // NaN, and both stay NaN if every time is NaN. For three cuvettes with times NaN,
                // 5.0 and NaN, the record keeps cuvette 1's time and temperature.
                if (!double.IsNaN(mtime))
                {
                    timeValue = mtime;
                    temperature = mtemp;
                }

                mData.MeasurementValues[cuvetteIndex] = measurement.mValue;
            }
            mData.TimeValue = timeValue;
            mData.Temperature = temperature;
        }

        //note: this must be called after CopyFromDeserializedProperties(plateClone, ...) in the case 
        //that both a.b and AutoM data were saved, because the data would get double cleared
        internal void CopyRefValuesFromDeserializedProperties(CuvetteSetSection cuvetteSetSection, int timeIndex, int numberCuvettes, bool[] cuvettesHaveDataToSet)
        {
            // Restores reference readings rather than data readings; in every other way it matches
            // the data overload below.
            PopulateCuvetteWavelengthData(cuvetteSetSection, timeIndex, numberCuvettes, cuvettesHaveDataToSet, SetCuvetteMeasurementRefValue);
        }

        //note: this must be called after CopyFromDeserializedProperties(plateClone, ...) in the case 
        //that both a.b and AutoM data were saved, because the data would get double cleared
        internal void CopyFromDeserializedProperties(CuvetteSetSection cuvetteSetSection, int timeIndex, int numberCuvettes, bool[] cuvettesHaveDataToSet)
        {
           PopulateCuvetteWavelengthData(cuvetteSetSection, timeIndex, numberCuvettes, cuvettesHaveDataToSet, SetCuvetteMeasurementDataValue);
        }

        /// <summary>
        /// Writes the record back into the plate for one time index, using the wavelength stored in
        /// the record rather than a parameter; columns and rows are not read here.
        /// </summary>
        internal void CopyFromDeserializedProperties(PlateCloneViewModel plateClone, int timeIndex, int columns, int rows)
        {
            //PDT #603431, TFS #30194 -> dual read type has the same requirement of transferring active reader settings as polarization
            var nonMaxlineReader = plateClone.CurrentReaderSettings as INonMaxlineReaderSetting;
            bool isDualReadType =  nonMaxlineReader != null && nonMaxlineReader.IsDualReadType;

            //Experiment for TFS #157
            ReaderDictionary readerSettingDictionary = plateClone.CurrentReaderSettings.GetReaderDictionary();
            bool deSerializeMeasurementDataB = readerSettingDictionary.FindBoolItem("IsFluorescencePolarization")
                                             | isDualReadType;
            // The same polarization or dual-read test used on save picks the overload that also
            // receives the B value and B time arrays.
            if (deSerializeMeasurementDataB)
            {
                plateClone.SetMeasurementValuesForAllWells(
                    (ushort)timeIndex, (ushort)mData.WavelengthIndex,
                    mData.MeasurementValues, mData.MeasurementTime,
                    mData.MeasurementValueB, mData.MeasurementTimeB,
                    mData.Temperature);
            }
            else
            {
                //if serialized document is from older version, it only has point mode data for time, if from new version, it has full time array data
                if (mData.MeasurementTime != null)
                {
                    plateClone.SetMeasurementValuesForAllWells(
                        (ushort)timeIndex, (ushort)mData.WavelengthIndex,
                        mData.MeasurementValues, mData.MeasurementTime,
                        mData.Temperature);
                }
                else
                    plateClone.SetMeasurementValuesForAllWells(
                        (ushort)timeIndex, (ushort)mData.WavelengthIndex, 
                        mData.MeasurementValues, mData.TimeValue,
                        mData.Temperature);
            }


            // External values are restored only under the same external-measurement configuration
            // checked on save, with NumberExternalValues telling the plate how many values belong
            // to each well.
            if (ReaderSettingsHelper.IsConfiguredForExternalMeasurements(plateClone.CurrentReaderSettings))
            {
                plateClone.SetExternalMeasurementValuesForAllWells(mData.NumberExternalValues, mData.ExternalMeasurementValues);
            }

        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Setter signature shared by SetCuvetteMeasurementDataValue and
        /// SetCuvetteMeasurementRefValue, so one loop can restore either data or reference
        /// readings.
        /// </summary>
        private delegate void SetMeasurementValue(CuvetteSetSection cuvetteSetSection, int timeIndex, int cuvetteIndex, DocumentModelWrapper.Measurement measurement);
        /// <summary>
        /// Walks cuvettes 0 to numberCuvettes-1 and builds a measurement for each, but runs the
        /// setter only where cuvettesHaveDataToSet is true, so cuvettes flagged false keep what the
        /// section already holds. Both the flag array and MeasurementValues must have at least
        /// numberCuvettes entries.
        /// </summary>
        private void PopulateCuvetteWavelengthData(CuvetteSetSection cuvetteSetSection, int timeIndex, int numberCuvettes, bool[] cuvettesHaveDataToSet, SetMeasurementValue setMeasurementValue)
        {
            for (int cuvetteIndex = 0; cuvetteIndex < numberCuvettes; cuvetteIndex++)
            {
                DocumentModelWrapper.Measurement measurement = GetMeasurementForCuvette(cuvetteIndex);

                if (cuvettesHaveDataToSet[cuvetteIndex])
                {
                    setMeasurementValue(cuvetteSetSection, timeIndex, cuvetteIndex, measurement);
                }
            }
        }

        /// <summary>
        /// Stamps the record's single temperature onto the measurement before storing it as the
        /// data value at the record's wavelength.
        /// </summary>
        private void SetCuvetteMeasurementDataValue(CuvetteSetSection cuvetteSetSection, int timeIndex, int cuvetteIndex, DocumentModelWrapper.Measurement measurement)
        {
            measurement.mTemperature = mData.Temperature;

            cuvetteSetSection.SetMeasurementValue((ushort)cuvetteIndex, (ushort)timeIndex, (ushort)mData.WavelengthIndex, measurement);
        }

        /// <summary>
        /// Same as the data setter, but stores the measurement through SetMeasurementRefValue.
        /// </summary>
        private void SetCuvetteMeasurementRefValue(CuvetteSetSection cuvetteSetSection, int timeIndex, int cuvetteIndex, DocumentModelWrapper.Measurement measurement)
        {
            measurement.mTemperature = mData.Temperature;

            cuvetteSetSection.SetMeasurementRefValue((ushort)cuvetteIndex, (ushort)timeIndex, (ushort)mData.WavelengthIndex, measurement);
        }

        /// <summary>
        /// Pairs the cuvette's stored value with the record's one TimeValue, so every restored
        /// cuvette gets the same time.
        /// </summary>
        private DocumentModelWrapper.Measurement GetMeasurementForCuvette(int cuvetteIndex)
        {
            return new DocumentModelWrapper.Measurement(mData.MeasurementValues[cuvetteIndex], mData.TimeValue);
        }

        #endregion

        #region Static Helper Methods

        //Converts plate row/column to 1-D array index
        internal static int GetWellIndex(int columnIndex, int rowIndex, int columns)
        {
            // Row-major order: with 12 columns, row 1 column 3 maps to 1*12+3 = 15.
            return (rowIndex * columns) + columnIndex;
        }

        #endregion
    }
}
