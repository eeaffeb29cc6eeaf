/*
 * Holds the plate-level parts of a plate section: row and column labels, managed reduction
 * settings, masks, value ranges, Vmax results and bulk measurement writes. Masks, ranges and Vmax
 * results go through SampleContainerSectionModel using the section's sample container view. Bulk
 * writes map a flat value index onto wells row by row through ForAllWells.
 */
using System;
using System.Text;

namespace DocumentModelWrapper
{
    /// <summary>
    /// Well labels, masks, ranges, Vmax results, reduction settings and whole-plate writes of a
    /// plate section.
    /// </summary>
    public unsafe partial class PlateSection
    {
        /// <summary>
        /// The settings are kept only in managed code and are never passed to the native section in
        /// this code.
        /// </summary>
        private DataReductionSettings mDataReductionSettings = new DataReductionSettings();

        /// <summary>
        /// Row label of a zero-based row index: A to Z, then AA, AB and so on.
        /// </summary>
        public static string GetRowLabel(UInt16 index)
        {
            var label = new StringBuilder();
            // Labels are bijective base 26, so the count starts at index+1 and is decremented
            // before each digit. For example, 0 gives "A", 25 gives "Z", 26 gives "AA" and 27
            // gives "AB". index+1 is an int, so 65535 does not overflow.
            int remaining = index + 1;
            while (remaining > 0)
            {
                remaining--;
                label.Insert(0, (char)('A' + remaining % 26));
                remaining /= 26;
            }
            return label.ToString();
        }

        /// <summary>
        /// Column label of a zero-based column index: its one-based number.
        /// </summary>
        public static string GetColLabel(UInt16 index)
        {
            return (index + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public DataReductionSettings GetDataReductionSettings()
        {
            // The stored instance itself is returned, so changes made to it by the caller change
            // this section's settings.
            return mDataReductionSettings;
        }

        public void SetDataReductionSettings(DataReductionSettings settings)
        {
            mDataReductionSettings = settings;
        }

        public virtual Measurement GetMeasurementRaw(UInt16 rowIndex, UInt16 colIndex, UInt16 kineticIndex, UInt16 spectralIndex)
        {
            return GetMeasurement(rowIndex, colIndex, kineticIndex, spectralIndex);
        }

        public void SetMask(UInt16 rowIndex, UInt16 colIndex, Boolean isMasked)
        {
            SampleContainerSectionModel.SetMask(GetSampleContainerSection(), rowIndex, colIndex, isMasked);
        }

        public void GetVMaxResults(UInt16 rowIndex, UInt16 colIndex, VMaxResults results)
        {
            SampleContainerSectionModel.GetVMaxResults(GetSampleContainerSection(), rowIndex, colIndex, results);
        }

        public DoubleRange GetValueRange()
        {
            // Kind 0 selects measured values, 1 selects B values, 2 times and 3 temperatures. The
            // cuvette index is always 0 for a plate.
            return SampleContainerSectionModel.GetRange(GetSampleContainerSection(), 0, 0);
        }

        public DoubleRange GetValueBRange()
        {
            return SampleContainerSectionModel.GetRange(GetSampleContainerSection(), 1, 0);
        }

        public DoubleRange GetTimeRange()
        {
            return SampleContainerSectionModel.GetRange(GetSampleContainerSection(), 2, 0);
        }

        public DoubleRange GetTemperatureRange()
        {
            return SampleContainerSectionModel.GetRange(GetSampleContainerSection(), 3, 0);
        }

        /// <summary>
        /// Writes one value per well, the wells taken row by row.
        /// </summary>
        public void SetMeasurementValuesForAllWells(UInt16 kineticIndex, UInt16 spectralIndex, Double[] values, Double time, float temperature)
        {
            // B values and B times are written as NaN. The same time is given to every well.
            ForAllWells(values.Length, (row, col, i) => SetMeasurement(row, col, kineticIndex, spectralIndex, values[i], Double.NaN, time, Double.NaN, temperature));
        }

        public void SetMeasurementValuesForAllWells(UInt16 kineticIndex, UInt16 spectralIndex, Double[] values, Double[] times, float temperature)
        {
            // times must have at least values.Length entries, or IndexOutOfRangeException is
            // thrown at the first missing index.
            ForAllWells(values.Length, (row, col, i) => SetMeasurement(row, col, kineticIndex, spectralIndex, values[i], Double.NaN, times[i], Double.NaN, temperature));
        }

        public void SetMeasurementValuesForAllWells(UInt16 kineticIndex, UInt16 spectralIndex, Double[] values, Double[] times, Double[] valuesB, Double[] timesB, float temperature)
        {
            ForAllWells(values.Length, (row, col, i) => SetMeasurement(row, col, kineticIndex, spectralIndex, values[i], valuesB[i], times[i], timesB[i], temperature));
        }

        public void SetExternalMeasurementValuesForAllWells(int numberValues, Double[] values)
        {
            // The whole array is handed to the native section in one call, together with the
            // caller's count. It does not go through ForAllWells.
            Module1.SetPlateSectionExternalValues(mModelObject, numberValues, values);
        }

        private void ForAllWells(int count, Action<UInt16, UInt16, int> write)
        {
            UInt16 columns = GetNumCols();
            // Wells are numbered row by row. With 12 columns, index 13 goes to row 1, column 1. A
            // section with zero columns writes nothing, which also avoids division by zero.
            for (int i = 0; i < count && columns > 0; i++)
                write((UInt16)(i / columns), (UInt16)(i % columns), i);
        }
    }
}
