/*
 * Managed copy of a measurement: a value, a second value, the time of each and a temperature.
 * Fields come from arguments, from another Measurement, or from a native SampleModel.Measurement
 * read field by field. Assign refreshes an existing object from native memory in the same way. All
 * fields are value types, so each object is independent of its source afterwards.
 */
using System;

using SampleModel;

namespace DocumentModelWrapper
{
    public class Measurement
    {
        public Measurement(Measurement inMeasurement)
        {
            mValue = inMeasurement.mValue;
            mValueB = inMeasurement.mValueB;
            mTime = inMeasurement.mTime;
            mTimeB = inMeasurement.mTimeB;
            mTemperature = inMeasurement.mTemperature;
        }

        /// <summary>
        /// A measurement of one value taken at the given time.
        /// </summary>
        public Measurement(double value, double time)
        {
            // mValueB, mTimeB and mTemperature keep their default of zero.
            mValue = value;
            mTime = time;
        }

        /// <summary>
        /// A dual measurement: both values and the time of each.
        /// </summary>
        public Measurement(double value, double valueB, double time, double timeB)
        {
            mValue = value;
            mValueB = valueB;
            mTime = time;
            mTimeB = timeB;
        }

        public unsafe Measurement(SampleModel.Measurement* inMeasurement)
        {
            // The native layout is read as four consecutive doubles at byte offsets 0, 8, 16 and
            // 24.
            mValue = *((Double*)inMeasurement + 0);
            mValueB = *((Double*)inMeasurement + 1);
            mTime = *((Double*)inMeasurement + 2);
            mTimeB = *((Double*)inMeasurement + 3);
            // Single index 8 is byte offset 32 (8 × 4), the first byte after the four doubles.
            mTemperature = *((Single*)inMeasurement + 8);
        }

        public unsafe void Assign(SampleModel.Measurement* inMeasurement)
        {
            mValue = *((Double*)inMeasurement + 0);
            mValueB = *((Double*)inMeasurement + 1);
            mTime = *((Double*)inMeasurement + 2);
            mTimeB = *((Double*)inMeasurement + 3);
            mTemperature = *((Single*)inMeasurement + 8);
        }
        
        public double mValue;
        public double mValueB;
        public double mTime;
        public double mTimeB;
        public Single mTemperature;
    }
}
