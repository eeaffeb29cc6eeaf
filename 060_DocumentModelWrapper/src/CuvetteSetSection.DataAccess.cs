/*
 * Forwards the plate-or-cuvette and sample container members to native calls on the same
 * mModelObject. Calls named for the sample container take the pointer cast to
 * CSampleContainerSection*, while cuvette set calls take it as stored. Both views therefore work
 * on one native object and see each other's writes. Nothing here checks indices or keeps results
 * between calls; each member goes straight to the native side.
 */
using System;
using System.Runtime.InteropServices;

namespace DocumentModelWrapper
{
    /// <summary>
    /// The data-access members of ICuvetteDataAccess and ISampleContainer, over the same native
    /// cuvette set and sample container calls as the other members.
    /// </summary>
    public unsafe partial class CuvetteSetSection
    {
        #region ISampleContainer Members

        public virtual WellLocation[] GetBlankLocations()
        {
            return Module1.CopyBlankLocations((SampleModel.CSampleContainerSection*)mModelObject);
        }

        public virtual void SetBlank(UInt16 firstRowIndex, UInt16 firstColIndex, UInt16 lastRowIndex, UInt16 lastColIndex)
        {
            // Marks a rectangle of wells as blank, given by its first and last row and column; the
            // overload below passes a single row and column instead.
            Module1.SetSampleContainerBlankRange((SampleModel.CSampleContainerSection*)mModelObject, firstRowIndex, firstColIndex, lastRowIndex, lastColIndex);
        }

        public virtual void SetBlank(UInt16 rowIndex, UInt16 colIndex)
        {
            Module1.SetSampleContainerBlank((SampleModel.CSampleContainerSection*)mModelObject, rowIndex, colIndex);
        }

        public virtual Measurement GetPlateBlankAverageMeasurement(UInt16 kineticIndex, UInt16 spectralIndex)
        {
            SampleModel.Measurement average;
            Module1.GetSampleContainerBlankAverage((SampleModel.CSampleContainerSection*)mModelObject, kineticIndex, spectralIndex, &average);
            return new Measurement(&average);
        }

        public virtual Measurement GetMeasurement(UInt16 rowIndex, UInt16 colIndex, UInt16 kineticIndex, UInt16 spectralIndex)
        {
            // Here the native call's result is handed to Measurement directly, rather than filling
            // a local through its address as GetPlateBlankAverageMeasurement does.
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
            // The read start time travels as a string in both directions; nothing here parses it,
            // so its format is whatever the native side stores.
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
            // The current time point comes straight from the native container and has no setter
            // here.
            return Module1.GetSampleContainerCurrentTime((SampleModel.CSampleContainerSection*)mModelObject);
        }

        /// <summary>
        /// The cuvette set addresses its cuvettes by row and column as SetNumPointsRead does.
        /// </summary>
        public virtual int GetNumPointsRead(UInt16 rowIndex, UInt16 colIndex)
        {
            // The unsigned native count is cast to int to match the int return type.
            return (int)Module1.GetCuvetteSetCellUnsigned(mModelObject, rowIndex, colIndex);
        }

        public virtual void EraseUnreadData()
        {
            Module1.ResetCuvetteSetItems(mModelObject);
        }

        public virtual Double[] GetWavelengthCombinationReduced(UInt16 rowIndex, UInt16 colIndex)
        {
            // CopyToDoubleArray turns the native wavelength combinations for the cell into the
            // managed double array that is returned.
            return Module1.CopyToDoubleArray(Module1.GetCuvetteSetWavelengthCombinations(mModelObject, rowIndex, colIndex));
        }

        public virtual Double GetReducedMeasurementValue(UInt16 rowIndex, UInt16 colIndex)
        {
            return Module1.GetCuvetteSetCellValue(mModelObject, rowIndex, colIndex);
        }

        public virtual void SetProperty(string key, string value)
        {
            Module1.SetSampleContainerProperty((SampleModel.CSampleContainerSection*)mModelObject, key, value);
        }

        /// <summary>
        /// MarshalAs U1 marshals the bool as one byte. The three overloads let one key take a
        /// string, bool or double value, and the static type of the argument picks the overload; an
        /// int argument converts implicitly only to double, so it selects the double overload.
        /// </summary>
        public virtual void SetProperty(string key, [MarshalAs(UnmanagedType.U1)] bool value)
        {
            Module1.SetSampleContainerProperty((SampleModel.CSampleContainerSection*)mModelObject, key, value);
        }

        public virtual void SetProperty(string key, Double value)
        {
            Module1.SetSampleContainerProperty((SampleModel.CSampleContainerSection*)mModelObject, key, value);
        }

        #endregion

        #region ICuvetteDataAccess Members

        public virtual void InitializeNumericalWellData(UInt16 cuvetteIndex, UInt16 numberTimeSamples, UInt16 numberSpectralSamples)
        {
            // Prepares one cuvette with the given numbers of time and spectral samples; the
            // overload below does the same and also passes timeInterval to a separate native call.
            Module1.InitializeCuvetteData(mModelObject, cuvetteIndex, numberTimeSamples, numberSpectralSamples);
        }

        public virtual void InitializeNumericalWellData(UInt16 cuvetteIndex, UInt16 numberTimeSamples, UInt16 numberSpectralSamples, Double timeInterval)
        {
            Module1.InitializeCuvetteDataWithInterval(mModelObject, cuvetteIndex, numberTimeSamples, numberSpectralSamples, timeInterval);
        }

        /// <summary>
        /// Sizes the reference measurements, which are kept beside the sample measurements.
        /// </summary>
        public virtual void InitializeNumericalWellRef(UInt16 cuvetteIndex, UInt16 numberTimeSamples, UInt16 numberSpectralSamples)
        {
            Module1.InitializeCuvetteReference(mModelObject, cuvetteIndex, numberTimeSamples, numberSpectralSamples);
        }

        public virtual void SetMeasurement(UInt16 cuvetteIndex, UInt16 timeIndex, UInt16 spectralIndex, Double value, Double time, float temperature)
        {
            // Writes value, time and temperature together. The value-only overload reads the
            // stored measurement and calls this one with that measurement's time and temperature.
            Module1.SetCuvetteMeasurement(mModelObject, cuvetteIndex, timeIndex, spectralIndex, value, time, temperature);
        }

        public virtual void SetMeasurementRef(UInt16 cuvetteIndex, UInt16 timeIndex, UInt16 spectralIndex, Double value, Double time, float temperature)
        {
            // Does the same as SetMeasurement but on the reference measurement at the address,
            // which GetMeasurementRef reads back.
            Module1.SetCuvetteReferenceMeasurement(mModelObject, cuvetteIndex, timeIndex, spectralIndex, value, time, temperature);
        }

        #endregion
    }
}
