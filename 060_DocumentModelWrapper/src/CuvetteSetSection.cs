/*
 * Exposes one native cuvette-set section to managed callers through the cuvette data-access,
 * sample-container and calculator interfaces. Nearly every method forwards the stored pointer and
 * its arguments to a Module1 helper and performs no argument checks of its own. The
 * sample-container members reinterpret that same pointer as a sample-container section. The
 * calculator and flag accessors read fixed byte offsets of the native object directly. No managed
 * state is kept beyond the inherited pointer, so every read reflects the native object at the
 * moment of the call.
 */
using System;

using System.Runtime.InteropServices;

namespace DocumentModelWrapper
{
    public unsafe partial class CuvetteSetSection : ReferableCuvetteSetBase, DocumentModelInterface.ICuvetteDataAccess, ISampleContainer, ICalculator
    {
        /// <summary>
        /// Passes the native pointer up the chain to CuvetteSetModelBase, which stores it without
        /// taking ownership.
        /// </summary>
        public unsafe CuvetteSetSection(SampleModel.CCuvetteSetSection* inCuvetteSection) : base(inCuvetteSection)
        {
        }

        #region ICuvetteDataAccess Members

        /// <summary>
        /// Forwards the id to Module1 and returns its result unchanged; the U1 attribute marshals
        /// the bool as a single byte for native callers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe Boolean AddCuvette(UInt16 cuvetteId)
        {
            return Module1.HasCuvetteSetIndex(mModelObject, cuvetteId);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe Boolean InsertCuvette(UInt16 cuvetteIndex, UInt16 cuvetteId)
        {
            return Module1.HasCuvetteSetPair(mModelObject, cuvetteIndex, cuvetteId);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe Boolean RemoveCuvette(UInt16 cuvetteIndex)
        {
            return Module1.HasCuvetteSetAt(mModelObject, cuvetteIndex);
        }

        /// <summary>
        /// The count comes straight from the native set on each call; nothing is cached here.
        /// </summary>
        public unsafe uint GetNumberOfCuvettes()
        {
            return Module1.GetCuvetteSetSize(mModelObject);
        }

        #endregion

        #region ISampleContainer Members

        /// <summary>
        /// Clears all masks from all measurements.
        /// </summary>
        public unsafe void ClearMasks()
        {
            // The cast keeps the same address and treats it as the sample-container part; the
            // ISampleContainer members below reach the native object the same way.
            Module1.ClearSampleContainer((SampleModel.CSampleContainerSection*)mModelObject);
        }

        #endregion

        #region Wrapper member functions

        #region Number Measurements
        /// <summary>
        /// Looks up the cuvette at cuvetteIndex, takes a copy of its numerical data and returns
        /// that copy's well count; the index is not checked here.
        /// </summary>
        public unsafe uint GetNumberMeasurements(UInt16 cuvetteIndex)
        {
            return Module1.GetNumericalWellCount(Module1.GetCuvetteNumericalDataCopy(Module1.GetCuvetteDataAt(mModelObject, cuvetteIndex)));
        }

        /// <summary>
        /// Kinetic samples are the columns of the cuvette's numerical data copy and spectral
        /// samples are its rows, so data laid out as 3 rows by 10 columns reports 10 kinetic and 3
        /// spectral samples.
        /// </summary>
        public unsafe UInt16 GetNumberKineticSamples(UInt16 cuvetteIndex)
        {
            return Module1.GetNumericalWellColumns(Module1.GetCuvetteNumericalDataCopy(Module1.GetCuvetteDataAt(mModelObject, cuvetteIndex)));
        }

        public unsafe UInt16 GetNumberSpectralSamples(UInt16 cuvetteIndex)
        {

            return Module1.GetNumericalWellRows(Module1.GetCuvetteNumericalDataCopy(Module1.GetCuvetteDataAt(mModelObject, cuvetteIndex)));
        }

        /// <summary>
        /// The int is converted to UInt32 without checking, so a negative count wraps; for example,
        /// -1 arrives as 4294967295. The same holds for the other two overloads.
        /// </summary>
        public virtual void SetNumPointsRead(UInt16 rowIndex, UInt16 colIndex, int pointsRead)
        {
            // Wrapper methods for setting number of points read
            Module1.SetCuvetteSetUnsigned(mModelObject, rowIndex, colIndex, (UInt32)pointsRead);
        }

        /// <summary>
        /// Sets the actual number of measured points.
        /// </summary>
        public virtual void SetNumPointsRead(int pointsRead)
        {
            // Wrapper methods for setting number of points read
            Module1.SetCuvetteSetCount(mModelObject, (UInt32)pointsRead);
        }

        /// <summary>
        /// Sets the actual number of measured points,
        /// given the cuvetteIndex.
        /// </summary>
        /// <param name="cuvetteIndex"> Cuvette index</param>
        /// <param name="pointsRead"> Number of points read</param>
        public virtual void SetNumPointsRead(UInt16 cuvetteIndex, int pointsRead)
        {
            // Wrapper methods for setting number of points read
            Module1.SetCuvetteSetItemCount(mModelObject, cuvetteIndex, (UInt32)pointsRead);
        }

        /// <summary>
        /// Casts the native unsigned count back to int, so counts above int.MaxValue come out
        /// negative; for example, 4294967295 reads as -1.
        /// </summary>
        public virtual int GetNumPointsRead(UInt16 cuvetteIndex)
        {
            unsafe
            {
                return (int)Module1.GetCuvetteSetUnsigned(mModelObject, cuvetteIndex);
            }
        }

        public virtual void EraseUnreadData(UInt16 cuvetteIndex)
        {
            unsafe
            {
                Module1.ResetCuvetteSetItem(mModelObject, cuvetteIndex);
            }
        }

        // Other ISampleContainer methods
        public unsafe float GetMeanTemperature(UInt16 cuvetteIndex)
        {
            return Module1.GetCuvetteSetFloat(mModelObject, cuvetteIndex);
        }

        /// <summary>
        /// This form also passes a time interval; the two-argument overload below forwards only the
        /// two sample counts, and to a different native helper.
        /// </summary>
        public virtual void InitializeNumericalWellData(UInt16 numberTimeSamples, UInt16 numberSpectralSamples, Double timeInterval)
        {
            Module1.SetCuvetteSetValue(mModelObject, numberTimeSamples, numberSpectralSamples, timeInterval);
        }

        public virtual void InitializeNumericalWellData(UInt16 numberTimeSamples, UInt16 numberSpectralSamples)
        {
            Module1.GetCuvetteSetPairValue(mModelObject, numberTimeSamples, numberSpectralSamples);
        }

        /// <summary>
        /// Only the cuvette count is forwarded; no managed state is reset here.
        /// </summary>
        public virtual void SetDimensions(UInt16 numberCuvettes)
        {
            Module1.RemoveCuvetteSetItem(mModelObject, numberCuvettes);
        }

        public virtual void ExtendNumericalWellData(UInt16 numberTimeSamples)
        {
            Module1.ToggleCuvetteSetItem(mModelObject, numberTimeSamples);
        }

        /// <summary>
        /// Unlike the overload above, this one passes a cuvette index along with the new sample
        /// count.
        /// </summary>
        public virtual void ExtendNumericalWellData(UInt16 cuvetteIndex, UInt16 numberTimeSamples)
        {
            Module1.SwapCuvetteSetItems(mModelObject, cuvetteIndex, numberTimeSamples);
        }



        /// <summary>
        /// Each Get/Set pair from here to SetDataIsDualRead reads or writes one native
        /// sample-container property through the reinterpreted pointer, and both halves of a pair
        /// use the same property.
        /// </summary>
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

        /// <summary>
        /// The interval passes through as a Double in both directions, with no conversion.
        /// </summary>
        public virtual Double GetTimeInterval()
        {
            return Module1.GetSampleContainerScale((SampleModel.CSampleContainerSection*)mModelObject);
        }

        public virtual void SetTimeInterval(Double value)
        {
            Module1.SetSampleContainerScale((SampleModel.CSampleContainerSection*)mModelObject, value);
        }

        #endregion



        #region ISampleContainer Members


        public virtual void ClearProperties()
        {
            Module1.RefreshSampleContainer((SampleModel.CSampleContainerSection*)mModelObject);
        }

        /// <summary>
        /// Returns the stored address reinterpreted as a sample-container section, so callers work
        /// on the same native object this wrapper points to.
        /// </summary>
        public virtual unsafe SampleModel.CSampleContainerSection* GetSampleContainerSection( )
        {
	        return (SampleModel.CSampleContainerSection*) mModelObject;
        }

        public virtual void ClearBlanks()
        {
            Module1.ResetSampleContainer((SampleModel.CSampleContainerSection*)mModelObject);
        }

        /// <summary>
        /// The overload with an index sets a native count; the parameterless overload below resets
        /// it.
        /// </summary>
        public virtual void MeasurementUpdate(Int32 index)
        {
            Module1.SetSampleContainerCount((SampleModel.CSampleContainerSection*)mModelObject, index);
        }

        public virtual void MeasurementUpdate()
        {
            Module1.ResetSampleContainerCount((SampleModel.CSampleContainerSection*)mModelObject);
        }

        #endregion


        #region ICalculator Members

        /// <summary>
        /// The calculator is located 204 bytes into the native section rather than fetched through
        /// a call. With no native object the method returns null instead of address 204.
        /// </summary>
        public virtual SampleModel.CCalculator* GetCalculator()
        {
            SampleModel.CCuvetteSetSection* container = this.mModelObject;
            SampleModel.CCalculator* calc = (container != null) ? (SampleModel.CCalculator*)((Byte*)container + 204) : null;
            return calc;
        }

        /// <summary>
        /// Reads the byte at offset 210 as the change flag. Any nonzero value means changed, so 0
        /// gives false while 1 or 255 give true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CalculationChanged()
        {
            unsafe
            {// unsafe to read change flag
                return (*((Byte*)this.GetModelObject() + 210)) != 0;
            }
        }

        /// <summary>
        /// Writes 0 into the same byte at offset 210 that CalculationChanged reads, so
        /// CalculationChanged returns false afterwards.
        /// </summary>
        public virtual void ClearCalculationChanged()
        {
            unsafe
            {// unsafe to clear change flag
                *((sbyte*)((Byte*)this.GetModelObject() + 210)) = 0;
            }
        }

        #endregion

        /// <summary>
        /// Uses the same pattern as the change flag but at offset 209: a nonzero byte means true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsCircular()
        {
            unsafe
            {
                return (*((Byte*)(this.GetModelObject()) + 209)) != 0;
            }
        }



        #endregion

        #region Time Calibration
        /// <summary>
        /// Set the time reference to the current measurement.
        /// </summary>
        /// <param name="cuvetteIndex">Cuvette index</param>
        /// <param name="kineticIndex">Kinetic sample index</param>
        public virtual void RecordTimeReference(UInt16 cuvetteIndex, UInt16 kineticIndex)
        {
            // Forwards both indices unchanged; neither is validated in managed code.
            Module1.SetCuvetteSetItem(mModelObject, cuvetteIndex, kineticIndex);
        }

        /// <summary>
        /// Record the current time offset.
        /// </summary>
        /// <param name="cuvetteIndex">Cuvette index</param>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean RecordTimeOffset(UInt16 cuvetteIndex)
        {
            return Module1.HasCuvetteSetItem(mModelObject, cuvetteIndex);
        }

        /// <summary>
        /// Apply the time offset to the current measurement.
        /// </summary>
        /// <param name="cuvetteIndex">Cuvette index</param>
        /// <param name="kineticIndex">Kinetic sample index</param>
        /// <param name="spectralIndex">Spectral sample index</param>
        public virtual void ApplyTimeOffset(UInt16 cuvetteIndex, UInt16 kineticIndex, UInt16 spectralIndex)
        {
            // All three indices go to the native helper as given, without any managed range check.
            Module1.SetCuvetteSetPosition(mModelObject, cuvetteIndex, kineticIndex, spectralIndex);
        }

        #endregion
    }
}
