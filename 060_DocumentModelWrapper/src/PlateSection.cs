using System;
using System.Collections.Generic;

using System.Runtime.InteropServices;

namespace DocumentModelWrapper
{
    public unsafe partial class PlateSection : PlateSection2, DocumentModelInterface.IPlateDataAccess, ISampleContainer, ICalculator
    {
        /// <summary>
        /// The native plate section is passed on to the base class; this wrapper adds only the list
        /// of wells read on the managed side.
        /// </summary>
        public unsafe PlateSection(SampleModel.CPlateSection* inPlateSection) : base(inPlateSection)
        {
        }

        #region ISampleContainer Members

        /// <summary>
        /// Clears all masks from all measurements.
        /// </summary>
        public void ClearMasks()
        {
            Module1.ClearSampleContainer((SampleModel.CSampleContainerSection*)mModelObject);
        }

        #endregion
        
        // Wrapper member functions
        /// <summary>
        /// Defines the plate dimensions and resets the list of wells read.
        /// NOTE: This function does NOT set the number of wells sampled; that must be set by calling
        /// SetNumPointsRead(nn) for each applicable well after calling SetDimensions or
        /// InitializeNumericalWellData.
        /// </summary>
        /// <param name="numberRows">the number of rows this plate section will contain</param>
        /// <param name="numberCols">the number of columns this plate section will contain</param>
        public virtual void SetDimensions(UInt16 numberRows, UInt16 numberCols)
        {
            // The list of wells read is replaced both before and after the native resize, so it
            // starts empty once the new dimensions are in place; callers must mark wells read
            // again.
            this.wellsRead = new List<WellLocation>();

            // Only the row and column counts change here; the points read per well stay unset
            // until SetNumPointsRead is called for each well.
            Module1.SwapPlateSectionCells(mModelObject, numberRows, numberCols);

            this.wellsRead = new List<WellLocation>();
        }

        /// <summary>
        /// Sets the actual number of measured points, given the position of the specified well.
        /// a "point" is not necessarily a wavelength or time point.
        /// </summary>
        /// <param name="rowIndex"> Well row number</param>
        /// <param name="colIndex"> well column number</param>
        /// <param name="pointsRead"> Number of points read</param>
        public virtual void SetNumPointsRead(UInt16 rowIndex, UInt16 colIndex, int pointsRead)
        {
            // Wrapper methods for setting number of points read
            Module1.SetPlateSectionCellCount(mModelObject, rowIndex, colIndex, (UInt32)pointsRead);
        }

        /// <summary>
        /// Sets the actual number of measured points.
        /// a "point" is not necessarily a wavelength or time point.
        /// </summary>
        public virtual void SetNumPointsRead(int pointsRead)
        {
            // Wrapper methods for setting number of points read
            Module1.SetPlateSectionCount(mModelObject, (UInt32)pointsRead);
        }

        /// <summary>
        /// Initializes the numerical well data with the number of measurements that will be stored
        /// as a function of time and wavelength, and resets the list of wells read.
        /// </summary>
        /// <param name="numberTimeSamples">number of time samples</param>
        /// <param name="numberSpectralSamples">number of spectral samples</param>
        /// <param name="timeInterval">in seconds, used with constant time intervals to interpolate between measurements</param> 
        public virtual void InitializeNumericalWellData(UInt16 numberTimeSamples, UInt16 numberSpectralSamples, double timeInterval)
        {
            // The list of wells read is emptied before the native data is re-sized, so no well
            // stays marked as read against the new, empty data.
            this.wellsRead = new List<WellLocation>();

            Module1.SetPlateSectionCellValue(mModelObject, numberTimeSamples, numberSpectralSamples, timeInterval);
        }

        /// <summary>
        /// Initializes the numerical well data without a time interval.
        /// </summary>
        /// <param name="numberTimeSamples">Time samples</param>
        /// <param name="numberSpectralSamples">Spectral samples</param>
        public virtual void InitializeNumericalWellData(UInt16 numberTimeSamples, UInt16 numberSpectralSamples)
        {
            this.wellsRead = new List<WellLocation>();

            Module1.ResetPlateSectionCell(mModelObject, numberTimeSamples, numberSpectralSamples);
        }

