/*
 * Turns a comma-separated text of numbers into a double array, parsed with the invariant culture
 * so the decimal mark is always a dot.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SoftMaxPro.DataPersistence
{
    static class ArrayConversionHelper
    {

        /// <summary>
        /// Split and convert string to double array.
        /// </summary>
        /// <returns>convert string to array of doubles</returns>
        public static double[] ConvertToDouble(this string arrayString)
        {
            // Null or empty input yields null rather than an empty array; every other piece gives
            // one element, so "1.5,x,,2" becomes 1.5, NaN, NaN, 2.
            if (string.IsNullOrEmpty(arrayString))
            {
                return null;
            }
            var split = arrayString.Split(',');
            var data = new List<double>(split.Count());
            for (int i = 0; i < split.Count(); i++)
            {
                double result;
                if (double.TryParse(split[i],NumberStyles.Float, CultureInfo.InvariantCulture,out result))
                {
                    data.Add(result);
                }
                else
                {
                    data.Add(double.NaN);
                }
            }
            return data.ToArray();
        }
    }
}
