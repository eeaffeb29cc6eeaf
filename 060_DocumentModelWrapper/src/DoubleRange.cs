/*
 * Holds a minimum and maximum double and reports their difference.
 */
using System;

namespace DocumentModelWrapper
{
    public class DoubleRange
    {
        public double mMin;
        public double mMax;
        public DoubleRange(double inMin, double inMax)
        {
            mMin = inMin;
            mMax = inMax;
        }
        public double Range()
        {
            // Nothing orders the bounds, so (7.0, 2.5) gives -4.5.
            return mMax - mMin;
        }
    }
}
