using System;

namespace DocumentModelWrapper
{
    /// <summary>
    /// The masks, ranges and Vmax results shared by plate sections and cuvette sets: each passes
    /// its native object viewed as a sample container section.
    /// </summary>
    internal static class SampleContainerSectionModel
    {
        internal static unsafe void SetMask(SampleModel.CSampleContainerSection* section, UInt16 rowIndex, UInt16 colIndex, Boolean isMasked)
        {
            Module1.SetSampleContainerMask(section, rowIndex, colIndex, isMasked);
        }

        internal static unsafe void GetVMaxResults(SampleModel.CSampleContainerSection* section, UInt16 rowIndex, UInt16 colIndex, VMaxResults results)
        {
            CVMaxResults native;
            Module1.GetSampleContainerVMaxResults(section, rowIndex, colIndex, &native);
            results.CopyFrom(&native);
        }

        /// <summary>
        /// The range of one kind of value (0 values, 1 B values, 2 times, 3 temperatures, 4 reference
        /// values) for the given cuvette; a plate section passes 0.
        /// </summary>
        internal static unsafe DoubleRange GetRange(SampleModel.CSampleContainerSection* section, int kind, int cuvetteIndex)
        {
            double min, max;
            Module1.GetSampleContainerRange(section, kind, cuvetteIndex, &min, &max);
            return new DoubleRange(min, max);
        }
    }
}
