/*
 * Implements plate data access by casting the plate section's native pointer to a sample container
 * section and passing it to the shared native calls. Calls that concern a single well take
 * zero-based row and column indices, and most also take kinetic (time) and spectral indices.
 * Getters copy native results into managed objects or arrays. Setters write straight into the
 * native section.
 */
using System;
using System.Runtime.InteropServices;

namespace DocumentModelWrapper
{
    /// <summary>
    /// The data-access members of IPlateDataAccess and ISampleContainer, over the same native
    /// plate section and sample container calls as the other members.
    /// </summary>
    public unsafe partial class PlateSection
    {
        #region Dimensions

        public UInt16 GetNumRows()
        {
            return Module1.GetPlateSectionRows(mModelObject);
        }

        public UInt16 GetNumCols()
        {
            return Module1.GetPlateSectionColumns(mModelObject);
        }

        /// <summary>
        /// Kinetic samples are the column count of the well's numerical data, as for cuvettes.
        /// </summary>
        public UInt16 GetNumKineticSamples(UInt16 rowIndex, UInt16 colIndex)
        {
            // Looks up the well's cell, then its numerical data, and returns the column count of
            // that data.
            return Module1.GetNumericalWellColumns(Module1.GetPlateNumericalDataCopy(Module1.GetPlateSectionCell(mModelObject, rowIndex, colIndex)));
        }

