/*
 * Simulated spectrum generator whose values are scaled by 1, so each value lies between 0 and 1.
 */
using System;
using static System.Math;
namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Generates Absorbance data 
    /// </summary>
    public class AbsorbanceSpectrumDataGenerator : SpectrumDataGenerator
    {
        public AbsorbanceSpectrumDataGenerator(double start, double step) :
            base(start, step)
        {
            mMultiplier = 1;
        }
    }
}
