/*
 * Declares plate-level access to well data, extending the plate-or-cuvette contract with
 * operations that address each well by row and column index, with time, spectral or external-data
 * indices where needed. Every bool result or parameter here is marshaled as a one-byte value for
 * interop callers.
 */
using System;
using System.Runtime.InteropServices;

namespace DocumentModelInterface
{
    public interface IPlateDataAccess : IPlateOrCuvetteDataAccess
    {
        void InitializeNumericalWellDataWithPathCheck(UInt16 numberTimeSamples, UInt16 numberSpectralSamples);

        /// <summary>
        /// This overload picks its slot by an external data-type string instead of a spectral
        /// index, and it returns a one-byte bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetMeasurement(UInt16 rowIndex, UInt16 colIndex, UInt16 timeIndex, String datatype, Double value);

        void SetMeasurement(UInt16 rowIndex, UInt16 colIndex, UInt16 timeIndex, UInt16 spectralIndex, Double value, Double valueB);

        void SetMeasurement(UInt16 rowIndex, UInt16 colIndex, UInt16 timeIndex, UInt16 spectralIndex, Double value, Double valueB, double time);

        /// <summary>
        /// This is the widest overload: beyond the two values, it also takes a second time value
        /// and a float temperature.
        /// </summary>
        void SetMeasurement(UInt16 rowIndex, UInt16 colIndex, UInt16 timeIndex, UInt16 spectralIndex, Double value, Double valueB, double time, double timeB, float temperature);

        String[] GetExternalMeasurementDataTypes();

        void SetExternalMeasurementDataTypes(String[] datatypes);

        /// <summary>
        ///   Gets the index for the provided data type
        /// </summary>
        /// <param name="datatype">An external measurement datatype</param>
        /// <returns>The index of the datatype, or <code>-1</code> if it doesn't exist</returns>
        int GetExternalMeasurementIndexForDataType(String datatype);

        Double[] GetRawExternalMeasurements(UInt16 rowIndex, UInt16 colIndex);

        /// <summary>
        /// The index is an Int32, matching what GetExternalMeasurementIndexForDataType returns, so
        /// that lookup's result can be passed straight in; that lookup gives -1 for an unknown
        /// type.
        /// </summary>
        Double GetRawExternalMeasurement(UInt16 rowIndex, UInt16 colIndex, Int32 dataTypeIndex);

        void Set_IsWellRead(UInt16 rowIndex, UInt16 colIndex, [MarshalAs(UnmanagedType.U1)] bool isRead);

        [return: MarshalAs(UnmanagedType.U1)]
        bool Get_IsWellRead(UInt16 rowIndex, UInt16 colIndex);

        void SetDimensions(UInt16 numberRows, UInt16 numberCols);

        void SetPathCheckWavelengthConstants(Double wavelength900, Double wavelength998);

        int GetHighestSetMeasurementIndex(UInt16 rowIndex, UInt16 colIndex);

        double GetTimeOrigin(UInt16 rowIndex, UInt16 colIndex, UInt16 spectralIndex);

        void SetTimeOrigin(UInt16 rowIndex, UInt16 colIndex, UInt16 spectralIndex, double timeOrigin);

        void RecordTimeReference(UInt16 rowIndex, UInt16 colIndex, UInt16 kineticIndex);

        [return: MarshalAs(UnmanagedType.U1)]
        bool RecordTimeOffset(UInt16 rowIndex, UInt16 colIndex);

        /// <summary>
        /// Unlike the other time-offset members, this one also takes kinetic and spectral indices.
        /// </summary>
        void ApplyTimeOffset(UInt16 rowIndex, UInt16 colIndex, UInt16 kineticIndex, UInt16 spectralIndex);

        UInt16 GetTimeReferenceIndex(UInt16 rowIndex, UInt16 colIndex);

        void SetTimeReferenceIndex(UInt16 rowIndex, UInt16 colIndex, UInt16 timeReferenceIndex);

        double GetTimeReference(UInt16 rowIndex, UInt16 colIndex);

        void SetTimeReference(UInt16 rowIndex, UInt16 colIndex, double timeReference);
    }
}
