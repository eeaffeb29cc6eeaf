/*
 * Splits a number into a multiplier and a power of ten, and rounds it up to the next 1, 2 or 5
 * step. For example, 350 gives 3.5 × 10^2, and Ceiling yields 5 × 10^2.
 */
using System;

namespace SoftMaxProApp
{
	public class MantissaExponent
	{
		public MantissaExponent (double x)
		{
			mExponent = (int) Math.Floor (Math.Log10 (x));
			mMantissa = x * Math.Pow (10, -mExponent);
		}

		public MantissaExponent (double mantissa, int exponent)
		{
			this.mMantissa = mantissa;
			this.mExponent = exponent;
		}

		public double ToDouble ()
		{
			return this.mMantissa * Math.Pow (10, this.mExponent);
		}
		
		public MantissaExponent Ceiling ()
		{
			var retval = this;
			// Returns this same instance rather than a copy.
			if (this.mMantissa == 1)
				return retval;
			
			if (this.mMantissa <= 2)
				retval = new MantissaExponent (2, this.mExponent);
			else if (this.mMantissa <= 5)
				retval =  new MantissaExponent (5, this.mExponent);
			else
				retval =  new MantissaExponent (1, this.mExponent+1);
			return retval;
		}

		double mMantissa;
		int mExponent;
	}
}
