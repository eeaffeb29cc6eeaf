using System;
using System.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// SpectraMax M5 kinetic cuvette interval measurement model
    /// </summary>
    public class SpectraMaxM5KineticCuvetteIntervalModel: 
        KineticCuvetteIntervalModel
    {
        /// <summary>
        /// These are the M5 cuvette timing constants, including a 500 acquisition time used for
        /// absorbance.
        /// </summary>
        public SpectraMaxM5KineticCuvetteIntervalModel():
            base()
        {
            TimeToMoveMonochromatorGrating = 5L;
            MinimumTimeToMoveMonochromatorGrating = 400L;
            TimeToAcquireCuvetteData = 500L;
            TimeToMoveFilter = 1000L;
            NumberOfFlashesNormal = 10L;
        }
        /// <summary>
        /// SpectraMaxM5 implementation of a CuvettePlate estimator function
        /// </summary>
        /// <param name="readerSettings">A settings object.</param>
        /// <returns> Acquisition time in milliseconds.</returns>
        public override double CalculateCuvetteAcquisitionTime(ISMPReaderSettings readerSettings)
        {
            return CalculateM5CuvetteAcquisitionTime(readerSettings);
        }

        /// <summary>
        /// Estimates the acquisition time per excitation wavelength, then multiplies by the number
        /// of excitation wavelengths; with no wavelengths the result is 0.
        /// </summary>
        private double CalculateM5CuvetteAcquisitionTime(ISMPReaderSettings readerSettings)
        {
            double cuvetteAcquisitionTime = 0.0;

            // A settings object that is not MaxlineSettings makes this null and throws on access,
            // except in absorbance mode, which never touches it.
            var sensitivitySettings = (readerSettings as MaxlineSettings).SensitivitySettings;

            switch (readerSettings.ReadMode)
            {
                case ReadMode.Absorbance:
                    cuvetteAcquisitionTime = TimeToAcquireCuvetteData;
                    break;
                case ReadMode.Luminescence:
                    cuvetteAcquisitionTime = sensitivitySettings.IntegrationTime;
                    break;
                default:    // Fluorescence and TRF
                    // Uses integer division when FlashesPerRead is an integer. For example, 100
                    // flashes gives (1 + 0.5) * 5000 = 7500, while 50 flashes gives (0 + 0.5) *
                    // 5000 = 2500.
                    cuvetteAcquisitionTime = (sensitivitySettings.FlashesPerRead / 100 + 0.5) * 5000;
                    break;
            }

            cuvetteAcquisitionTime = cuvetteAcquisitionTime * ExcitationWavelengths.Count();

            return cuvetteAcquisitionTime;
        }
        #region ISerializable Members

        /// <summary>
        /// Serialize the current object to the given writer
        /// </summary>
        /// <param name="sectionWriter">The writer to use for serialization</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // Call the base class Serialize()
            base.Serialize(sectionWriter);
        }


        /// <summary>
        /// Deserialize from the given reader and update the current object
        /// </summary>
        /// <param name="sectionReader">The reader to use for deserialization</param>
        /// <returns>True if deserialization is successful.</returns>
        /// <remarks>The derived class can also customize deserialization version. For example, the older version may not be able to 
        /// recognize new items in it. As a result, the derived class can employ a different algorithm for deserializing the older version
        /// or skip those newly added items (i.e. do not DE-serialize these items to the current object).</remarks>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            return base.Deserialize(sectionReader);
        }
        #endregion
    }
}
