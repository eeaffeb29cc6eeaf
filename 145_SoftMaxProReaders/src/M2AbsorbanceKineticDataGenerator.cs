namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Provides a data source for reading values in kinetic projects
    /// </summary>
    public class M2AbsorbanceKineticDataGenerator : MaxlineKineticDataGenerator
    {
        /// <summary>
        /// Value for time mapping time to read at.
        /// </summary>
        private const double AValueAbsorbance = 4.0;

        /// <inheritdoc />
        public M2AbsorbanceKineticDataGenerator()
            : base(AValueAbsorbance)
        {
        }
    }
}
