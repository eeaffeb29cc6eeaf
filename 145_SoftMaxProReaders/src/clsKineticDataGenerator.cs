/*
 * Produces synthetic kinetic readings from a well index, a time index and a spectral index. The
 * base class gives a sine curve that ignores the well. The absorbance and fluorescence subclasses
 * check their indexes, look up a coefficient pair for the well, and compute a rounded curve that
 * is scaled down as the spectral index grows. GetValue is virtual, so the instance type decides
 * which formula runs.
 */
using System;


namespace SoftMaxPro.Readers
{
    public class KineticDataGenerator
    {
        public virtual double GetValue(int wellIndex, int timeIndex, int spectralIndex)
        {
            // Because sine lies in [-1, 1], the result stays between 1 and 3. The 5.0 forces
            // floating-point division, so timeIndex 7 gives 1.4, not 1. Example: timeIndex 0 with
            // spectralIndex 0 returns 2.
            return (Math.Sin((timeIndex / 5.0) + spectralIndex) + 2);
        }

        protected static void ValidateParameterInput(int input, string inputName)
        {
            if (input > Int32.MaxValue)
            {
                throw new ArgumentOutOfRangeException(inputName, inputName + " must be smaller than Int32.MaxValue");
            }
        }

        /// <summary>
        /// The spectral weight is 1 / (spectralIndex + 1), so an index of -1 would divide by zero;
        /// a negative index is rejected.
        /// </summary>
        protected static void RejectNegativeSpectralIndex(int spectralIndex)
        {
            if (spectralIndex < 0)
            {
                throw new ArgumentOutOfRangeException("spectralIndex", "spectralIndex must not be negative");
            }
        }
    }

    /// <summary>
    /// Its outputs fall in a much smaller range than the fluorescence generator's because of the
    /// extra divisor of 275.
    /// </summary>
    public class AbsorbanceKineticDataGenerator : KineticDataGenerator
    {
        /// <summary>
        /// One coefficient pair per well row. Column 0 multiplies timeIndex and column 1 multiplies
        /// timeIndex squared in GetValue.
        /// </summary>
        private double[,] mParameterList = {
		                                       {0.1, 0.0}, {0.08, 0.0}, {0.95, 0.001}, {2.4, 0.008}, {4.5, 0.02}, {9.5, 0.04}, {14, 0.08}, {18, 0.15}, {24, 0.23}, {26, 0.28}, {28, 0.30}, {27.5, 0.31},  
                                               {0.09, 0.0}, {0.105, 0.0}, {1, 0.001}, {2.5, 0.008}, {5.0, 0.02}, {10, 0.04}, {15, 0.08}, {20, 0.15}, {25, 0.23}, {28, 0.28}, {29, 0.30}, {29.5, 0.31},  
		                                       {0.11, 0.0}, {0.120, 0.0}, {1.04, 0.001}, {2.66, 0.008}, {5.2, 0.02}, {10.4, 0.04}, {16, 0.08}, {22, 0.15}, {26, 0.23}, {29, 0.28}, {30, 0.30}, {30, 0.31}, 
		                                       {0.095, 0.0}, {0.115, 0.0}, {0.93, 0.001}, {2.55, 0.008}, {4.7, 0.02}, {10.2, 0.04}, {14.5, 0.08}, {21, 0.15}, {27, 0.23}, {25, 0.28}, {27, 0.30}, {31, 0.31},  
                                               {1.14, 0.001}, {2.88, 0.008}, {5.4, 0.02}, {11.4, 0.04}, {16.8, 0.08}, {21.6, 0.15}, {28.8, 0.23}, {31.2, 0.28}, {25.2, 0.30}, {24.75, 0.31},  
                                               {0.3, 0.00}, {0.24, 0.00}, {1.2, 0.001}, {3.0, 0.008}, {6.0, 0.02}, {12, 0.04}, {18, 0.08}, {24, 0.15}, {30, 0.23}, {33.6, 0.28}, {26.1, 0.30}, {26.55, 0.31}, 
                                               {0.27, 0.00}, {0.315, 0.00}, {1.248, 0.001}, {3.192, 0.008}, {6.24, 0.02}, {12.48, 0.04}, {19.2, 0.08}, {26.4, 0.15}, {31.2, 0.23}, {34.8, 0.28}, {27, 0.30}, {27, 0.31}, 
		                                       {0.33, 0.00}, {0.36, 0.00}, {1.116, 0.001}, {3.06, 0.008}, {5.64, 0.02}, {12.24, 0.04}, {17.4, 0.08}, {25.2, 0.15}, {32.4, 0.23}, {30, 0.28}, {24.3, 0.30}, {27.9, 0.31},  
		                                       {0.285, 0.00}, {0.345, 0.00}
		                                   };

