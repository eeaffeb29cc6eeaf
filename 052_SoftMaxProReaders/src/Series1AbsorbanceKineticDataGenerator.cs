namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Represents a custom data generator providing Absorbance reader
    /// kinetic values.
    /// </summary>
    public class Series1AbsorbanceKineticDataGenerator : MaxlineKineticDataGenerator
    {
        /// <summary>
        /// The maximum Absorbance reader absorbance value returned by
        /// Maxline readers in Abs.
        /// </summary>
        private const double MaximumAbsorbanceValue = 4.0;

        /// <summary>
        /// The offset value, added to all values returned, in Abs.
        /// </summary>
        private const double OffsetValue = 0.2;

        /// <summary>
        /// Initializes a new instance of the 
        /// Series1AbsorbanceKineticDataGenerator class.
        /// </summary>
        public Series1AbsorbanceKineticDataGenerator()
            : base(MaximumAbsorbanceValue - OffsetValue)
        {
        }

        /// <summary>
        /// Gets the value of the Absorbance generator at a particular plate
        /// coordinate, time and spectral index.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="columnIndex">The column index.</param>
        /// <param name="timeIndex">The time index.</param>
        /// <param name="spectralIndex">The spectral index.</param>
        /// <returns>The value at the specified time index, in Abs,
        /// not ten-thousandths of Abs.</returns>
        public override double GetValue(
            int rowIndex,
            int columnIndex,
            int timeIndex,
            int spectralIndex)
        {
            // The spectral index is ignored. The base generator always receives 0, so every
            // wavelength returns the same curve.
            double value = base.GetValue(
                rowIndex,
                columnIndex,
                timeIndex,
                0);

            // The base generator is built with a ceiling of 3.8 (4.0 minus 0.2). Adding the 0.2
            // offset here keeps results at or below 4.0 Abs, as long as the base caps values at
            // its constructor argument.
            return value + OffsetValue;
        }
    }
}
