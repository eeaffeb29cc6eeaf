// using GALRARIX.ParameterConstraintManager; (nothing of it is used, and no part holds such a namespace)
using GALRARIX.Utilities;
// using SoftMaxPro.Readers.PlateSupport; (nothing of it is used, and no part holds such a namespace)
// using SoftMaxPro.Readers.Reader; (nothing of it is used, and no part holds such a namespace)
// using SoftMaxPro.Readers.ReaderCommandResponse; (nothing of it is used, and no part holds such a namespace)
// using SoftMaxPro.ReaderWriter; (nothing of it is used, and no part holds such a namespace)
// using SoftMaxPro.Util; (nothing of it is used, and no part holds such a namespace)
using System.Collections.ObjectModel;
// using SMPPlateMap = SoftMaxPro.PlateSupport.PlateMap; (the alias is not used, and no part holds such a type)

namespace SoftMaxPro.Readers.SettingsModel
{
	/// <summary>
	/// Absorbance-only plate settings for 190 to 850 nm, with no custom plates and no cuvette; path
	/// check is supported.
	/// </summary>
	public class SpectraMax190Settings : SpectraMaxPlus384Settings
	{
        public const int CMinWavelength = 190;
        public const int CMaxWavelength = 850;

        /// <summary>
        /// Spectra Max 190 reader min wavelength is 190nm
        /// </summary>
        public override int MinWavelength
        {
            get
            {
                return CMinWavelength;
            }
        }

        /// <summary>
        /// Spectra Max 190 reader max wavelength is 850nm
        /// </summary>
        public override int MaxWavelength
        {
            get
            {
                return CMaxWavelength;
            }
        }
		
		public SpectraMax190Settings()
		{
            // Runs after the base constructor, so these feature flags override whatever the base
            // set.
            InitializeReaderFeatures();
		}
		
        /// <summary>
        /// Constructs a new SpectraMax190Settings by making copies of the parameters of the given SpectraMax190Settings
        /// </summary>
        /// <param name="originalObject">The SpectraMax190Settings to copy</param>
        public SpectraMax190Settings(SpectraMax190Settings originalObject)
		    : base(originalObject)
		{
            // Runs after the base copy, so the feature flags are reset to the 190 values rather
            // than copied from the original.
            InitializeReaderFeatures();
        }

        public override string MicroplateGroup
        {
			get
			{
                return "SpectraMax190Whisper";
			}
        }
        
		/// <summary>
		/// Speed read support depends on the read type, so it is recomputed whenever the time-based
		/// settings change.
		/// </summary>
		protected override void UpdateTimeBasedSettings()
		{
			base.UpdateTimeBasedSettings();
			this.UpdateSpeedReadSupported();
		}

        public override Collection<ReaderInterface.ReadMode> GetSupportedReadModes()
        {
            return new Collection<ReaderInterface.ReadMode>() 
            {
                ReaderInterface.ReadMode.Absorbance
            };
        }

        public override Collection<ReaderInterface.ReadType> GetSupportedReadTypes()
        {
            return new Collection<ReaderInterface.ReadType>() 
            { 
                ReaderInterface.ReadType.Endpoint,
                ReaderInterface.ReadType.Kinetic,
                ReaderInterface.ReadType.Spectrum,
            };
        }

        public override Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
        {
            return new Collection<ReadModeAndType>()
            {
                new ReadModeAndType(ReaderInterface.ReadMode.Absorbance, ReaderInterface.ReadType.Endpoint),
                new ReadModeAndType(ReaderInterface.ReadMode.Absorbance, ReaderInterface.ReadType.Kinetic),
                new ReadModeAndType(ReaderInterface.ReadMode.Absorbance, ReaderInterface.ReadType.Spectrum)
            };
        }

        private void InitializeReaderFeatures()
        {
            this.IsCustomPlatesSupported = false; // Custom plates not supported for Spectramax 190.
            this.IsCuvetteSupported = false; // Cuvette not supported for Spectramax 190.
            this.IsPathCheckSupported = true; // Supports path check but not cuvette read
            this.UpdateSpeedReadSupported();
        }

        private void UpdateSpeedReadSupported()
        {
            // Only Spectrum reads allow speed read; Endpoint and Kinetic turn it off.
            switch (this.mReadType)
            {
                case ReaderInterface.ReadType.Spectrum:
                    this.IsSpeedReadSupported = true;
                    break;

                default:
                    this.IsSpeedReadSupported = false;
                    break;
            }
        }
	}
}
