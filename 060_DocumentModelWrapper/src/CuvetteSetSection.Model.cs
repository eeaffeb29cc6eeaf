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
            return mDataReductionSettings;
        }

        public void SetDataReductionSettings(DataReductionSettings settings)
        {
            mDataReductionSettings = settings;
        }

        public void SetMask(UInt16 cuvetteId, Boolean isMasked)
        {
            Module1.SetSampleContainerMask((SampleModel.CSampleContainerSection*)mModelObject, cuvetteId, 0, isMasked);
        }

        public Boolean IsMasked(UInt16 cuvetteId)
        {
            return Module1.IsSampleContainerMasked((SampleModel.CSampleContainerSection*)mModelObject, cuvetteId, 0);
        }

        /// <summary>
        /// Removes the cuvettes at the given indices, the highest first so the lower indices stay valid.
        /// </summary>
        public void RemoveCuvettes(ArrayList cuvetteIndices)
        {
            foreach (int index in cuvetteIndices.Cast<object>().Select(System.Convert.ToInt32).OrderByDescending(i => i))
                RemoveCuvette((UInt16)index);
        }

        public void GetVMaxResults(UInt16 rowIndex, UInt16 colIndex, VMaxResults results)
        {
            CVMaxResults native;
            Module1.GetSampleContainerVMaxResults((SampleModel.CSampleContainerSection*)mModelObject, rowIndex, colIndex, &native);
            results.CopyFrom(&native);
        }

        public DoubleRange GetValueRange()
        {
            return GetRange(0, 0);
        }

        public DoubleRange GetRefRange()
        {
            return GetRange(4, 0);
        }

        public DoubleRange GetTemperatureRange(UInt16 cuvetteIndex)
        {
            return GetRange(3, cuvetteIndex);
        }

        private DoubleRange GetRange(int kind, int cuvetteIndex)
        {
            double min, max;
            Module1.GetSampleContainerRange((SampleModel.CSampleContainerSection*)mModelObject, kind, cuvetteIndex, &min, &max);
            return new DoubleRange(min, max);
        }
    }
}
