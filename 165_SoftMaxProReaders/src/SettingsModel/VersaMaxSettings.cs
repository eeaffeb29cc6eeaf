/*
 * Adapts the SpectraMax 190 settings for an absorbance-only reader with endpoint and kinetic
 * reads, a minimum wavelength of 340 and the inherited CMaxWavelength as maximum.
 * InitializeReaderFeatures turns off custom plates, cuvettes, path check and speed read, and caps
 * absorbance at two wavelengths. It runs after each constructor and after CopyFrom, and the cap is
 * applied again after every wavelength settings update.
 */
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class VersaMaxSettings : SpectraMax190Settings
    {
        #region Constructors
        public VersaMaxSettings()
            : base()
        {
            InitializeReaderFeatures();
        }

        public VersaMaxSettings(VersaMaxSettings originalObject)
            : base(originalObject)
        {
            InitializeReaderFeatures();
        }
        #endregion Constructors

        #region Overrides

        #region SettingsType related (VersaMaxSettings)

        public override string MicroplateGroup
        {
            get
            {
                return "SpectraMax190";
            }
        }

        /// <summary>
        /// These overrides drop the spectrum read type, leaving absorbance endpoint and kinetic as
        /// the only combinations.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<ReadMode> GetSupportedReadModes()
        {
            return new System.Collections.ObjectModel.Collection<ReadMode>
                       {
                           ReadMode.Absorbance
                       };
        }

        public override System.Collections.ObjectModel.Collection<ReadType> GetSupportedReadTypes()
        {
            return new System.Collections.ObjectModel.Collection<ReadType>
                {
                    ReadType.Endpoint,
                    ReadType.Kinetic
                };
        }

        public override System.Collections.ObjectModel.Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
        {
            return new System.Collections.ObjectModel.Collection<ReadModeAndType>
                    {
                        new ReadModeAndType(ReadMode.Absorbance, ReadType.Endpoint),
                        new ReadModeAndType(ReadMode.Absorbance, ReadType.Kinetic)
                    };
        }
        #endregion SettingsType related (VersaMaxSettings)

        protected override WavelengthRanges GetSupportedWavelengthRanges()
        {
            if (mWavelengthRanges == null)
            {
                mWavelengthRanges = new WavelengthRanges();
            }
            // The lower bound is the fixed value 340 rather than MinWavelength, so it ignores that
            // property.
            mWavelengthRanges.AbsorbanceMinimum = 340;
            mWavelengthRanges.AbsorbanceMaximum = CMaxWavelength;
            return mWavelengthRanges;
        }

        protected override void UpdateWavelengthSettings()
        {
            //base reads the model file does not set max allowed wavelengths
            base.UpdateWavelengthSettings();
            // Runs after the base update, so the limit of two applies to whatever wavelength
            // settings the base left in place.
            SetMaximumAbsorbanceWavelengths();
        }

        private void SetMaximumAbsorbanceWavelengths()
        {
           
            // Only absorbance read mode with absorbance wavelength settings gets the cap; other
            // modes or settings types pass through unchanged.
            switch (mReadMode)
            {
                case ReadMode.Absorbance:
                    {
                        MaxlineAbsorbanceWavelengthSettings absSettings    
                            = mWavelengthSettings as MaxlineAbsorbanceWavelengthSettings;

                        if (absSettings != null)
                        {
                            absSettings.MaximumWavelengths = 2;
                        }
                    }
                    break;
                default:
                    break;
            }

        }

        #endregion Overrides

        #region Methods

        private void InitializeReaderFeatures()
        {
            IsCustomPlatesSupported = false;
            IsCuvetteSupported = false;
            IsPathCheckSupported = false;
            IsSpeedReadSupported = false;
           
            SetMaximumAbsorbanceWavelengths();
        }

        #endregion Methods

        public override void CopyFrom(object inSettings)
        {
            base.CopyFrom(inSettings);
            // The base copy runs first, then the feature flags and wavelength cap are forced
            // again, so values copied from the source do not stay in effect.
            InitializeReaderFeatures();
        }
    }
}