        /// <summary>
        /// Spectral samples are the row count of the well's numerical data.
        /// </summary>
        public UInt16 GetNumSpectralSamples(UInt16 rowIndex, UInt16 colIndex)
        {
            // Uses the same cell and numerical-data lookup as GetNumKineticSamples, but returns
            // the row count.
            return Module1.GetNumericalWellRows(Module1.GetPlateNumericalDataCopy(Module1.GetPlateSectionCell(mModelObject, rowIndex, colIndex)));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool WellIndicesInvalid(UInt16 rowIndex, UInt16 colIndex)
        {
            // A row equal to GetNumRows is already out of range because the indices are
            // zero-based. For example, on an 8 by 12 plate, row 8 or column 12 is rejected.
            return rowIndex >= this.GetNumRows() || colIndex >= this.GetNumCols();
        }

        #endregion

        #region ISampleContainer Members

        public virtual WellLocation[] GetBlankLocations()
        {
            // The plate section pointer is reused as its sample container base so that plates and
            // cuvette sets can share one blank list.
            return Module1.CopyBlankLocations((SampleModel.CSampleContainerSection*)mModelObject);
        }

        public virtual void SetBlank(UInt16 firstRowIndex, UInt16 firstColIndex, UInt16 lastRowIndex, UInt16 lastColIndex)
        {
            Module1.SetSampleContainerBlankRange((SampleModel.CSampleContainerSection*)mModelObject, firstRowIndex, firstColIndex, lastRowIndex, lastColIndex);
        }

        public virtual void SetBlank(UInt16 rowIndex, UInt16 colIndex)
        {
            Module1.SetSampleContainerBlank((SampleModel.CSampleContainerSection*)mModelObject, rowIndex, colIndex);
        }

        public virtual Measurement GetPlateBlankAverageMeasurement(UInt16 kineticIndex, UInt16 spectralIndex)
        {
            SampleModel.Measurement average;
            // The average is written into a stack struct. Measurement is then built from that
            // struct's address before this method returns, so it is read while the struct is still
            // valid.
            Module1.GetSampleContainerBlankAverage((SampleModel.CSampleContainerSection*)mModelObject, kineticIndex, spectralIndex, &average);
            return new Measurement(&average);
        }

        public virtual Measurement GetMeasurement(UInt16 rowIndex, UInt16 colIndex, UInt16 kineticIndex, UInt16 spectralIndex)
        {
            return new Measurement(Module1.GetSampleContainerMeasurement((SampleModel.CSampleContainerSection*)mModelObject, rowIndex, colIndex, kineticIndex, spectralIndex));
        }

        #endregion

        #region IPlateOrCuvetteDataAccess Members

        public virtual Double GetTemperatureSetPoint()
        {
            return Module1.GetSampleContainerTemperatureSetPoint((SampleModel.CSampleContainerSection*)mModelObject);
        }

        public virtual void SetTemperatureSetPoint(Double temperature)
        {
            Module1.SetSampleContainerTemperatureSetPoint((SampleModel.CSampleContainerSection*)mModelObject, temperature);
        }

        public virtual string GetReadStartTime()
        {
            return Module1.GetSampleContainerReadStartTime((SampleModel.CSampleContainerSection*)mModelObject);
        }

        public virtual void SetReadStartTime(string readStartTime)
        {
            Module1.SetSampleContainerReadStartTime((SampleModel.CSampleContainerSection*)mModelObject, readStartTime);
        }

        public virtual string GetReadByUserName()
        {
            return Module1.GetSampleContainerReadByUserName((SampleModel.CSampleContainerSection*)mModelObject);
        }

        public virtual void SetReadByUserName(string userName)
        {
            Module1.SetSampleContainerReadByUserName((SampleModel.CSampleContainerSection*)mModelObject, userName);
        }

        public virtual Double GetCurrentTimePoint()
        {
            return Module1.GetSampleContainerCurrentTime((SampleModel.CSampleContainerSection*)mModelObject);
        }

        public virtual int GetNumPointsRead(UInt16 rowIndex, UInt16 colIndex)
        {
            // The native count is narrowed to int to match the interface's return type.
            return (int)Module1.GetPlateSectionCellCount(mModelObject, rowIndex, colIndex);
        }

        public virtual void EraseUnreadData()
        {
            Module1.ErasePlateSectionUnreadData(mModelObject);
        }

        public virtual Double[] GetWavelengthCombinationReduced(UInt16 rowIndex, UInt16 colIndex)
        {
            // The native vector of wavelength combinations for the well is copied into a new
            // managed array, so changing the array does not change the section.
            return Module1.CopyToDoubleArray(Module1.GetPlateSectionWavelengthCombinations(mModelObject, rowIndex, colIndex));
        }

        /// <summary>
        /// False when the section holds no number property of this key.
        /// </summary>
        public virtual bool GetProperty(string key, out Double value)
        {
            // The value starts at 0 and is passed by address, so the native call can fill it. The
            // out parameter is always assigned, whatever the lookup returns.
            Double result = 0;
            bool found = Module1.GetSampleContainerProperty((SampleModel.CSampleContainerSection*)mModelObject, key, &result);
            value = result;
            return found;
        }

        public virtual void SetProperty(string key, string value)
        {
            Module1.SetSampleContainerProperty((SampleModel.CSampleContainerSection*)mModelObject, key, value);
        }

        public virtual void SetProperty(string key, [MarshalAs(UnmanagedType.U1)] bool value)
        {
            Module1.SetSampleContainerProperty((SampleModel.CSampleContainerSection*)mModelObject, key, value);
        }

        public virtual void SetProperty(string key, Double value)
        {
            Module1.SetSampleContainerProperty((SampleModel.CSampleContainerSection*)mModelObject, key, value);
        }

        #endregion

        #region IPlateDataAccess Members

        /// <summary>
        /// Stores one value of an external data type (see GetExternalMeasurementDataTypes) for a
        /// well and time sample; false when the native side does not know the data type.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SetMeasurement(UInt16 rowIndex, UInt16 colIndex, UInt16 timeIndex, String datatype, Double value)
        {
            // The data type is passed by name, and the native side resolves it against the types
            // set through SetExternalMeasurementDataTypes.
            return Module1.SetPlateSectionExternalMeasurement(mModelObject, rowIndex, colIndex, timeIndex, datatype, value);
        }

        public virtual void SetExternalMeasurementDataTypes(String[] datatypes)
        {
            // Replaces the list of external data type names for the plate section.
            // GetExternalMeasurementIndexForDataType searches the list returned by
            // GetExternalMeasurementDataTypes.
            Module1.SetPlateSectionExternalDataTypes(mModelObject, datatypes);
        }

        /// <summary>
        /// The position of the data type in GetExternalMeasurementDataTypes, or -1 if it is not
        /// there.
        /// </summary>
        public virtual int GetExternalMeasurementIndexForDataType(String datatype)
        {
            // Array.IndexOf on strings uses default string equality, so the match is exact and
            // case-sensitive. For example, "od" does not match "OD".
            return Array.IndexOf(this.GetExternalMeasurementDataTypes(), datatype);
        }

        public virtual Double[] GetRawExternalMeasurements(UInt16 rowIndex, UInt16 colIndex)
        {
            // Each call copies all of the well's external values, one per data type, into a fresh
            // array.
            return Module1.CopyToDoubleArray(Module1.GetPlateSectionExternalMeasurements(mModelObject, rowIndex, colIndex));
        }

        public virtual Double GetRawExternalMeasurement(UInt16 rowIndex, UInt16 colIndex, Int32 dataTypeIndex)
        {
            // The whole array is copied just to read one entry. An index outside 0 to Length-1,
            // for example -1 from a failed type lookup, throws IndexOutOfRangeException.
            return this.GetRawExternalMeasurements(rowIndex, colIndex)[dataTypeIndex];
        }

        public virtual void SetTimeOrigin(UInt16 rowIndex, UInt16 colIndex, UInt16 spectralIndex, Double timeOrigin)
        {
            // The origin is set on the time point for one spectral index of the well.
            Module1.SetTimePointValue(Module1.GetSampleContainerTimeAt((SampleModel.CSampleContainerSection*)mModelObject, rowIndex, colIndex, spectralIndex), timeOrigin);
        }

        public virtual void SetTimeReference(UInt16 rowIndex, UInt16 colIndex, Double timeReference)
        {
            // The reference is set on the well's own time point, with no spectral index, unlike
            // SetTimeOrigin.
            Module1.SetTimePointValue(Module1.GetSampleContainerTime((SampleModel.CSampleContainerSection*)mModelObject, rowIndex, colIndex), timeReference);
        }

        #endregion
    }
}
