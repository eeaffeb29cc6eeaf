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
	/// Same as the 190 except for the 340 to 850 nm range, a different microplate group, and speed
	/// read that is always off.
	/// </summary>
	public class SpectraMax340Settings : SpectraMax190Settings
	{
        public const int CMinWavelength = 340;
        public const int CMaxWavelength = 850;

        /// <summary>
        /// Spectra Max 340 reader min wavelength is 340nm
        /// </summary>
        public override int MinWavelength
        {
            get
            {
                return CMinWavelength;
            }
        }

        /// <summary>
        /// Spectra Max 340 reader max wavelength is 850nm
        /// </summary>
        public override int MaxWavelength
        {
            get
            {
                return CMaxWavelength;
            }
        }
		
		public SpectraMax340Settings()
		{
            // This runs after the base 190 initialisation, so speed read is forced off here even
            // for Spectrum reads.
            InitializeReaderFeatures();
		}
		
        /// <summary>
        /// Constructs a new SpectraMax340Settings by making copies of the parameters of the given SpectraMax340Settings
        /// </summary>
        /// <param name="originalObject">The SpectraMax340Settings to copy</param>
        public SpectraMax340Settings(SpectraMax340Settings originalObject)
		    : base(originalObject)
		{
            InitializeReaderFeatures();
        }

        /// <summary>
        /// Plate definitions are taken from the Plus384 group, not the 190 group.
        /// </summary>
        public override string MicroplateGroup
        {
			get
			{
                return "Plus384";
			}
        }

		/// <summary>
		/// The 190 turns speed read on for Spectrum reads whenever the time-based settings change;
		/// the 340 keeps it off.
		/// </summary>
		protected override void UpdateTimeBasedSettings()
		{
			base.UpdateTimeBasedSettings();
			this.IsSpeedReadSupported = false;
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
            System.Collections.ObjectModel.Collection<ReaderInterface.ReadType> returnValue = new Collection<ReaderInterface.ReadType>() 
            { 
                ReaderInterface.ReadType.Endpoint,
                ReaderInterface.ReadType.Kinetic,
                ReaderInterface.ReadType.Spectrum,
            };
            return returnValue;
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
            this.IsCustomPlatesSupported = false; // Custom plates not supported for Spectramax 340.
            this.IsCuvetteSupported = false; // Cuvette not supported for Spectramax 340.
            this.IsPathCheckSupported = true; // Supports path check but not cuvette read
            // UpdateTimeBasedSettings keeps it off when the read type changes later.
            this.IsSpeedReadSupported = false;
        }
     }
}
