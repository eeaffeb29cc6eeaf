/*
 * Produces simulated spectrum values as a sine curve over wavelength, scaled by a multiplier that
 * subclasses set.
 */
using System;
using static System.Math;
namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Generates data for simulation
    /// </summary>
    public class SpectrumDataGenerator
    {
        private readonly double mStartWavelength;
        private readonly double mStep;
        /// <summary>
        /// Stays 0 unless a subclass sets it, and while it is 0 every value from GetValue is 0.
        /// </summary>
        protected double mMultiplier;

        public SpectrumDataGenerator(double start, double step)
        {
            mStartWavelength = start;
            mStep = step;
        }

        public virtual double GetValue(int wellIndex, int spectralIndex)
        {
            ValidateParameterInput(spectralIndex, "spectralIndex");
            // The wavelength is start + step*spectralIndex. Since 0.5*(1+sin(w/5)) lies in [0,1],
            // results span 0 to mMultiplier; for example, start 0 and step 0 give half the
            // multiplier.
            return mMultiplier * 0.5 * (1 + Sin((mStartWavelength + mStep * spectralIndex) / 5));
        }

        protected static void ValidateParameterInput(int input, string inputName)
        {
            if (input > int.MaxValue)
            {
                throw new ArgumentOutOfRangeException(inputName, inputName + " must be smaller than Int32.MaxValue");
            }
        }
    }
}
