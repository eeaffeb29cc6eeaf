/*
 * Removes a background level equal to the median of a well's readings. SetBackgroundValue computes
 * the median once from a WellData. Execute then subtracts it from each value, clamping the result
 * at zero.
 */
using System.Collections.Generic;
using Apex.Extensibility.Data;

namespace SoftMaxPro.MembraneReadLibrary.BackgroundManipulation
{
    /// <summary>
    /// substracts the median value of the complete picture from all pixel of the picture.
    /// substracts the median from each pixel.
    /// </summary>
    internal class BackgroundManipulationSubstractMedian : IBackgroundManipulation, IBackgroundManipulationSetter
    {
        private double mBackgroundValue = 0;

        public void SetBackgroundValue(object welldata)
        {
            WellData wellData = welldata as WellData;
            if (wellData == null)
            {
                return;
            }

            double[,] list = wellData.getWell();
            List<double> tempList = new List<double>();

            // Flattens the 2D array row by row; GetUpperBound is inclusive, hence the <=
            // comparison.
            for (int y = 0; y <= list.GetUpperBound(0); y++)
            {
                for (int x = 0; x <= list.GetUpperBound(1); x++)
                {
                    tempList.Add(list[y, x]);
                }
            }

            tempList.Sort();
            // Takes the element at Count/2 of the sorted list. For [1, 5, 9] that is 5; for an
            // even count such as [1, 2, 3, 4] it is the upper middle value, 3. An empty array
            // makes this index throw.
            this.mBackgroundValue = tempList[tempList.Count / 2];
        }

        public double GetBackgroundValue()
        {
            return mBackgroundValue;
        }

        public double Execute(double value)
        {
            double result = value - this.mBackgroundValue;
            // The negated test also turns a NaN result into 0. With median 100, an input of 130
            // gives 30 and 90 gives 0.
            if (!(result > 0))
            {
                return 0;
            }

            return result;
        }
    }
}
