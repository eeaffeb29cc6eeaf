namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Provides a data source for reading values in kinetic projects
    /// </summary>
    public class M2FluorescenceKineticDataGenerator : MaxlineKineticDataGenerator
    {
        /// <summary>
        /// Value for time mapping time to read at.
        /// </summary>
        private const double AValueOthers = 400.0;

        /// <inheritdoc />
        public M2FluorescenceKineticDataGenerator()
            : base(AValueOthers)
        {
        }
    }
}
