using System;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Provides a data source for reading values in kinetic projects
    /// </summary>
    public class MaxlineKineticDataGenerator : KineticDataGenerator
    {
        /// <summary>
        /// List use for holding Maxline generato B values
        /// </summary>
        private readonly double[][] mBValueList;

        /// <summary>
        /// Value for time mapping time to read at.
        /// </summary>
        private readonly double mAValue = 4.0;

        /// <summary>
        /// Initializes a new instance of the MaxlineKineticDataGenerator class.
        /// </summary>
        public MaxlineKineticDataGenerator(double value)
        {
            // Scales the curve's plateau: values approach this number as time grows.
            mAValue = value;
            this.mBValueList = GetBValueCoefficients();
        }

        /// <summary>
        /// Overload to supply the preferred Maxline value calculation
        /// </summary>
        /// <param name="rowIndex">Row Index</param>
        /// <param name="columnIndex">Column Index</param>
        /// <param name="timeIndex">Current time index</param>
        /// <param name="spectralIndex">Current spectral index</param>
        /// <returns>The value to assign at the current row, col, and time</returns>
        public virtual double GetValue(int rowIndex, int columnIndex, int timeIndex, int spectralIndex)
        {
            ValidateParameterInput(rowIndex, "rowIndex");
            ValidateParameterInput(columnIndex, "colIndex");
            ValidateParameterInput(timeIndex, "timeIndex");
            // spectralIndex is validated like the row index; as that check lets any int pass and
            // -1 would divide by zero below, a negative index is rejected here.
            ValidateParameterInput(spectralIndex, "spectralIndex");
            RejectNegativeSpectralIndex(spectralIndex);

            // Limit to smallest plate size to prevent array bounds error.
            rowIndex %= 8;
            columnIndex %= 12;

            var bValue = this.mBValueList[rowIndex][columnIndex];
            // A*(1 - e^(-b*t)) rises from 0 at t = 0 toward A. With A = 4, b = 0.104 and t = 10,
            // the value is 4*(1 - e^-1.04), about 2.587.
            var aCalculation = this.mAValue * (1.0 - Math.Exp(-1.0 * bValue * timeIndex));
            // Each later spectral index is scaled by 1/(n+1), so index 1 gives half the value of
            // index 0.
            var weightedSpectralValue = 1.0 / (spectralIndex + 1.0);
            return Math.Round(aCalculation * weightedSpectralValue, 5);
        }

        /// <summary>
        /// B Value List has a B-Value for each well in a list, 96 (8 rows by 12 columns) unique values
        /// </summary>
        /// <returns>Returns the b-value list used when creating the Maxline read values</returns>
        private static double[][] GetBValueCoefficients()
        {
            return new[]
            {
                new[] { 0.104, 0.052, 0.026, 0.013, 0.0065, 0.00325, 0.001625, 0.000813, 0.000406, 0.000203, 0.000102, 0.000051 },
                new[] { 0.11, 0.055, 0.0275, 0.01375, 0.006875, 0.003438, 0.001719, 0.000859, 0.00043, 0.000215, 0.000107, 0.000054 },
                new[] { 0.09, 0.045, 0.0225, 0.01125, 0.005625, 0.002813, 0.001406, 0.000703, 0.000352, 0.000176, 0.000088, 0.000044 },
                new[] { 0.096, 0.048, 0.024, 0.012, 0.006, 0.003, 0.0015, 0.00075, 0.000375, 0.000188, 0.000094, 0.000047 },
                new[] { 0.07, 0.046667, 0.031111, 0.020741, 0.013827, 0.009218, 0.006145, 0.004097, 0.002731, 0.001821, 0.001214, 0.000809 },
                new[] { 0.065, 0.043333, 0.021667, 0.010833, 0.005417, 0.002708, 0.001354, 0.000677, 0.000339, 0.000169, 0.000085, 0.000042 },
                new[] { 0.06, 0.035294, 0.020761, 0.012212, 0.007184, 0.004226, 0.002486, 0.001462, 0.00086, 0.000506, 0.000298, 0.000175 },
                new[] { 0.055, 0.032353, 0.019031, 0.011195, 0.006585, 0.003874, 0.002279, 0.00134, 0.000788, 0.000464, 0.000273, 0.00016 }
            };
        }
    }
}
