using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Simulated M2e port. It keeps all Maxline simulator behaviour and changes only the reported
    /// model string.
    /// </summary>
    public class SimulatedM2eComPort : SimulatedMaxlineComPort
    {
        public SimulatedM2eComPort()
        {
            ReaderModel = "SPECTRAmax M2e";
        }
    }

    /// <summary>
    /// Base simulated port for M2, and for the Gemini ports that derive from it.
    /// </summary>
    public class SimulatedM2ComPort : SimulatedMaxlineComPort
    {
        public SimulatedM2ComPort()
        {
            ReaderModel = "SPECTRAmax M2";
        }

        /// <summary>
        /// derived class needs to override it if it has different data or data generator
        /// </summary>
        /// <returns>double kinetic data</returns>
        protected override double GenerateKineticValue(int rowIndex, int columnIndex, int timeIndex, int seriesIndex, ReadMode readMode)
        {
            // for kinetic read :ABS mode uses absorbance data generator
            // FLU mode and other modes use fluorescence data generator

            MaxlineKineticDataGenerator dataGenerator;
            // Absorbance uses the absorbance generator. Every other mode, including luminescence
            // and top reads, falls back to the fluorescence generator.
            if (readMode == ReadMode.Absorbance)
            {
                // A new generator is created for every value requested.
                dataGenerator = new M2AbsorbanceKineticDataGenerator();
            }
            else
            {
                dataGenerator = new M2FluorescenceKineticDataGenerator();
            }

            return dataGenerator.GetValue(rowIndex, columnIndex, timeIndex, seriesIndex);
        }
    }
}
