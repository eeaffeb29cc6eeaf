/*
 * Reads and writes one cuvette's sample and reference measurements through native calls on
 * mModelObject, addressed by cuvette, time and spectral index. The value-only setters first read
 * the stored measurement and then write it back with the new value, so they keep its time and
 * temperature.
 */
using System;

namespace DocumentModelWrapper
{
    /// <summary>
    /// Measurements of one cuvette, addressed by cuvette, time and spectral index.
    /// </summary>
    public unsafe partial class CuvetteSetSection
    {
        public virtual Measurement GetMeasurement(UInt16 cuvetteIndex, UInt16 timeIndex, UInt16 spectralIndex)
        {
            // Delegates to GetMeasurementRaw, which SetMeasurement also uses. An override of
            // GetMeasurement alone therefore leaves unchanged the time and temperature that
            // SetMeasurement keeps.
            return GetMeasurementRaw(cuvetteIndex, timeIndex, spectralIndex);
        }

        public virtual Measurement GetMeasurementRaw(UInt16 cuvetteIndex, UInt16 timeIndex, UInt16 spectralIndex)
        {
            SampleModel.Measurement measurement;
            // The native call fills the local struct through its address, and the Measurement is
            // built from that address.
            Module1.GetCuvetteMeasurement(mModelObject, cuvetteIndex, timeIndex, spectralIndex, &measurement);
            return new Measurement(&measurement);
        }

        /// <summary>
        /// The reference measurement kept beside the sample measurement of the same address.
        /// </summary>
        public virtual Measurement GetMeasurementRef(UInt16 cuvetteIndex, UInt16 timeIndex, UInt16 spectralIndex)
        {
            SampleModel.Measurement measurement;
            Module1.GetCuvetteReferenceMeasurement(mModelObject, cuvetteIndex, timeIndex, spectralIndex, &measurement);
            return new Measurement(&measurement);
        }

        /// <summary>
        /// Replaces the value at the address; its time and temperature stay as stored.
        /// </summary>
        public virtual void SetMeasurement(UInt16 cuvetteIndex, UInt16 timeIndex, UInt16 spectralIndex, Double value)
        {
            Measurement stored = GetMeasurementRaw(cuvetteIndex, timeIndex, spectralIndex);
            // For example, a stored measurement with time 30 and temperature 37 that is set to
            // value 0.5 is written back as 0.5 at time 30 and temperature 37.
            SetMeasurement(cuvetteIndex, timeIndex, spectralIndex, value, stored.mTime, stored.mTemperature);
        }

        public virtual void SetMeasurementRef(UInt16 cuvetteIndex, UInt16 timeIndex, UInt16 spectralIndex, Double value)
        {
            Measurement stored = GetMeasurementRef(cuvetteIndex, timeIndex, spectralIndex);
            SetMeasurementRef(cuvetteIndex, timeIndex, spectralIndex, value, stored.mTime, stored.mTemperature);
        }

        public virtual Boolean GetHasData(UInt16 cuvetteIndex)
        {
            // A cuvette counts as having data once at least one point was read; a count of zero
            // gives false.
            return GetNumPointsRead(cuvetteIndex) > 0;
        }

        public virtual Boolean GetHasRefData(UInt16 cuvetteIndex)
        {
            return Module1.HasCuvetteReference(mModelObject, cuvetteIndex);
        }
    }
}
