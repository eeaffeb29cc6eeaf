/*
 * Lets a reader write cuvette data into the document model: per cuvette it sizes sample or
 * reference storage, then stores values by time and spectral index with their time and
 * temperature.
 */
using System;
using System.Runtime.InteropServices;

namespace DocumentModelInterface
{
    /// <summary>
    /// Adds per-cuvette access for cuvette sets, addressed by zero-based cuvette index, with
    /// reference measurements kept beside the sample measurements.
    /// </summary>
    public interface ICuvetteDataAccess : IPlateOrCuvetteDataAccess
    {
        void InitializeNumericalWellData(UInt16 cuvetteIndex, UInt16 numberTimeSamples, UInt16 numberSpectralSamples);

        void InitializeNumericalWellData(UInt16 cuvetteIndex, UInt16 numberTimeSamples, UInt16 numberSpectralSamples, Double timeInterval);

        void InitializeNumericalWellRef(UInt16 cuvetteIndex, UInt16 numberTimeSamples, UInt16 numberSpectralSamples);

        /// <summary>
        /// Every index is a UInt16, so a cuvette, time or spectral index above 65535 cannot be
        /// passed.
        /// </summary>
        void SetMeasurement(UInt16 cuvetteIndex, UInt16 timeIndex, UInt16 spectralIndex, Double value, double time, float temperature);

        void SetMeasurementRef(UInt16 cuvetteIndex, UInt16 timeIndex, UInt16 spectralIndex, Double value, double time, float temperature);

        void SetNumPointsRead(UInt16 cuvetteIndex, int pointsRead);

        void RecordTimeReference(UInt16 cuvetteIndex, UInt16 kineticIndex);

        /// <summary>
        /// The U1 marshalling passes this bool as a single byte across the interop boundary, not as
        /// the default four-byte form.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool RecordTimeOffset(UInt16 cuvetteIndex);

        void ApplyTimeOffset(UInt16 cuvetteIndex, UInt16 kineticIndex, UInt16 spectralIndex);
    }
}