        /// <summary>
        /// Initializes the numerical well data with default sizes.
        /// </summary>
        public void InitializeNumericalWellData()
        {
            this.wellsRead = new List<WellLocation>();

            Module1.ResetPlateSection(mModelObject);
        }

        /// <summary>
        /// Initializes the numerical well data together with the path check data.
        /// </summary>
        /// <param name="numberTimeSamples">Time samples</param>
        /// <param name="numberSpectralSamples">Spectral samples</param>
        public virtual void InitializeNumericalWellDataWithPathCheck(UInt16 numberTimeSamples, UInt16 numberSpectralSamples)
        {
            this.wellsRead = new List<WellLocation>();

            Module1.ClearPlateSectionCell(mModelObject,
                numberTimeSamples,
                numberSpectralSamples);
        }

        /// <summary>
        /// Extends the numerical well data to a new total number of time samples
        /// (which includes any previously read samples)
        /// </summary>
        /// <param name="numberTimeSamples">new number of time samples for each well </param>
        public virtual void ExtendNumericalWellData(UInt16 numberTimeSamples)
        {
            // This grows the time axis to the given total, which includes samples already read;
            // the list of wells read is kept as it is.
            Module1.RemovePlateSectionRow(mModelObject, numberTimeSamples);
        }

        /// <summary>
        /// Returns Measurement Value from Data Reduction or Dual Wavelength
        /// </summary>
        /// <param name="rowIndex">row of the well</param>
        /// <param name="colIndex">column of the well</param>
        /// <returns>double</returns>
        public virtual Double GetReducedMeasurementValue(UInt16 rowIndex, UInt16 colIndex)
        {
            // The well is checked before the native call, so an out-of-range row or column throws
            // here.
            if (WellIndicesInvalid(rowIndex, colIndex))
            {
                throw new GALRARIX.ExceptionLogging.SMPCustomException();
            }

            return Module1.GetPlateSectionCellValue(mModelObject, rowIndex, colIndex);

        }

        /// <summary>
        /// Sets a measurement value of the plate section, using the specified array location
        /// </summary>
        /// <param name="rowIndex">row of the well</param>
        /// <param name="colIndex">column of the well</param>
        /// <param name="timeIndex">index of the kinetic sample</param>
        /// <param name="spectralIndex">index of the spectral sample</param>
        /// <param name="value">actual value of data, which can be optical density or intensity, depending on dataIsFP</param>
        /// <param name="valueB">only used for dual wavelength reads</param>
        virtual public void SetMeasurement(UInt16 rowIndex, UInt16 colIndex, UInt16 timeIndex, UInt16 spectralIndex, Double value, Double valueB)
        {
            // Time and spectral indices are checked against the sizes stored for this well, so the
            // data must be initialized before any value is set.
            if (IndicesInvalid(rowIndex, colIndex, timeIndex, spectralIndex))
            {
                throw new GALRARIX.ExceptionLogging.SMPCustomException();
            }

            Module1.SetPlateSectionRegion(mModelObject, rowIndex, colIndex, timeIndex, spectralIndex, value, valueB);
        }

        /// <summary>
        /// This overload also stores the sample time, after the same index checks.
        /// </summary>
        virtual public void SetMeasurement(UInt16 rowIndex, UInt16 colIndex, UInt16 timeIndex, UInt16 spectralIndex, Double value, Double valueB, Double time)
        {
            if (IndicesInvalid(rowIndex, colIndex, timeIndex, spectralIndex))
            {
                throw new GALRARIX.ExceptionLogging.SMPCustomException();
            }

            Module1.SetPlateSectionRegionWithScale(mModelObject, rowIndex, colIndex, timeIndex, spectralIndex, value, valueB, time);
        }

