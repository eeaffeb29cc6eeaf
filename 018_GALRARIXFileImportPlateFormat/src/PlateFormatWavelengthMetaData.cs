using System;
using System.Collections.Generic;
using GALRARIX.Import.Interfaces;

namespace GALRARIX.FileImport.PlateFormat
{
    /// <summary>
    /// Provides access to metadata relating to the wavelengths readings in a plate imported from SoftMax Pro .SPP format files.
    /// </summary>
    class PlateFormatWavelengthMetaData : IWavelengthMetaData
    {
        private readonly ISmpPlateImportData mSmpPlateImporter;

        /// <summary>
        /// Constructs an instance of the object.
        /// </summary>
        /// <param name="smpPlateImporter"> imported SoftMax Pro plate data</param>
        public PlateFormatWavelengthMetaData(ISmpPlateImportData smpPlateImporter)
        {
            mSmpPlateImporter = smpPlateImporter;
        }

        /// <inheritdoc/>
        public IEnumerable<double> GetMeasureWavelengths()
        {
            // This returns the parsed plate's collection as it is, so callers see the same
            // sequence the plate holds.
            return mSmpPlateImporter.Wavelengths;
        }

        /// <inheritdoc/>
        public double GetSpectrumSweepStartWavelength()
        {
            return mSmpPlateImporter.SpectrumStartWavelength;
        }

        /// <inheritdoc/>
        public double GetSpectrumSweepEndWavelength()
        {
            return mSmpPlateImporter.SpectrumEndWavelength;
        }

        /// <inheritdoc/>
        public double GetSpectrumSweepStepValue()
        {
            return mSmpPlateImporter.SpectrumWavelengthStep;
        }

        /// <inheritdoc/>
        public bool IsEmissionSweep()
        {
            // A missing sweep option counts as not an emission sweep. The match ignores case, so
            // "emission sweep" also returns true.
            return mSmpPlateImporter.SweepOption != null && mSmpPlateImporter.SweepOption.Equals("Emission Sweep", StringComparison.OrdinalIgnoreCase);
        }

        /// <inheritdoc/>
        public double GetSpectrumSweepFixedWavelength()
        {
            return mSmpPlateImporter.SweepFixedWavelength;
        }

        /// <inheritdoc/>
        public IEnumerable<double> GetExcitationWavelengths()
        {
            // Excitation and cutoff wavelengths are returned as parsed, with no check that their
            // counts match the measure wavelengths.
            return mSmpPlateImporter.ExcitationWavelengths;
        }

        /// <inheritdoc/>
        public IEnumerable<double> GetCutOffWavelengths()
        {
            // Cutoff wavelengths are taken from the parsed filter wavelengths.
            return mSmpPlateImporter.FilterWavelengths;
        }
    }
}
