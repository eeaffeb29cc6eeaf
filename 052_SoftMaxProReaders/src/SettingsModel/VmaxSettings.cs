/*
 * Describes the settings of an absorbance-only plate reader that accepts only 96-well plates,
 * built on MaxlineSettings. Construction, CopyFrom and Deserialize each finish by comparing the
 * current plate against a fresh descriptor for the reader's microplate group, resetting the plate
 * and read area when they differ. The wavelength settings are Series1WavelengthSettings; the
 * filter configuration is kept here and pushed into them whenever either one is replaced. The
 * kinetic settings get a VMaxKineticPlateIntervalModel for minimum interval checks.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.PlateLibrary;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.ReaderSettings5XConverter;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReaderInterface;


namespace SoftMaxPro.Readers.SettingsModel
{
    public class VmaxSettings : MaxlineSettings
    {
        /// <summary>
        /// Held here as well as in the wavelength settings so UpdateWavelengthSettings can re-apply
        /// it to a newly created wavelength object.
        /// </summary>
        private FilterConfiguration mCurrentFilterConfiguration;

        public VmaxSettings()
            : base()
        {
            ReadMode = ReadMode.Absorbance;
            InitializeReaderFeatures();
        }

        public VmaxSettings(VmaxSettings originalObject)
            : base(originalObject)
        {
            InitializeReaderFeatures();
        }

        /// <summary>
        /// The protected setter lets derived readers turn shake off after this class's setup; the
        /// settings pane lists automix only when this is true.
        /// </summary>
        public bool IsShakeSupported { get; protected set; }

        /// <summary>
        /// Initialize all supported settings for the reader.
        /// </summary>
        private void InitializeReaderFeatures()
        {
            IsCustomPlatesSupported = true;
            IsCuvetteSupported = false;
            IsPathCheckSupported = false;
            IsShakeSupported = true;
            // Replaces the kinetic interval model with this reader's own, so minimum-interval
            // checks use its timings.
            UpdateReaderKineticIntervalSettings();
            CompareAndUpdatePlateDescriptor();
        }

        private void CompareAndUpdatePlateDescriptor()
        {
            PlateDescriptor newPlateDescriptor = new PlateDescriptor(MicroplateGroup);
            MicroplateSpecification newPlateSpec = newPlateDescriptor.Microplate.PlateSpecification;
            MicroplateSpecification currentPlateSpec = mPlate.Microplate.PlateSpecification;
            // A plate whose well, row or column count differs from the group's default, or a read
            // area whose selection does not hold exactly 96 entries, is replaced by the default
            // plate with a new read area built from it.
            if (newPlateSpec.NumberOfWells != currentPlateSpec.NumberOfWells ||
                    newPlateSpec.NumberOfRows != currentPlateSpec.NumberOfRows ||
                    newPlateSpec.NumberOfColumns != currentPlateSpec.NumberOfColumns ||
                    mReadAreaSettings.SelectedRowColumns.Count != 96)
            {
                mPlate = newPlateDescriptor;
                ReadAreaSettings = new ReadAreaSettings(mPlate);
            }
        }

		public override string MicroplateGroup
		{
			get { return "SpectraMax190"; }
		}

		public override SettingsType SettingsType
		{
			get { return SettingsType.Plate; }
		}

		public override void UpdateKineticIntervalSettings()
		{
			UpdateReaderKineticIntervalSettings();
		}

		private void UpdateReaderKineticIntervalSettings()
		{
			// Applies only when the time-based settings are the Maxline kinetic type; otherwise
			// the call does nothing.
			MaxlineKineticSettings maxlinekineticsettings = TimeBasedSettings as MaxlineKineticSettings;
			if (maxlinekineticsettings != null)
			{
				maxlinekineticsettings.PlateMinimumInterval = new VMaxKineticPlateIntervalModel();
			}
		}

		public override Collection<ReadMode> GetSupportedReadModes()
		{
			return new Collection<ReadMode> { ReadMode.Absorbance };
		}

		public override Collection<ReadType> GetSupportedReadTypes()
		{
			return new Collection<ReadType> { ReadType.Endpoint, ReadType.Spectrum };
		}

		public override Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
		{
			Collection<ReadModeAndType> readModeAndTypeCombinations = new Collection<ReadModeAndType>();
			readModeAndTypeCombinations.Add(new ReadModeAndType(ReadMode.Absorbance, ReadType.Endpoint));
			readModeAndTypeCombinations.Add(new ReadModeAndType(ReadMode.Absorbance, ReadType.Spectrum));
			return readModeAndTypeCombinations;
		}

		#region MaxlineSettings Members

		/// <summary>
		///  Override from the MaxlineSettings class. VMax doesn't support path check.
		/// </summary>
		public override Collection<double> GetInstalledPathCheckFilters()
		{
			return new Collection<double>();

		}

		public override Collection<double> GetWavelengths()
		{
			Collection<double> wavelengths = new Collection<double>();
			// The result holds a single value, the one wavelength of the Series1 wavelength
			// settings.
			Series1WavelengthSettings series1WavelengthSettings = mWavelengthSettings as Series1WavelengthSettings;
			wavelengths.Add(series1WavelengthSettings.Wavelength);
			return wavelengths;
		}

		public FilterConfiguration CurrentFilterConfiguration
		{
			get { return mCurrentFilterConfiguration; }

			set
			{
				mCurrentFilterConfiguration = value;
				Series1WavelengthSettings series1WavelengthSettings = mWavelengthSettings as Series1WavelengthSettings;
				// Skipped when the wavelength settings are not Series1 ones; the value is still
				// stored and applied when UpdateWavelengthSettings rebuilds them.
				if (series1WavelengthSettings != null)
				{
					series1WavelengthSettings.CurrentFilterConfiguration = mCurrentFilterConfiguration;
				}
			}
		}

		#endregion

		#region MaxlineSettings Members

		protected override void UpdateWavelengthSettings()
		{
			mWavelengthSettings = new Series1WavelengthSettings();
			if (CurrentFilterConfiguration != null)
			{
				(mWavelengthSettings as Series1WavelengthSettings).CurrentFilterConfiguration = CurrentFilterConfiguration;
			}
		}

		#endregion

		public override MaxlineSettingsPaneViewModel GetSettingsViewModel()
		{
			return new Series1SettingsPaneViewModel(this);
		}

		protected override void UpdateMoreSettings(MoreSettings currentMoreSettings)
		{
			base.UpdateMoreSettings(currentMoreSettings);

			// Runs after the base update so these three options stay hidden in the reader's More
			// settings.
			mMoreSettings.IsCarriageSpeedDisplayed = false;
			mMoreSettings.IsReadOrderDisplayed = false;
			mMoreSettings.IsSettlingTimeDisplayed = false;
		}

		public override void CopyFrom(object inSettings)
		{
			base.CopyFrom(inSettings);
			// The plate descriptor is not updated when set it from Settings.
			// This will be used only when converting 5.x settings to 6.x.
			CompareAndUpdatePlateDescriptor();
		}

		public override bool IsPlateCompatible(PlateDescriptor plateToCheck, out string error)
		{
			// SpectraMax190 has a limited transport range, so only 96 well microplates are supported.
			if (!(Is96WellsMicroplate(mPlate.Microplate) && Is96WellsMicroplate(plateToCheck.Microplate)))
			{
				// Both the current plate and the candidate must pass the 96-well test; a 384-well
				// candidate, for example, ends here with this message.
				error = SoftMaxPro.ReadersCommon.Properties.Resources.SelectedPlateNotSupportedMessage;
				return false;
			}

			error = string.Empty;
			return true;
		}

        private static bool Is96WellsMicroplate(Microplate plate)
        {
            // Checks the layout as well as the count, so a 96-well plate described as 12 rows by 8
            // columns is rejected.
            return plate.PlateSpecification.NumberOfWells == 96 && plate.PlateSpecification.NumberOfRows == 8 &&
                   plate.PlateSpecification.NumberOfColumns == 12;
        }

		/// <summary>
		/// Convert from MaxWavelengthSettings pointed to by settings5X
		/// to wavelength settings pointed to by member mWavelengthSettings
		/// </summary>
		/// <param name="settings5X"></param>
		protected override void Convert5XWavelengthSettings(Legacy5XReaderSettings settings5X)
		{
			(mWavelengthSettings as Series1WavelengthSettings).Convert5XWavelengthSettings(settings5X);
		}

		#region ISerializable Members

		public override bool Deserialize(GALRARIX.CommonComponents.ReaderWriter.ISectionReader sectionReader)
		{
			bool result = base.Deserialize( sectionReader );
			// Runs after base deserialization so a stored plate or read area that does not fit the
			// reader is reset to the default.
			CompareAndUpdatePlateDescriptor();
			return result;
		}

		#endregion ISerializable Members
	}
}
