/*
 * Sets the Plus384 timing constants for kinetic cuvette reads and estimates each interval's
 * monochromator move time and data acquisition time from them and the stored wavelengths. The
 * overrides hand work to private helpers, which pass these constants to KineticMeasurements.
 */
using GALRARIX.CommonComponents.ReaderWriter;
// using SoftMaxPro.Readers.Reader; (nothing of it is used, and no part holds such a namespace)
using SoftMaxPro.Readers.SettingsModel;
using System.Collections.Generic;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class SpectraMaxPlus384KineticCuvetteIntervalModel : KineticCuvetteIntervalModel
    {
        public SpectraMaxPlus384KineticCuvetteIntervalModel()
            : base()
        {
            // These values are set in the constructor, so both calculations below and any
            // base-class use of them see the Plus384 figures from the start.
            this.TimeToMoveMonochromatorGrating = 5;
            this.MinimumTimeToMoveMonochromatorGrating = 400;
            this.TimeToAcquireCuvetteData = 1200;
            this.TimeToMoveFilter = 1000;
            this.NumberOfFlashesNormal = 10;
        }

        public override double CalculateCuvetteMonochromatorMoveTime(ISMPReaderSettings readerSettings)
        {
            return this.CalculateCuvetteMonochromatorMove(readerSettings);
        }

        public override double CalculateCuvetteAcquisitionTime(ISMPReaderSettings readerSettings)
        {
            return this.CalculateCuvetteAcquisitionTime();
        }

        private double CalculateCuvetteMonochromatorMove(ISMPReaderSettings readerSettings)
        {
            bool hasAFilter = this.ReaderHasAFilter;

            var excitationWavelengths = this.ExcitationWavelengths;
            // With no stored excitation wavelengths, the reader settings are checked first through
            // KineticMeasurements, which also sets hasAFilter through its out parameter and
            // replaces the value taken from ReaderHasAFilter.
            if (excitationWavelengths.Count == 0)
            {
                var emissionWavelengths = this.EmissionWavelengths;
                KineticMeasurements.CheckForKineticSettingsAndGetReaderDataIfOk(readerSettings,
                    excitationWavelengths, emissionWavelengths, out hasAFilter);
            }
            double FirstPoint = KineticMeasurements.CalculateMonochromatorMoveTime(excitationWavelengths, EmissionWavelengths,
                SwitchPoints, readerSettings.ReadMode, hasAFilter, true,
                MinimumTimeToMoveMonochromatorGrating, TimeToMoveMonochromatorGrating, TimeToMoveFilter);

            // The first-point move time is doubled; a first point of 400 gives 800.
            return FirstPoint * 2;
        }

        private double CalculateCuvetteAcquisitionTime()
        {
            // Time grows linearly with the wavelength count: three excitation wavelengths at 1200
            // each give 3600, and none gives 0.
            return ExcitationWavelengths.Count * this.TimeToAcquireCuvetteData;
        }
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
        }

       public override bool Deserialize(ISectionReader sectionReader)
        {

           return base.Deserialize(sectionReader);
        }
    }
}