        /// <summary>
        /// This overload also stores a second time and the temperature, after the same index
        /// checks.
        /// </summary>
        virtual public void SetMeasurement(UInt16 rowIndex, UInt16 colIndex, UInt16 timeIndex, UInt16 spectralIndex, Double value, Double valueB, Double time, Double timeB, float temperature)
        {
            if (IndicesInvalid(rowIndex, colIndex, timeIndex, spectralIndex))
            {
                throw new GALRARIX.ExceptionLogging.SMPCustomException();
            }

            Module1.SetPlateSectionRegionDetailed(mModelObject, rowIndex, colIndex, timeIndex, spectralIndex, value, valueB, time, timeB, temperature);
        }

        virtual public string[] GetExternalMeasurementDataTypes()
        {
            // The native list of labels is converted into managed strings before it is returned.
            var unmanagedStrings = Module1.GetPlateSectionHandler(mModelObject);
            string[] secondaryMeasurementDataLabels = Module1.ConvertToStringArray(unmanagedStrings);
            return secondaryMeasurementDataLabels;
        }

        #region WellRead Tracking

        /// <summary>
        /// Saves a list of the wells that have been read.
        /// </summary>
        List<WellLocation> wellsRead;

        public void InitWellsRead()
        {
            this.wellsRead = new List<WellLocation>();
        }