        public override double GetValue(int wellIndex, int timeIndex, int spectralIndex)
        {
            ValidateParameterInput(wellIndex, "wellIndex");
            ValidateParameterInput(timeIndex, "timeIndex");
            // spectralIndex + 1 is the divisor below; spectralIndex -1 would divide by zero, so a
            // negative index is rejected.
            ValidateParameterInput(spectralIndex + 1, "spectralIndex");
            RejectNegativeSpectralIndex(spectralIndex);
            // Indexes past 95 wrap around, so wellIndex 100 uses row 4, {4.5, 0.02}.
            wellIndex %= 96; // restricting to possible well indexes within a plate

            // Computes t*(a - b*t)/(275*(s+1)) rounded to five decimals. Example: well 2 is {0.95,
            // 0.001}; with timeIndex 100 and spectralIndex 1 this gives 0.5*100*0.85/275 =
            // 0.154545..., returned as 0.15455. Where b is above zero, the curve peaks at t =
            // a/(2b) and then falls.
            return Math.Round((1.0 / (spectralIndex + 1)) * timeIndex * (mParameterList[wellIndex, 0] - mParameterList[wellIndex, 1] * timeIndex) / 275, 5);
        }
    }

    public class FluorescenceKineticDataGenerator : KineticDataGenerator
    {
        /// <summary>
        /// Uses the same 96-row well layout as the absorbance table, but every row has a nonzero
        /// column 1, so each curve bends back down over time.
        /// </summary>
        private double[,] mParameterList = {
		                                       {0.2, 0.0001}, {0.16, 0.0001}, {0.95, 0.0002}, {2.4, 0.0002}, {4.5, 0.0002}, {9.5, 0.0002}, {14, 0.0002}, {18, 0.0002}, {24, 0.0002}, {26, 0.0002}, {28, 0.0002}, {27.5, 0.0002},  
                                               {0.18, 0.0001}, {0.21, 0.0001}, {1, 0.0002}, {2.5, 0.0002}, {5.0, 0.0002}, {10, 0.0002}, {15, 0.0002}, {20, 0.0002}, {25, 0.0002}, {28, 0.0002}, {29, 0.0002}, {29.5, 0.0002},  
		                                       {0.22, 0.0001}, {0.24, 0.0001}, {1.04, 0.0002}, {2.66, 0.0002}, {5.2, 0.0002}, {10.4, 0.0002}, {16, 0.0002}, {22, 0.0002}, {26, 0.0002}, {29, 0.0002}, {30, 0.0002}, {30, 0.0002}, 
		                                       {0.19, 0.0001}, {0.23, 0.0001}, {0.93, 0.0002}, {2.55, 0.0002}, {4.7, 0.0002}, {10.2, 0.0002}, {14.5, 0.0002}, {21, 0.0002}, {27, 0.0002}, {25, 0.0002}, {27, 0.0002}, {31, 0.0002},  
                                               {1.14, 0.0002}, {2.88, 0.0002}, {5.4, 0.0002}, {11.4, 0.0002}, {16.8, 0.0002}, {21.6, 0.0002}, {28.8, 0.0002}, {31.2, 0.0002}, {25.2, 0.0002}, {24.75, 0.0002},  
                                               {0.3, 0.0002}, {0.24, 0.0002}, {1.2, 0.0002}, {3.0, 0.0002}, {6.0, 0.0002}, {12, 0.0002}, {18, 0.0002}, {24, 0.0002}, {30, 0.0002}, {33.6, 0.0002}, {26.1, 0.0002}, {26.55, 0.0002}, 
                                               {0.27, 0.0002}, {0.315, 0.0002}, {1.248, 0.0002}, {3.192, 0.0002}, {6.24, 0.0002}, {12.48, 0.0002}, {19.2, 0.0002}, {26.4, 0.0002}, {31.2, 0.0002}, {34.8, 0.0002}, {27, 0.0002}, {27, 0.0002}, 
		                                       {0.33, 0.0002}, {0.36, 0.0002}, {1.116, 0.0002}, {3.06, 0.0002}, {5.64, 0.0002}, {12.24, 0.0002}, {17.4, 0.0002}, {25.2, 0.0002}, {32.4, 0.0002}, {30, 0.0002}, {24.3, 0.0002}, {27.9, 0.0002},  
		                                       {0.285, 0.0002}, {0.345, 0.0002}
		                                   };

        public override double GetValue(int wellIndex, int timeIndex, int spectralIndex)
        {
            ValidateParameterInput(wellIndex, "wellIndex");
            ValidateParameterInput(timeIndex, "timeIndex");
            // Checks run in the same order as in the absorbance generator, so a negative
            // spectralIndex is rejected before wellIndex is reduced or used.
            ValidateParameterInput(spectralIndex + 1, "spectralIndex");
            RejectNegativeSpectralIndex(spectralIndex);
            wellIndex %= 96; // restricting to possible well indexes within a plate

            // Unlike the absorbance generator there is no division by 275. Example: well 0 is
            // {0.2, 0.0001}; with timeIndex 100 and spectralIndex 0 this gives 100*(0.2 - 0.01) =
            // 19.
            return Math.Round((1.0 / (spectralIndex + 1)) * timeIndex * (mParameterList[wellIndex, 0] - mParameterList[wellIndex, 1] * timeIndex), 5);
        }
    }
}
