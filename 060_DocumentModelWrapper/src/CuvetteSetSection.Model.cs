/*
 * Keeps the section's data reduction settings as a managed object. Masking, range and Vmax queries
 * are forwarded to SampleContainerSectionModel or Module1, using the native sample container from
 * GetSampleContainerSection. The mask calls pass the cuvette id and 0 as their two indices.
 */
using System;
using System.Collections;
using System.Linq;

namespace DocumentModelWrapper
{
    /// <summary>
    /// Masks, ranges, Vmax results, reduction settings and removal of cuvettes of a cuvette set.
    /// </summary>
    public unsafe partial class CuvetteSetSection
    {
        private DataReductionSettings mDataReductionSettings = new DataReductionSettings();

        public DataReductionSettings GetDataReductionSettings()
        {
            // Returns the stored instance itself, so changes the caller makes also change this
            // section's settings; use Clone for an independent copy.
            return mDataReductionSettings;
        }

        public void SetDataReductionSettings(DataReductionSettings settings)
        {
            mDataReductionSettings = settings;
        }

        public void SetMask(UInt16 cuvetteId, Boolean isMasked)
        {
            SampleContainerSectionModel.SetMask(GetSampleContainerSection(), cuvetteId, 0, isMasked);
        }

        public Boolean IsMasked(UInt16 cuvetteId)
        {
            return Module1.IsSampleContainerMasked(GetSampleContainerSection(), cuvetteId, 0);
        }

        /// <summary>
        /// Removes the cuvettes at the given indices, the highest first so the lower indices stay valid.
        /// </summary>
        public void RemoveCuvettes(ArrayList cuvetteIndices)
        {
            // Each element goes through Convert.ToInt32, and the indices are sorted in descending
            // order, so [1, 4, 2] is removed as 4, 2, 1. Duplicates are not dropped, so a repeated
            // index reaches RemoveCuvette twice.
            foreach (int index in cuvetteIndices.Cast<object>().Select(System.Convert.ToInt32).OrderByDescending(i => i))
                RemoveCuvette((UInt16)index);
        }

        public void GetVMaxResults(UInt16 rowIndex, UInt16 colIndex, VMaxResults results)
        {
            SampleContainerSectionModel.GetVMaxResults(GetSampleContainerSection(), rowIndex, colIndex, results);
        }

        public DoubleRange GetValueRange()
        {
            return SampleContainerSectionModel.GetRange(GetSampleContainerSection(), 0, 0);
        }

        public DoubleRange GetRefRange()
        {
            return SampleContainerSectionModel.GetRange(GetSampleContainerSection(), 4, 0);
        }

        public DoubleRange GetTemperatureRange(UInt16 cuvetteIndex)
        {
            return SampleContainerSectionModel.GetRange(GetSampleContainerSection(), 3, cuvetteIndex);
        }
    }
}
