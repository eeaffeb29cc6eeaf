/*
 * Simulated spectrum generator scaled by 1000, so each value lies between 0 and 1000.
 */
using System;
using static System.Math;
namespace SoftMaxPro.Readers
{
  /// <summary>
  /// Generates Fluorescence data
  /// </summary>
  public class FluorescenceSpectrumDataGenerator : SpectrumDataGenerator
  {
    public FluorescenceSpectrumDataGenerator(double start, double step)
      : base(start, step)
    {
      mMultiplier = 1000;
    }
  }
}
