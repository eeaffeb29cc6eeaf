using System;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Utilities.BaseTypes {
   /// <summary>
   /// Histogram information.
   /// </summary>
   [CLSCompliant(true)]
   public interface IHistogramInfo {

      /// <summary>
      /// Get data.
      /// </summary>
      [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
      int[] HistogramData {
         // Each element is the count for one bin. BinToIntensity maps a bin index to its pixel
         // value.
         get;
         }

      /// <summary>
      /// Get a pixel value for a histogram bin.
      /// </summary>
      ///
      /// <param name="bin">A histogram bin number.</param>
      ///
      /// <returns>A pixel intensity value.</returns>
      int BinToIntensity(int bin);

      /// <summary>
      /// Get the minimum pixel value contained in the histogram.
      /// </summary>
      int MinimumPixelValue {
         // This is the smallest pixel value present in the histogram, not the smallest value the
         // bit depth allows.
         get;
         }

      /// <summary>
      /// Get the maximum pixel value contained in the histogram.
      /// </summary>
      int MaximumPixelValue {
         // Percentages given to ComputePixelValuesFromPercentages must lie in 0 to 100 with two
         // decimal places.
         get;
         }

      /// <summary>
      /// Get two pixel values from two percentages.
      /// </summary>
      ///
      /// <param name="lowPercent">The low percentage. Must be in 0.000..100.000 with two decimal places of precision.</param>
      /// <param name="highPercent">The high percentage. Must be in 0.000..100.000 with two decimal places of precision.</param>
      /// <param name="lowPixelValue">The returned low pixel value.</param>
      /// <param name="highPixelValue">The returned high pixel value.</param>
      ///
      [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
      [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "3#")]
      void ComputePixelValuesFromPercentages(double lowPercent, double highPercent, out int lowPixelValue, out int highPixelValue);

      }
   }