        /// <summary>
        /// While the list is null, calls to this method do nothing, so marks are lost until
        /// InitWellsRead or one of the initialize methods has run.
        /// </summary>
        public virtual void Set_IsWellRead(UInt16 rowIndex, UInt16 colIndex, [MarshalAs(UnmanagedType.U1)] Boolean isRead)
        {
            if (this.wellsRead != null)
            {
                // WellLocation is compared with Contains and Remove, so the lookup relies on its
                // equality.
                WellLocation targetWell = new WellLocation(rowIndex, colIndex);

                if (isRead)
                {
                    if (!this.wellsRead.Contains(targetWell))
                    {
                        this.wellsRead.Add(targetWell);
                    }
                }
                else
                {
                    if (this.wellsRead.Contains(targetWell))
                    {
                        this.wellsRead.Remove(targetWell);
                    }
                }
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean Get_IsWellRead(UInt16 rowIndex, UInt16 colIndex)
        {
            // When the list is null, every well reads as not read.
            Boolean wellIsRead = false;

            if (this.wellsRead != null)
            {
                WellLocation targetWell = new WellLocation(rowIndex, colIndex);

                wellIsRead = (this.wellsRead.Contains(targetWell));
            }

            return wellIsRead;
        }

        #endregion // WellRead Tracking
        // Other ISampleContainer methods
        public float GetMeanTemperature()
        {
            return Module1.GetPlateSectionAverage(mModelObject);
        }

        #region Time Calibration

        /// <summary>
        /// Get the time origin of the specified well and spectral sample.
        /// </summary>
        public virtual Double GetTimeOrigin(UInt16 rowIndex, UInt16 colIndex, UInt16 spectralIndex)
        {
            SampleModel.CTimePoint* timeOrigin = Module1.GetSampleContainerTimeAt((SampleModel.CSampleContainerSection*)mModelObject, rowIndex, colIndex, spectralIndex);
            return Module1.GetTimePointValue(timeOrigin);
        }

        /// <summary>
        /// The kinetic index marks which measurement becomes the time reference for this well.
        /// </summary>
        public virtual void RecordTimeReference(UInt16 rowIndex, UInt16 colIndex, UInt16 kineticIndex)
        {
            Module1.ClearSampleContainerCell((SampleModel.CSampleContainerSection*)mModelObject, rowIndex, colIndex, kineticIndex);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean RecordTimeOffset(UInt16 rowIndex, UInt16 colIndex)
        {
            return Module1.HasSampleContainerCell((SampleModel.CSampleContainerSection*)mModelObject, rowIndex, colIndex);
        }

        public virtual void ApplyTimeOffset(UInt16 rowIndex, UInt16 colIndex, UInt16 kineticIndex, UInt16 spectralIndex)
        {
            Module1.SetSampleContainerBlock((SampleModel.CSampleContainerSection*)mModelObject, rowIndex, colIndex, kineticIndex, spectralIndex);
        }

        public virtual UInt16 GetTimeReferenceIndex(UInt16 rowIndex, UInt16 colIndex)
        {
            return Module1.GetSampleContainerCell((SampleModel.CSampleContainerSection*)mModelObject, rowIndex, colIndex);
        }

        public virtual void SetTimeReferenceIndex(UInt16 rowIndex, UInt16 colIndex, UInt16 timeReferenceIndex)
        {
            Module1.SetSampleContainerCell((SampleModel.CSampleContainerSection*)mModelObject, rowIndex, colIndex, timeReferenceIndex);
        }
        
        /// <summary>
        /// The native time reference and offset data are copied from the given section into this
        /// one; the argument must not be null.
        /// </summary>
        public virtual void SetTimeReferenceAndOffset(PlateSection plateSection)
        {
            Module1.CopyPlateSection(mModelObject, plateSection.mModelObject);
        }

        public virtual Double GetTimeReference(UInt16 rowIndex, UInt16 colIndex)
        {
            SampleModel.CTimePoint* time = Module1.GetSampleContainerTime((SampleModel.CSampleContainerSection*)mModelObject, rowIndex, colIndex);
            return Module1.GetTimePointValue(time);
        }
        #endregion

        public void SetPathCheckMinimum(Double pathCheckMinimumLimit)
        {
            Module1.SetPlateSectionScale(mModelObject, pathCheckMinimumLimit);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetIsPathCheckDataGood(UInt16 rowIndex, UInt16 colIndex, UInt16 timeIndex)
        {
            return Module1.IsPlateSectionCellSet(mModelObject, rowIndex, colIndex, timeIndex);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean GetDataTimed()
        {
            return Module1.IsSampleContainerHidden((SampleModel.CSampleContainerSection*)mModelObject);
        }

        public virtual void SetDataTimed([MarshalAs(UnmanagedType.U1)] Boolean value)
        {
            Module1.SetSampleContainerHidden((SampleModel.CSampleContainerSection*)mModelObject, value);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean GetTimeIntervalIsConstant()
        {
            return Module1.IsSampleContainerSelected((SampleModel.CSampleContainerSection*)mModelObject);
        }

        public virtual void SetTimeIntervalIsConstant([MarshalAs(UnmanagedType.U1)] Boolean value)
        {
            Module1.SetSampleContainerSelected((SampleModel.CSampleContainerSection*)mModelObject, value);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean GetDataSpectral()
        {
            return Module1.IsSampleContainerEnabled((SampleModel.CSampleContainerSection*)mModelObject);
        }

        public virtual void SetDataSpectral([MarshalAs(UnmanagedType.U1)] Boolean value)
        {
            Module1.SetSampleContainerEnabled((SampleModel.CSampleContainerSection*)mModelObject, value);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean GetDataIsFP()
        {
            return Module1.IsSampleContainerLocked((SampleModel.CSampleContainerSection*)mModelObject);
        }

        public virtual void SetDataIsFP([MarshalAs(UnmanagedType.U1)] Boolean value)
        {
            Module1.SetSampleContainerLocked((SampleModel.CSampleContainerSection*)mModelObject, value);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean GetDataIsWellScan()
        {
            return Module1.IsSampleContainerVisible((SampleModel.CSampleContainerSection*)mModelObject);
        }

        public virtual void SetDataIsWellScan([MarshalAs(UnmanagedType.U1)] Boolean value)
        {
            Module1.SetSampleContainerVisible((SampleModel.CSampleContainerSection*)mModelObject, value);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean GetDataIsDualRead()
        {
            return Module1.IsSampleContainerFlagSet((SampleModel.CSampleContainerSection*)mModelObject);
        }

        public virtual void SetDataIsDualRead([MarshalAs(UnmanagedType.U1)] Boolean value)
        {
            Module1.SetSampleContainerFlag((SampleModel.CSampleContainerSection*)mModelObject, value);
        }

        public virtual Double GetTimeInterval()
        {
            return Module1.GetSampleContainerScale((SampleModel.CSampleContainerSection*)mModelObject);
        }

        public virtual void SetTimeInterval(Double value)
        {
            Module1.SetSampleContainerScale((SampleModel.CSampleContainerSection*)mModelObject, value);
        }

        // Getters and setters for pathcheck settings
        public int GetNumberOfPathCheckSpectralSamples()
        {
            return Module1.GetPlateSectionCount(mModelObject);
        }

        public virtual void SetPathCheckWavelengthConstants(Double wavelength900, Double wavelength998)
        {
            Module1.SetPlateSectionRange(mModelObject, wavelength900, wavelength998);
        }

        public Double GetPathCheckWavelength900Constant()
        {
            return Module1.GetPlateSectionOffset(mModelObject);
        }

        public Double GetPathCheckWavelength998Constant()
        {
            return Module1.GetPlateSectionScale(mModelObject);
        }

        public virtual unsafe SampleModel.CSampleContainerSection* GetSampleContainerSection( )
        {
	        return (SampleModel.CSampleContainerSection*) mModelObject;
        }

        #region ISampleContainer Members

        public virtual void ClearBlanks()
        {
            Module1.ResetSampleContainer((SampleModel.CSampleContainerSection*)mModelObject);
        }

        public virtual void MeasurementUpdate(Int32 index)
        {
            Module1.SetSampleContainerCount((SampleModel.CSampleContainerSection*)mModelObject, index);
        }

        public virtual void MeasurementUpdate()
        {
            Module1.ResetSampleContainerCount((SampleModel.CSampleContainerSection*)mModelObject);
        }

        public virtual void ClearProperties()
        {
            Module1.RefreshSampleContainer((SampleModel.CSampleContainerSection*)mModelObject);
        }

        #endregion


        #region ICalculator Members

        public virtual SampleModel.CCalculator* GetCalculator()
        {
            SampleModel.CPlateSection* container = this.mModelObject;
            // The calculator is stored 204 bytes into the native object; this pointer arithmetic
            // depends on the native layout staying the same.
            SampleModel.CCalculator* plateSectionCalc = (container != null) ? (SampleModel.CCalculator*)((Byte*)container + 204) : null;
            return plateSectionCalc;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CalculationChanged()
        {
            // The change flag is the byte at offset 210 of the native object; any value other than
            // zero counts as changed.
            return *((Byte*)this.mModelObject + 210) != 0;
        }

        public virtual void ClearCalculationChanged()
        {
            *((sbyte*)((Byte*)this.mModelObject + 210)) = 0;
        }

        #endregion

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsCircular()
        {
            // The byte at offset 209 of the native object holds this flag; a non-zero value means
            // true.
            return (*((Byte*)(this.mModelObject) + 209)) != 0;
        }

        public virtual int GetHighestSetMeasurementIndex(UInt16 rowIndex, UInt16 colIndex)
        {
            return (int)Module1.GetPlateSectionIndex(mModelObject, rowIndex, colIndex);
        }

        #region private methods
        [return: MarshalAs(UnmanagedType.U1)]
        private bool IndicesInvalid( UInt16 rowIndex, UInt16 colIndex, UInt16 kineticIndex, UInt16 spectralIndex)
        {
            // The three checks short-circuit, so the per-well sample counts are read only after
            // the well indices pass.
            return (WellIndicesInvalid(rowIndex, colIndex) ||
                    kineticIndex >= this.GetNumKineticSamples(rowIndex, colIndex) ||
                    spectralIndex >= this.GetNumSpectralSamples(rowIndex, colIndex));
        }
        
        #endregion

    }
}
