/*
 * Simulated serial ports that report themselves as SPECTRAmax M5, M4, M3 or M5e. The M5 port only
 * sets ReaderModel. The M4, M3 and M5e ports derive from it and overwrite that name after its
 * constructor has run, and the M5e port also replaces kinetic, spectrum and well-scan value
 * generation with mode-specific generators.
 */
using System;
// using GALRARIX.PlateUtilities; (nothing of it is used, and no part holds such a namespace)
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers
{
    public class SimulatedM5ComPort : SimulatedMaxlineComPort
    {
        public SimulatedM5ComPort()
        {
            ReaderModel = "SPECTRAmax M5";
        }
    }

    public class SimulatedM4ComPort : SimulatedM5ComPort
    {
        public SimulatedM4ComPort()
        {
            ReaderModel = "SPECTRAmax M4";
        }
    }

    public class SimulatedM3ComPort : SimulatedM5ComPort
    {
        public SimulatedM3ComPort()
        {
            ReaderModel = "SPECTRAmax M3";
        }
    }

    public class SimulatedM5eComPort : SimulatedM5ComPort
    {
        public SimulatedM5eComPort()
        {
            ReaderModel = "SPECTRAmax M5e";
        }

        /// <summary>
        /// A new generator is made for every value, chosen by read mode: fluorescence and
        /// absorbance each get their own, and any other mode gets the general one.
        /// </summary>
        protected override double GenerateKineticValue(int rowIndex, int columnIndex, int timeIndex, int seriesIndex, ReadMode readMode)
        {
            KineticDataGenerator kineticDataGenerator;
            switch (readMode)
            {
                case ReadMode.Fluorescence:
                    kineticDataGenerator = new FluorescenceKineticDataGenerator();
                    break;
                case ReadMode.Absorbance:
                    kineticDataGenerator = new AbsorbanceKineticDataGenerator();
                    break;
                default:
                    kineticDataGenerator = new KineticDataGenerator();
                    break;
            }

            var plateIndex = rowIndex * TotalNumberOfColumns + columnIndex; // convert plate position into a linear reading index
            // Row-major: with 12 columns, row 1 column 3 gives 1 * 12 + 3 = 15.
            return kineticDataGenerator.GetValue(plateIndex, timeIndex, seriesIndex);
        }

        protected override double GenerateSpectrumValue(int rowIndex, int columnIndex, int spectralIndex, ReadMode readMode)
        {
            SpectrumDataGenerator spectrumDataGenerator;
            // Only absorbance gets the absorbance generator; every other mode, time-resolved
            // included, falls to the fluorescence one.
            if (readMode == ReadMode.Absorbance)
            {
                spectrumDataGenerator = new AbsorbanceSpectrumDataGenerator(SpectrumStartWavelength, SpectrumStep);
            }
            else
            {
                spectrumDataGenerator = new FluorescenceSpectrumDataGenerator(SpectrumStartWavelength, SpectrumStep);
            }

            var plateIndex = rowIndex * TotalNumberOfColumns + columnIndex; // convert plate position into a linear reading index
            return spectrumDataGenerator.GetValue(plateIndex, spectralIndex);
        }

        /// <summary>
        /// Ignores well position and spectral index; the value grows linearly with dataSetIndex, so
        /// index 5 of 10 data sets gives 2.0 for absorbance and 500 otherwise. The double cast
        /// avoids integer division, which would give 0 in that example.
        /// </summary>
        protected override double GenerateWellScanValue(int rowIndex, int columnIndex, int spectralIndex, int dataSetIndex, ReadMode readMode)
        {
            if (readMode == ReadMode.Absorbance)
            {
                // Range 0 to 4 for Absorbance
                return 4 * (double)dataSetIndex / ExpectedNumberOfDataSets; 
            }
            else
            {
                // Range 0 to 1000 otherwise
                return 1000 * (double)dataSetIndex / ExpectedNumberOfDataSets;
            }
        }
    }
}
