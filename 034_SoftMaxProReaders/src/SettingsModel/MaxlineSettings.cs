using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using System.Xml.Serialization;
using DocumentModelInterface;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.Logger;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.PlateLibrary;
using SoftMaxPro.Readers.SettingsViewController;
using Properties = SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsModel
{
	/// <summary>
	/// General Maxline settings stored and manipulated by the application.
	/// </summary>
	[Serializable]
	public abstract class MaxlineSettings : ReaderSettings, IMaxlineSettings
	{
		/// <summary>
		/// Minimum wavelength (in nm) that the luminescence emission filter on the instrument can detect.
		/// </summary>
		[XmlIgnore]
		public int LuminescenceWavelengthMin
		{
			get
			{
				return mWavelengthRanges.LuminescenceMinimum;
			}

			protected set
			{
				mWavelengthRanges.LuminescenceMinimum = value;
			}
		}

		/// <summary>
		/// Maximum wavelength (in nm) that the luminescence emission filter on the instrument can detect.
		/// </summary>
		[XmlIgnore]
		public int LuminescenceWavelengthMax
		{
			get
			{
				return mWavelengthRanges.LuminescenceMaximum;
			}

			protected set
			{
				mWavelengthRanges.LuminescenceMaximum = value;
			}
		}

		/// <summary>
		/// Min wavelength (in nm) that the excitation filter on the instrument can detect.
		/// </summary>
		protected int ExcitationMin
		{
			get
			{
				return mWavelengthRanges.ExcitationMinimum;
			}

			set
			{
				mWavelengthRanges.ExcitationMinimum = value;
			}
		}

		/// <summary>
		/// Max wavelength (in nm) that the excitation filter on the instrument can detect.
		/// </summary>
		protected int ExcitationMax
		{
			get
			{
				return mWavelengthRanges.ExcitationMaximum;
			}

			set
			{
				mWavelengthRanges.ExcitationMaximum = value;
			}
		}

		/// <summary>
		/// Min wavelength (in nm) that the emission filter on the instrument can detect.
		/// </summary>
		protected int EmissionMin
		{
			get
			{
				return mWavelengthRanges.EmissionMinimum;
			}

			set
			{
				mWavelengthRanges.EmissionMinimum = value;
			}
		}

		/// <summary>
		/// Max wavelength (in nm) that the emission filter on the instrument can detect.
		/// </summary>
		protected int EmissionMax
		{
			get
			{
				return mWavelengthRanges.EmissionMaximum;
			}

			set
			{
				mWavelengthRanges.EmissionMaximum = value;
			}
		}

		/// <summary>
		/// Minimum wavelength (in nm) supported by the instrument.
		/// </summary>
		protected int AbsorbanceMin
		{
			get
			{
				return mWavelengthRanges.AbsorbanceMinimum;
			}

			set
			{
				mWavelengthRanges.AbsorbanceMinimum = value;
			}
		}

		/// <summary>
		/// Maximum wavelength (in nm) supported by the instrument.
		/// </summary>
		protected int AbsorbanceMax
		{
			get
			{
				return mWavelengthRanges.AbsorbanceMaximum;
			}

			set
			{
				mWavelengthRanges.AbsorbanceMaximum = value;
			}
		}

		/// <summary>
		/// Store wavelength ranges in a separate object to avoid deserialization issues without a
		/// default constructor.
		/// </summary>
		protected WavelengthRanges mWavelengthRanges;

		/// <summary>
		/// Gets supported wavelength ranges.
		/// </summary>
		protected override WavelengthRanges GetSupportedWavelengthRanges()
		{
			if (mWavelengthRanges == null)
			{
				mWavelengthRanges = new WavelengthRanges();
			}

			return mWavelengthRanges;
		}

		/// <summary>
		/// Read mode (absorbance, fluorescence, luminescence) the instrument is reading in.
		/// </summary>
		protected ReadMode mReadMode;

		/// <summary>
		/// Read type the instrument is reading in.
		/// </summary>
		protected ReadType mReadType;

		protected AutomixSettings mAutomixSettings;

		protected ReadAreaSettings mReadAreaSettings;

		protected MaxlineSensitivitySettings mSensitivitySettings;

		protected MoreSettings mMoreSettings;

		protected string mFamilyName;

		private ReaderDictionary mReaderDictionary;

		private SpeedReadSettings mSpeedReadSettings;

		private PathCheckSettings mPathCheckSettings;

		private CalibrationIntervalType mCalibrateInterval;

		private const double mLumiSpectrumStartDefaultValue = 360;

		private const double mLumiAbsStartDefaultValue = 350;

		private const double mLumiAbsStopDefaultValue = 750;

		private const double mLumiAbsStepDefaultValue = 10;

		/// <summary>
		/// Read type determines the style in which the instrument reads the data.
		/// </summary>
		[XmlAttribute]
		public override ReadType ReadType
		{
			get
			{
				return mReadType;
			}

			set
			{
				// Setting the same read type again is a no-op, so this never resets user settings
				// by accident; only a real change rebuilds the dependent objects.
				if (value != ReadType)
				{
					this.mReadType = value;
					// Time-based settings are rebuilt before the wavelength settings because the
					// kinetic path calls UpdateKineticIntervalSettings, and the calibration update
					// further down reads the new time-based object.
					this.UpdateTimeBasedSettings();

					// Keep the current wavelength settings to restore them after they are recreated.
					var wavelengthSettingsCloned = mWavelengthSettings;
					this.UpdateWavelengthSettings();
					if (wavelengthSettingsCloned != null)
					{
						// CopyFrom runs on the new read-type-specific object, so only values it
						// can take over from the old object survive the change; everything else
						// keeps the defaults of the new type.
						mWavelengthSettings.CopyFrom(wavelengthSettingsCloned);
					}

					this.UpdateAutomixSettings();
					this.UpdateSensitivitySettings();
					// The current MoreSettings is passed in so user choices carry over while the
					// flags that depend on mode and type are recomputed.
					this.UpdateMoreSettings(mMoreSettings);
					this.UpdateSpeedReadSettings();
					// Calibration is updated after the time-based and more settings exist, because
					// it reads the kinetic intervals and the Calibrate flag from them.
					this.UpdateCalibrationSettings();
					// The dictionary caches mode names and flags, so it must be rebuilt after
					// every mode or type change or lookups return the old mode.
					this.UpdateReaderDictionary();
				}
			}
		}

		/// <summary>
		/// Read mode (absorbance, fluorescence, luminescence) the instrument is reading in.
		/// </summary>
		[XmlAttribute]
		public override ReadMode ReadMode
		{
			get
			{
				return mReadMode;
			}

			set
			{
				// As with ReadType, only a real change rebuilds the dependent settings; assigning
				// the current mode keeps everything as it is.
				if (value != this.ReadMode)
				{
					mReadMode = value;
					// Wavelength settings come first because their concrete class depends on the
					// mode, and the later steps and the path check reset inside it expect the new
					// object.
					this.UpdateWavelengthSettings();
					this.UpdateTimeBasedSettings();
					this.UpdateSensitivitySettings();
					this.UpdateMoreSettings(mMoreSettings);
					this.UpdateSpeedReadSettings();
					this.UpdateCalibrationSettings();
					this.UpdateReaderDictionary();
				}
			}
		}

		/// <summary>
		/// The top left and bottom right well to read.
		/// </summary>
		[XmlElement(Order = 1)]
		public ReadAreaSettings ReadAreaSettings
		{
			get
			{
				return mReadAreaSettings;
			}

			set
			{
				mReadAreaSettings = value;
			}
		}

		/// <summary>
		/// Settings for mixing the contents in the wells.
		/// </summary>
		[XmlElement(Order = 2)]
		public AutomixSettings AutomixSettings
		{
			get
			{
				return mAutomixSettings;
			}

			set
			{
				mAutomixSettings = value;
			}
		}

		/// <summary>
		/// Settings for how to read the sample in the plate wells.
		/// </summary>
		[XmlElement(Order = 3)]
		public MaxlineSensitivitySettings SensitivitySettings
		{
			get
			{
				return mSensitivitySettings;
			}

			set
			{
				mSensitivitySettings = value;
			}
		}

		/// <summary>
		/// Settings such as pre-read, settling time, starting location, etc.
		/// </summary>
		[XmlElement(Order = 4)]
		public virtual MoreSettings MoreSettings
		{
			get
			{
				return mMoreSettings;
			}

			set
			{
				mMoreSettings = value;

				// The handler is attached on every assignment, including the one from
				// UpdateMoreSettings, so calibration follows the Calibrate flag of whatever object
				// is current. Dispose detaches it only from the last assigned object.
				if (mMoreSettings != null)
				{
					mMoreSettings.CalibrationChanged += this.CalibrationSettingsChanged;
				}
			}
		}

		/// <summary>
		/// Gets pathcheck settings.
		/// </summary>
		[XmlElement(Order = 5)]
		public PathCheckSettings PathCheckSettings
		{
			get
			{
				return mPathCheckSettings;
			}

			set
			{
				mPathCheckSettings = value;
			}
		}

		/// <summary>
		/// Gets speedread settings.
		/// </summary>
		[XmlElement(Order = 6)]
		public SpeedReadSettings SpeedReadSettings
		{
			get
			{
				return mSpeedReadSettings;
			}

			set
			{
				mSpeedReadSettings = value;
			}
		}

		/// <summary>
		/// Gets or sets the calibrate interval in terms of CalibrationIntervalType.
		/// </summary>
		[XmlElement(Order = 7)]
		public CalibrationIntervalType CalibrateInterval
		{
			get
			{
				return mCalibrateInterval;
			}

			set
			{
				mCalibrateInterval = value;

				// update the more settings string
				if (mMoreSettings != null)
				{
					// The summary string is pushed into MoreSettings on every assignment so the
					// parameter summary never shows a stale interval.
					mMoreSettings.CalibrationIntervalParameterSummaryString = this.GetStringValueOfCalibrateInterval();
				}
			}
		}

		/// <summary>
		/// Gets the first well.
		/// </summary>
		[XmlIgnore]
		public override RowColumnBase FirstWell
		{
			get
			{
				return mReadAreaSettings.StartingWell;
			}
		}

		/// <summary>
		/// Gets a value indicating whether pathcheck is used.
		/// </summary>
		public override bool IsPathCheckUsed
		{
			get
			{
				return mPathCheckSettings.IsPathCheckSelected;
			}
		}

		/// <summary>
		/// Gets a value indicating whether preread is used.
		/// </summary>
		public override bool IsPreReadUsed
		{
			get
			{
				return mMoreSettings.PreRead;
			}
		}

		static readonly Object mPlateLibraryLocker = new Object();

		/// <summary>
		/// Gets plate library.
		/// </summary>
		public static MicroplateLibrary PlateLibrary
		{
			get
			{
				lock (mPlateLibraryLocker)
				{
					return new PlateLibrarySerializer().LoadPlateLibrary();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether custom plates are supported.
		/// </summary>
		public bool IsCustomPlatesSupported { get; protected set; }

		/// <summary>
		/// Gets a value indicating whether cuvette mode is supported.
		/// </summary>
		public bool IsCuvetteSupported { get; protected set; }

		/// <summary>
		/// Gets a value indicating whether path check is supported.
		/// </summary>
		public bool IsPathCheckSupported { get; protected set; }

		/// <summary>
		/// Gets a value indicating whether speedread is supported.
		/// </summary>
		public bool IsSpeedReadSupported { get; protected set; }

		/// <summary>
		/// Constructs a MaxlineSetting object with default settings.
		/// </summary>
		protected MaxlineSettings()
		{
			this.InitializeReaderFeatures();
			this.mFamilyName = "Maxline";
			// ReadMode is set before ReadType so the ReadType setter sees the absorbance mode when
			// it builds wavelength, sensitivity and more settings. Both setters run their full
			// update chain here because the fields start at their enum defaults.
			this.ReadMode = ReadMode.Absorbance;
			this.ReadType = ReadType.Endpoint;
			// The plate is created after mode and type, so the time-based settings built in the
			// setters see whatever mPlate holds at that moment; the read area update that follows
			// needs the new plate.
			this.mPlate = new PlateDescriptor();
			this.UpdateReadAreaSettings();
			this.UpdateSpeedReadSettings();
			this.UpdatePathCheckSettings();
			this.UpdateAutomixSettings();
			this.UpdateCalibrationSettings();
		}

		/// <summary>
		/// Constructs a MaxlineSettings object and populates the object with the data from
		/// the original passed.
		/// </summary>
		/// <param name="originalObject">The existing MaxlineSettings object whose values we wish to copy.</param>
		protected MaxlineSettings(IMaxlineSettings originalObject)
			: base(originalObject)
		{
			// Feature flags are set before copying so subclasses that override them in
			// CopySettings are not reset afterwards.
			this.InitializeReaderFeatures();
			this.CopySettings(originalObject);
		}

		/// <summary>
		/// Initializes all the reader features to their default values such as whether
		/// speedread is supported or custom plates are supported, etc.
		/// </summary>
		private void InitializeReaderFeatures()
		{
			this.IsPathCheckSupported = true;
			this.IsCuvetteSupported = true;
			this.IsCustomPlatesSupported = true;
			this.IsSpeedReadSupported = true;
		}

		/// <summary>
		/// Gets which group of microplate names to use.
		/// </summary>
		[XmlIgnore]
		public override string MicroplateGroup
		{
			get
			{
				return "MultimodeGroup";
			}
		}

		/// <summary>
		/// Updates the settings to reflect changes made to the kinetic time interval settings.
		/// </summary>
		public abstract void UpdateKineticIntervalSettings();

		/// <summary>
		/// Updates Speedread settings.
		/// </summary>
		public virtual void UpdateSpeedReadSettings()
		{
			this.mSpeedReadSettings = new SpeedReadSettings();
		}

		/// <summary>
		/// Gets supported read modes.
		/// </summary>
		/// <returns>Returns a Collection of ReadMode.</returns>
		public abstract Collection<ReadMode> GetSupportedReadModes();

		/// <summary>
		/// Gets supported read types.
		/// </summary>
		/// <returns>Returns a Collection of ReadType.</returns>
		public abstract Collection<ReadType> GetSupportedReadTypes();

		/// <summary>
		/// Gets Supported Read Mode and Type combinations.
		/// </summary>
		/// <returns>Returns a Collection of all allowed readmode/readtype combinations.</returns>
		public abstract Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations();

		/// <summary>
		/// Updates Calibration settings and calibrate interval based on the run time and the minimum times.
		/// </summary>
		/// <param name="errorString">Error message if error.</param>
		/// <param name="runTimeInSeconds">Run time in seconds.</param>
		/// <param name="intervalSeconds">Interval seconds.</param>
		/// <param name="minimumInterval">Minimum interval.</param>
		/// <param name="minimumIntervalCalibrateBeginning">Calibrate beginning interval.</param>
		/// <returns>True if there is a mismatch between times, else false.</returns>
		public bool UpdateCalibrateIntervalBasedOnKineticIntervals(out string errorString, double runTimeInSeconds, double intervalSeconds, double minimumInterval, double minimumIntervalCalibrateBeginning)
		{
			errorString = String.Empty;
			bool mismatch = false;

			// A run time shorter than one interval is reported, but the method goes on to decide
			// the calibration interval; the caller gets true through the mismatch flag.
			if (runTimeInSeconds < intervalSeconds)
			{
				// Mismatch in the read settings, we take care of it here, by reverting the read time to the
				// interval value.
				errorString = Properties.Resources.RunTimeLessThanInterval;

				// Set this flag to true as there is a mismatch. This will return the error to the caller.
				mismatch = true;
			}

			// Check to see if someone has accidentally switched off calibration with at least one second interval.
			// We will make a stand that there will always be active calibration at intervals of n+1.
			if (mMoreSettings != null && (mMoreSettings.Calibrate == false))
			{
				CalibrateInterval = CalibrationIntervalType.Off;

				if (intervalSeconds < minimumInterval)
				{
					// There is a mismatch here...so we should return true !!!
					errorString = Properties.Resources.IntervalLessThanMinInterval;

					return true;
				}

				return mismatch;
			}
			else if (mMoreSettings != null && mMoreSettings.Calibrate)
			{
				CalibrateInterval = CalibrationIntervalType.On;
			}

			// Example: with a minimum interval of 20 s and a minimum for calibrating at the
			// beginning of 10 s, an interval of 15 s gives Once, 8 s gives an error, and 25 s
			// gives On. Limited settings have no Once option and fail below the minimum interval.
			if ((intervalSeconds < minimumInterval) && (intervalSeconds >= minimumIntervalCalibrateBeginning) && (this.SettingsType == SettingsType.Plate))
			{
				// Clear mError string to remove error generated by above check
				errorString = String.Empty;
				CalibrateInterval = CalibrationIntervalType.Once;
			}
			else if ((intervalSeconds < minimumIntervalCalibrateBeginning) && (this.SettingsType == SettingsType.Plate))
			{
				errorString = Properties.Resources.IntervalLessThanMinInterval;
				return true;
			}
			else if ((intervalSeconds < minimumInterval) && (this.SettingsType == SettingsType.Cuvette))
			{
				errorString = Properties.Resources.IntervalLessThanMinInterval;
				return true;
			}
			else
			{
				CalibrateInterval = CalibrationIntervalType.On;
			}

			// This return indicates if there was error...In case of mismatch of kinetic intervals...
			return mismatch;
		}

		/// <summary>
		/// Any value other than On or Once, including Off, is shown with the Off text.
		/// </summary>
		public string GetStringValueOfCalibrateInterval()
		{
			if (this.CalibrateInterval == CalibrationIntervalType.On)
			{
				return Properties.Resources.CalibrateOn;
			}
			else if (this.CalibrateInterval == CalibrationIntervalType.Once)
			{
				return Properties.Resources.CalibrateOnce;
			}
			else 
			{
				return Properties.Resources.CalibrateOff;
			}
		}

		/// <summary>
		/// Configures the settings on the plateOrCuvetteDataAccess when the data is a cuvette reference read.
		/// </summary>
		/// <param name="plateOrCuvetteDataAccess">A plate or cuvette data access object that has been configured for a single
		/// cuvette reference read.</param>
		/// <param name="cuvettesToRead">The indexes of the cuvettes to read.</param>
		public override void ConfigureCuvettesForReadRef(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess, Collection<int> cuvettesToRead)
		{
			// Only cuvette data access is configured here; a plate data access object is left
			// untouched.
			var cuvetteDataAccess = plateOrCuvetteDataAccess as ICuvetteDataAccess;
			if (cuvetteDataAccess == null)
			{
				return;
			}
			switch(ReadType)
			{
				case ReadType.Endpoint:
				{
					foreach (int cuvetteIndex in cuvettesToRead)
						{
								// The values are cast to ushort, so counts above 65535 or negative
								// indexes wrap instead of failing.
								cuvetteDataAccess.InitializeNumericalWellRef((ushort)cuvetteIndex, (ushort)NumberOfTimeSamples, (ushort)NumberOfSpectralSamples);
						}
					cuvetteDataAccess.SetDataTimed(false);
					break;
				}
				case ReadType.Spectrum:
				{
					ushort numSpectralSamplesAsUShort = (ushort)NumberOfSpectralSamples;
					foreach (int cuvetteIndex in cuvettesToRead)
					{
						// A spectrum reference stores one time sample per cuvette with all
						// spectral samples, and unlike the other cases it leaves the timed flag
						// unchanged.
						cuvetteDataAccess.InitializeNumericalWellRef((ushort)cuvetteIndex, 1, numSpectralSamplesAsUShort);
					}
					break;
				}
				case ReadType.Kinetic:
				{
					foreach (int cuvetteIndex in cuvettesToRead)
					{
						cuvetteDataAccess.InitializeNumericalWellRef((ushort)cuvetteIndex, (ushort)NumberOfTimeSamples, (ushort)NumberOfSpectralSamples);
					}
					cuvetteDataAccess.SetDataTimed(true);
					break;
				}
			}
		}

		/// <summary>
		/// Configures the settings on the plateOrCuvetteDataAccess for reading the given cuvette.
		/// </summary>
		/// <param name="plateOrCuvetteDataAccess">A plate or cuvette data access object that has been configured for a
		/// multi-cuvette read operation.</param>
		/// <param name="readingCuvetteIndex">The cuvette index of the cuvette that is just being fully filled.</param>
		public override void ConfigureCuvetteForRead(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess, int readingCuvetteIndex)
		{
			var cuvetteDataAccess = plateOrCuvetteDataAccess as ICuvetteDataAccess;
			if (cuvetteDataAccess == null)
			{
				return;
			}

			// The index is checked before the ushort casts, because a negative value would wrap to
			// a large cuvette index.
			if (readingCuvetteIndex < 0)
			{
				throw new ArgumentOutOfRangeException("plateOrCuvetteDataAccess",
									string.Format("{0} value cannot be negative.", readingCuvetteIndex));
			}

			// The point count is reset before the buffer is allocated so a cuvette read again
			// starts from an empty data set.
			cuvetteDataAccess.SetNumPointsRead((ushort)readingCuvetteIndex,0);

			switch (ReadType)
			{
				case ReadType.Endpoint:
				// Any read type not listed, for example FluorPolarWellscan, is set up like an
				// endpoint read.
				default:
				{
					cuvetteDataAccess.InitializeNumericalWellData((ushort)readingCuvetteIndex, (ushort)NumberOfTimeSamples, (ushort)NumberOfSpectralSamples);
					cuvetteDataAccess.SetDataTimed(false);
					break;
				}
				case ReadType.Spectrum:
				{
					ushort numSpectralSamplesAsUShort = (ushort)NumberOfSpectralSamples;
					cuvetteDataAccess.InitializeNumericalWellData((ushort)readingCuvetteIndex, 1, numSpectralSamplesAsUShort);	// timeSamples is always 1
					break;
				}
				case ReadType.Kinetic:
				{
					// Only kinetic data gets the time interval, which the data access object needs
					// for a time axis.
					cuvetteDataAccess.InitializeNumericalWellData((ushort)readingCuvetteIndex, (ushort)NumberOfTimeSamples, (ushort)NumberOfSpectralSamples, TimeIntervalInSeconds);
					cuvetteDataAccess.SetDataTimed(true);
					break;
				}
				case ReadType.WellScan:
				{
					// Well scan reads allocate no per-cuvette buffer here.
					break;
				}
			}
		}

		/// <summary>
		/// Configure the data access for a read.
		/// </summary>
		/// <param name="plateOrCuvetteDataAccess">The plate or cuvette data access.</param>
		public override void Configure(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess)
		{
			// Properties are cleared first so values from an earlier read with another mode or
			// type cannot leak into this one.
			plateOrCuvetteDataAccess.ClearProperties();

			var plateDataAccess = plateOrCuvetteDataAccess as IPlateDataAccess;
			if (plateDataAccess != null)
			{
				// Plate dimensions and premix properties apply only to plates; cuvette data access
				// skips them.
				plateDataAccess.SetDimensions((ushort)this.PlateNumberOfRows, (ushort)this.PlateNumberOfColumns);
				plateOrCuvetteDataAccess.SetProperty("!PreMixOn", mAutomixSettings.BeforeFirstReadSelected);
				if (mAutomixSettings.BeforeFirstReadSelected)
				{
					// The duration is only written when premix is on, so readers of the data must
					// treat a missing duration as not mixing.
					plateOrCuvetteDataAccess.SetProperty("!PreMixDuration", mAutomixSettings.BeforeFirstReadDuration);
				}

				plateOrCuvetteDataAccess.SetProperty("!PreReadOn", IsPreReadUsed);
			}

			plateOrCuvetteDataAccess.SetNumPointsRead(0);

			// (OD-989):
			// non-matching data access setting cause undefined or incorrect behavior if not set properly,
			// so make sure they are set in the beginning as default false.
			plateOrCuvetteDataAccess.SetDataSpectral(false);
			plateOrCuvetteDataAccess.SetDataIsFP(false);
			plateOrCuvetteDataAccess.SetDataIsWellScan(false);

			// Call virtual member function to configure settings common across all classes.
			this.ConfigureSettings(plateOrCuvetteDataAccess);

			ConfigureSettings readTypeSpecificSettings;

			switch (this.ReadType)
			{
				case ReadType.Kinetic:
					{
						// The read mode object accepts a visitor, so each mode and type pair
						// writes its own properties; each visitor also records the wavelength
						// lists used below.
						ReadModeBase readModeObject = ReadModeFactory.GetReadModeClass(ReadMode, this);
						ConfigureKineticSettings configureKineticSettings = new ConfigureKineticSettings(plateOrCuvetteDataAccess);
						readModeObject.Accept(configureKineticSettings);
						readTypeSpecificSettings = configureKineticSettings;
						break;
					}
				case ReadType.Spectrum:
					{
						ReadModeBase readModeObject = ReadModeFactory.GetReadModeClass(ReadMode, this);
						ConfigureSpectrumSettings configureSpectrumSettings = new ConfigureSpectrumSettings(plateOrCuvetteDataAccess);
						readModeObject.Accept(configureSpectrumSettings);
						readTypeSpecificSettings = configureSpectrumSettings;
						break;
					}
				case ReadType.WellScan:
					{
						ReadModeBase readModeObject = ReadModeFactory.GetReadModeClass(ReadMode, this);
						ConfigureWellscanSettings configureWellscanSettings = new ConfigureWellscanSettings(plateOrCuvetteDataAccess);
						readModeObject.Accept(configureWellscanSettings);
						readTypeSpecificSettings = configureWellscanSettings;
						break;
					}
				// Endpoint and any read type without its own visitor use the endpoint
				// configuration.
				default:
					{
						ReadModeBase readModeObject = ReadModeFactory.GetReadModeClass(ReadMode, this);
						ConfigureEndpointSettings configureEndpointSettings = new ConfigureEndpointSettings(plateOrCuvetteDataAccess);
						readModeObject.Accept(configureEndpointSettings);
						readTypeSpecificSettings = configureEndpointSettings;
						break;
					}
			}

			var emissionWavelengthList = readTypeSpecificSettings.GetEmissionWavelengthList();
			var excitationWavelengthList = readTypeSpecificSettings.GetExcitationWavelengthList();

			string emList = "";
			foreach (var emission in emissionWavelengthList)
			{
				// Invariant culture keeps a dot as the decimal separator whatever the user's
				// locale, for example "485 530.5".
				emList += emission.ToString(CultureInfo.InvariantCulture);
				emList += " ";
			}

			emList = emList.TrimEnd();

			// The visitor reports whether it has already written the wavelength property itself;
			// the generic list is only written when it has not.
			if (readTypeSpecificSettings._emwavelengthsSet == false)
			{
				plateOrCuvetteDataAccess.SetProperty("!EmWavelengths", emList);
			}

			if (readTypeSpecificSettings._wavelengthsSet == false)
			{
				plateOrCuvetteDataAccess.SetProperty("!Wavelengths", emList);
			}

			string exList = "";
			foreach (var excitation in excitationWavelengthList)
			{
				exList += excitation.ToString(CultureInfo.InvariantCulture);
				exList += " ";
			}

			exList = exList.TrimEnd();
			plateOrCuvetteDataAccess.SetProperty("!ExWavelengths", exList);
		}

		/// <summary>
		/// Returns the luminescence wavelengths.
		/// </summary>
		/// <returns>Returns luminescence wavelengths in a space-separated string.</returns>
		public string GetLuminescenceWavelengths()
		{
			string luminWavelengths = "";

			// Only valid while the wavelength settings are the luminescence non-spectrum type;
			// with any other type the as-cast gives null and the loop throws.
			foreach (var luminescenceWavelength in (mWavelengthSettings as MaxlineLuminescenceWavelengthSettings).LuminescenceWavelengths)
			{
				// An entry marked IsAll is written as "All" instead of a number, for example "All
				// 560".
				luminWavelengths += luminescenceWavelength.IsAll ? "All " : luminescenceWavelength.Wavelength.ToString(CultureInfo.InvariantCulture) + " ";
			}

			return luminWavelengths.TrimEnd();
		}

		/// <summary>
		/// Determines if an object is equal to the current MaxlineSettings.
		/// </summary>
		/// <param name="obj">An object to compare.</param>
		/// <returns>True, if the objects are the same.</returns>
		public override bool Equals(object obj)
		{
			// The base comparison covers the shared settings; when it passes, obj is taken to be a
			// MaxlineSettings.
			if (base.Equals(obj) == false)
			{
				return false;
			}

			MaxlineSettings settings = obj as MaxlineSettings;

			// Automix settings must be present on both or neither before they are compared further
			// down.
			if (!GALRARIX.Utilities.BasicEquality.AreBothNullOrBothNotNull(mAutomixSettings, settings.mAutomixSettings))
			{
				return false;
			}

			if (this.mReadMode != settings.mReadMode)
			{
				return false;
			}

			if (this.mReadType != settings.mReadType)
			{
				return false;
			}

			if (this.mAutomixSettings.Equals(settings.mAutomixSettings) == false)
			{
				return false;
			}

			if (this.mSpeedReadSettings.Equals(settings.mSpeedReadSettings) == false)
			{
				return false;
			}

			if (this.mReadAreaSettings.Equals(settings.mReadAreaSettings) == false)
			{
				return false;
			}

			// Sensitivity and more settings may be null, for example sensitivity in absorbance
			// mode, so two nulls count as equal.
			if (this.mSensitivitySettings == null)
			{
				if (settings.mSensitivitySettings != null)
				{
					return false;
				}
			}
			else
			{
				if (this.mSensitivitySettings.Equals(settings.mSensitivitySettings) == false)
				{
					return false;
				}
			}

			if (this.mMoreSettings == null)
			{
				if (settings.mMoreSettings != null)
				{
					return false;
				}
			}
			else
			{
				if (this.mMoreSettings.Equals(settings.mMoreSettings) == false)
				{
					return false;
				}
			}

			if (this.mPathCheckSettings.Equals(settings.PathCheckSettings) == false)
			{
				return false;
			}

			if (this.CalibrateInterval != settings.CalibrateInterval)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Generates a hash code that can be used to compare whether 2 objects are the same.
		/// </summary>
		/// <returns>Returns a hash code of the current object.</returns>
		public override int GetHashCode()
		{
			// The hash is built with XOR over the main parts; sensitivity and more settings are
			// only mixed in when present, matching the null handling in Equals.
			int hashCode = this.mTimeBasedSettings.GetHashCode() ^ this.mWavelengthSettings.GetHashCode() ^
						this.mPlate.GetHashCode() ^ this.mAutomixSettings.GetHashCode() ^
						this.mReadMode.GetHashCode() ^ this.mReadType.GetHashCode() ^
						this.mReadAreaSettings.GetHashCode() ^ this.mSpeedReadSettings.GetHashCode();

			if (this.mSensitivitySettings != null)
			{
				hashCode ^= this.mSensitivitySettings.GetHashCode();
			}

			if (this.mMoreSettings != null)
			{
				hashCode ^= this.mMoreSettings.GetHashCode();
			}

			return hashCode;
		}

		/// <summary>
		/// Returns the measurement labels for the wells.
		/// </summary>
		/// <returns>Returns an array of measurement labels for the wells.</returns>
		public override string[] GetMeasurementLabels()
		{
			// The array always has two entries; an entry not set below stays null.
			string[] labels = new string[2];

			// First well will always be the measurement item, its value and units.
			switch (this.mReadMode)
			{
				case ReadMode.Absorbance:
					labels[0] = Properties.Resources.AbsorbanceUnitLabel;
					break;
				case ReadMode.Fluorescence:
				case ReadMode.TimeResolved:
				case ReadMode.FluorescencePolarization:
					labels[0] = Properties.Resources.FluorescenceUnitLabel;
					break;
				case ReadMode.Luminescence:
					labels[0] = Properties.Resources.LuminescenceUnitLabel;
					// In luminescence the second label is the wavelength unless the read type
					// below replaces it.
					labels[1] = Properties.Resources.LuminescenceWavelengthLabel;
					break;
			}

			switch (this.mReadType)
			{
				case ReadType.Kinetic:
					labels[1] = Properties.Resources.KineticTimeLabel;
					break;
				case ReadType.Spectrum:
					// Plain spectrum reads label the second column with the wavelength;
					// fluorescence and time-resolved spectra get a label that names the fixed
					// wavelength.
					if (mReadMode != ReadMode.Luminescence && mReadMode != ReadMode.TimeResolved && mReadMode != ReadMode.Fluorescence)
					{
						labels[1] = Properties.Resources.SpectrumWavelengthLabel;
					}
					if (mReadMode == ReadMode.Fluorescence || mReadMode == ReadMode.TimeResolved)
					{
						// This cast is also used in time-resolved mode, so it only works when the
						// time-resolved spectrum settings derive from the fluorescence spectrum
						// settings.
						if ((mWavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings).mExcitationEmissionType == ExcitationEmission.ExcitationSweep)
						{
							var exWavelength = (mWavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings).EmissionValue;
							labels[1] = string.Format(CultureInfo.InvariantCulture, Properties.Resources.SpectrumExcitationWavelengthLabel, exWavelength);
						}
						else
						{
							var emWavelength = (mWavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings).ExcitationValue;
							labels[1] = string.Format(CultureInfo.InvariantCulture, Properties.Resources.SpectrumEmissionWavelengthLabel, emWavelength);
						}
					}
					break;
			}

			return labels;
		}

		public override double[] GetMaximumDataDisplayValueList()
		{
			double[] maxValueAsDoubleArray = new double[2];

			switch (mReadMode)
			{
				case ReadMode.Absorbance:
					// Absorbance offers a short list of display maxima; other modes offer a longer
					// list up to 2000000.
					maxValueAsDoubleArray = new double[] { 0, 1.0, 2.0, 4.0 };
					break;
				default:
					maxValueAsDoubleArray = new double[] { 0, MaxlineSettings.mLumiAbsStepDefaultValue, 100, 1000, 10000, 100000, 2000000 };
					break;
			}

			return maxValueAsDoubleArray;
		}

		/// <summary>
		/// Gets the settings used to perform this read.
		/// </summary>
		/// <returns>Returns a suite of parameters that encapsulate the settings.</returns>
		public override ParameterSuite GetSettingsParameters()
		{
			ParameterSuite readSettings = new ParameterSuite(Properties.Resources.ReadSettingsID);
			// The kinetic settings need a link back to these settings to build their summary, so
			// it is set before the summary is read.
			if (TimeBasedSettings.GetType() == typeof(MaxlineKineticSettings))
			{
				((MaxlineKineticSettings)(object)TimeBasedSettings).KineticReaderSettings = this;
			}

			readSettings.AddParameter(TimeBasedSettings.ParameterSummary);
			readSettings.AddParameter(WavelengthSettings.ParameterSummary);

			// Absorbance has no sensitivity settings, which is why this step is skipped there.
			if (mReadMode != ReadMode.Absorbance)
			{
				readSettings.AddParameter(mSensitivitySettings.ParameterSummary);
			}

			if (this.mPathCheckSettings != null)
			{
				// Add the path check settings if available
				if (ReadType == ReadType.Endpoint && ReadMode == ReadMode.Absorbance)
				{
					// PathCheck setting
					if (mPathCheckSettings.ParameterSummary != null)
					{
						readSettings.AddParameter(this.mPathCheckSettings.ParameterSummary);
					}
				}
			}

			if (mPlate != null)
			{
				readSettings.AddParameter(this.mPlate.ParameterSummary);
			}

			readSettings.AddParameter(this.ReadAreaSettings.ParameterSummary);

			ParameterSuite moreSettings = new ParameterSuite(Properties.Resources.MoreSettingsID);
			moreSettings.DisplayName = Properties.Resources.MoreSettingsDisplay;

			// Automix and speed read go into the More Settings group only when their summary is a
			// single value parameter.
			ValueParameter automixParameter = this.mAutomixSettings.ParameterSummary as ValueParameter;
			if (automixParameter != null)
			{
				moreSettings.AddParameter(automixParameter);
			}

			ValueParameter speedReadParameter = this.mSpeedReadSettings.ParameterSummary as ValueParameter;
			if (speedReadParameter != null)
			{
				moreSettings.AddParameter(speedReadParameter);
			}

			if (this.mMoreSettings != null)
			{
				// The children of the more settings suite are added to the same group one by one,
				// so they appear next to automix and speed read instead of nested.
				ParameterSuite paramSuite = this.mMoreSettings.ParameterSummary as ParameterSuite;
				foreach (IParameterBase parameter in paramSuite.Parameters)
				{
					moreSettings.AddParameter(parameter);
				}
			}

			readSettings.AddParameter(moreSettings);

			return readSettings;
		}

		/// <summary>
		/// Gets experiment settings in XML.
		/// </summary>
		/// <returns>An XML representation of the experiment settings.</returns>
		public override XElement GetSettingsHeaderForXmlExport()
		{
			return this.GetSettingsXElement();

		}

		/// <summary>
		/// Gets the tab-delimited settings header for text export.
		/// </summary>
		/// <returns>The tab-delimited settings header for text export.</returns>
		public override string GetTabDelimitedSettingsHeaderForTextExport()
		{
			MaxlineSettingsExportHelper readSettingsExportHelper = new MaxlineSettingsExportHelper();
			return readSettingsExportHelper.GetTabDelimitedSettingsHeader(this);
		}

		/// <summary>
		/// Gets the settings used for the read.
		/// </summary>
		/// <returns>Returns an object containing the settings used for the read.</returns>
		public override object GetSettingsHeader()
		{
			return this.GetSettingsXElement();
		}

		/// <summary>
		/// Check compatibility.
		/// </summary>
		/// <param name="inSettings">Input settings.</param>
		/// <returns>True if they are the incoming are compatible with this settings.</returns>
		public override bool IsCompatibleWith(object inSettings)
		{
			// The trace is written for every call, whether or not the types differ.
			string copyMessage = string.Format(CultureInfo.InvariantCulture, Properties.Resources.SetingsTypesDifferFormat, this.GetType(), inSettings.GetType());
			SmpLogger.Trace(TraceEventId.ReadSettingsChanged, Properties.Resources.SetingsTypesDifferMessage, copyMessage);

			ReaderSettings readerSettings = inSettings as ReaderSettings;
			if (readerSettings == null)
			{
				return false;
			}

			// Settings from another reader family are never compatible.
			if (this.FamilyName.Equals(readerSettings.FamilyName) == false)
			{
				return false;
			}

			if (GetSupportedReadModeAndTypeCombinations().Contains(new ReadModeAndType(readerSettings.ReadMode, readerSettings.ReadType)) == false)
			{
				return false;
			}

			// Don't bother checking compatibility of read mode and type here,
			// because SoftMaxPro is going to stop user from changing read mode
			// or type if other settings are incompatible with the read mode or type.
			this.ReadMode		= readerSettings.ReadMode;
			this.ReadType		= readerSettings.ReadType;

			// The incoming plate is changed too; its height is masked before the base comparison.
			readerSettings.Plate.Microplate.PlateSpecification.MaskPlateHeight = true;
			if (base.IsCompatibleWith(inSettings) == false)
			{
				return false;
			}

			MaxlineSettings maxlineSettings = inSettings as MaxlineSettings;
			if (maxlineSettings == null)
			{
				return false;
			}

			// Each part compares its own fields; one incompatible part rejects the whole set.
			if (this.mAutomixSettings.IsCompatibleWith(maxlineSettings.AutomixSettings) == false
					|| this.mReadAreaSettings.IsCompatibleWith(maxlineSettings.ReadAreaSettings) == false
					|| this.mMoreSettings.IsCompatibleWith(maxlineSettings.MoreSettings) == false
					|| this.mSpeedReadSettings.IsCompatibleWith(maxlineSettings.SpeedReadSettings) == false)
			{
				return false;
			}

			if (this.mPathCheckSettings.IsCompatibleWith(maxlineSettings.PathCheckSettings) == false)
			{
				return false;
			}

			// If the path check is not a waterConst or Cuvette @ Greiner off the plate - don't run.
			if ((maxlineSettings.PathCheckSettings.IsPathCheckSelected == true) &&
					(maxlineSettings.PathCheckSettings.IsWaterConstOrCuvetteRef == false) &&
						IsCuvetteSupported == false)
			{
				return false;
			}

			// Do the following sensitivity settings check only if the sensitivity settings object is not nulL=.
			if (this.mSensitivitySettings != null)
			{
				// The clear bottom flag is set from the incoming plate before comparing, because
				// sensitivity compatibility depends on it.
				this.mSensitivitySettings.IsClearBottomPlate = maxlineSettings.Plate.Microplate.PlateSpecification.IsClearBottom;
				if (this.mSensitivitySettings.IsCompatibleWith(maxlineSettings.SensitivitySettings) == false)
				{
					return false;
				}
			}

			// Check if the well count of existing well selections matches with the well counts of the plate.
			if (this.SettingsType == SettingsType.Plate && (maxlineSettings.Plate.IsExistingReadAreaSettingsCompatible(maxlineSettings.ReadAreaSettings) == false))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Copies the settings from an older setting object.
		/// </summary>
		/// <param name="inSettings">Old reader settings object.</param>
		public override void CopyFrom(object inSettings)
		{
			ISMPReaderSettings readerSettings = inSettings as ISMPReaderSettings;
			if (readerSettings == null)
			{
				return;
			}

			// Settings from another family, or with a mode and type pair this reader does not
			// support, are ignored without error.
			if (this.FamilyName.Equals(readerSettings.FamilyName) == false)
			{
				return;
			}

			if (GetSupportedReadModeAndTypeCombinations().Contains(new ReadModeAndType(readerSettings.ReadMode, readerSettings.ReadType)) == false)
			{
				return;
			}

			// Mode and type are set first because their setters rebuild all dependent objects; the
			// CopyFrom calls below then fill those new objects.
			this.ReadMode		= readerSettings.ReadMode;
			this.ReadType		= readerSettings.ReadType;

			// A new plate descriptor is created and only the microplate is copied into it.
			this.mPlate = new PlateDescriptor();
			this.Plate.Microplate.CopyFrom(readerSettings.Plate.Microplate);

			// Settings that are not Maxline settings keep only mode, type and plate.
			IMaxlineSettings maxlineSettings = inSettings as IMaxlineSettings;
			if (maxlineSettings == null)
			{
				return;
			}

			this.mTimeBasedSettings.CopyFrom(readerSettings);
			this.mWavelengthSettings.CopyFrom(maxlineSettings.WavelengthSettings);
			this.mReadAreaSettings.CopyFrom(maxlineSettings.ReadAreaSettings);
			this.mAutomixSettings.CopyFrom(maxlineSettings.AutomixSettings);
			this.mReadAreaSettings.CopyFrom(maxlineSettings.ReadAreaSettings);
			this.mPathCheckSettings.CopyFrom(maxlineSettings.PathCheckSettings);
			this.mMoreSettings.CopyFrom(maxlineSettings.MoreSettings);
			this.mSpeedReadSettings.CopyFrom(maxlineSettings.SpeedReadSettings);

			if (this.mSensitivitySettings != null)
			{
				this.mSensitivitySettings.CopyFrom(maxlineSettings.SensitivitySettings);
				// The clear bottom flag follows the copied plate, not the source's sensitivity
				// settings.
				this.mSensitivitySettings.IsClearBottomPlate = readerSettings.Plate.Microplate.PlateSpecification.IsClearBottom;
			}
		}

		/// <summary>
		/// Extracts values from existing reader settings.
		/// </summary>
		/// <param name="settingsToClone">Incoming reader settings.</param>
		/// <returns>Returns reader settings.</returns>
		public override ReaderSettingsBase ExtractValuesFromExistingReaderSettings(ReaderSettingsBase settingsToClone)
		{
			// The same concrete type is cloned as a whole; any other type is copied into this
			// object, which is then returned.
			if (settingsToClone.GetType() == this.GetType())
			{
				return (ISMPReaderSettings)settingsToClone.Clone();
			}
			else
			{
				this.CopyFrom(settingsToClone);

				return this;
			}
		}

		/// <summary>
		/// Determine whether the settings in the incoming object are compatible with
		/// this reader settings object or not.
		/// </summary>
		/// <param name="settingsBaseToCompare">Incoming reader settings to compare.</param>
		/// <returns>True if compatible.</returns>
		public override bool IsExistingReaderSettingsValuesCompatible(ReaderSettingsBase settingsBaseToCompare)
		{
			bool isCompate = this.IsCompatibleWith(settingsBaseToCompare);

			return isCompate;
		}

		#region IExportReaderSettingsSelectionString

		/// <summary>
		/// Gets the well scan density.
		/// </summary>
		public override int WellScanDensity
		{
			get
			{
				// Only well scan reads have a density; the cast assumes the time-based settings
				// match the read type.
				return (this.ReadType == ReadType.WellScan || this.ReadType == ReadType.FluorPolarWellscan) ? (this.mTimeBasedSettings as MaxlineWellScanSettings).SelectedDensity : 0;
			}
		}

		/// <summary>
		/// Gets the well scan pattern.
		/// </summary>
		public override string WellScanPattern
		{
			get
			{
				MaxlineWellScanSettings wellScanSettings = this.mTimeBasedSettings as MaxlineWellScanSettings;

				if (wellScanSettings != null && (this.ReadType == ReadType.WellScan || this.ReadType == ReadType.FluorPolarWellscan))
				{
					return GetWellScanPatternString(wellScanSettings.SelectedPattern);
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Serves single point of truth for the loc strings describing WellScanPattern enum.
		/// </summary>
		/// <param name="pattern">A wellscanPattern value.</param>
		/// <returns>A human-readable string.</returns>
		public static string GetWellScanPatternString(WellScanPattern pattern)
		{
			switch (pattern)
			{
				case SoftMaxPro.Readers.SettingsModel.WellScanPattern.HorizontalLine:
					return Properties.Resources.MaxLineSettings_HorizontalLine;

				case SoftMaxPro.Readers.SettingsModel.WellScanPattern.VerticalLine:
					return Properties.Resources.MaxLineSettings_VerticalLine;

				case SoftMaxPro.Readers.SettingsModel.WellScanPattern.Cross:
					return Properties.Resources.X;

				case SoftMaxPro.Readers.SettingsModel.WellScanPattern.Fill:
				default:
					return Properties.Resources.MaxLineSettings_Fill;
			}
		}

		/// <summary>
		/// Gets a value indicating whether it is auto cutoff.
		/// </summary>
		public override bool IsAutoCutoff
		{
			get
			{
				// Non-spectrum fluorescence, polarization and time-resolved reads keep the flag on
				// their wavelength settings; in spectrum reads it exists only for an excitation
				// sweep.
				if ((mReadMode == ReadMode.Fluorescence || mReadMode == ReadMode.FluorescencePolarization || mReadMode == ReadMode.TimeResolved) && mReadType != ReadType.Spectrum)
				{
					return (mWavelengthSettings as MaxlineFluorescenceWavelengthSettings).AutoCutoff;
				}
				else if (mReadMode == ReadMode.Fluorescence && mReadType == ReadType.Spectrum && (mWavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings).mExcitationEmissionType == ExcitationEmission.ExcitationSweep)
				{
					return (mWavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings).AutoCutoff;
				}
				else if (mReadMode == ReadMode.TimeResolved && mReadType == ReadType.Spectrum && (mWavelengthSettings as MaxlineTimeResolvedSpectrumWavelengthSettings).mExcitationEmissionType == ExcitationEmission.ExcitationSweep)
				{
					return (mWavelengthSettings as MaxlineTimeResolvedSpectrumWavelengthSettings).AutoCutoff;
				}

				return false;
			}
		}

		/// <summary>
		///	Gets the cutoff filter for the reader.
		/// </summary>
		/// <returns>A Collection containing the cutoff wavelength (in nm) for each wavelength that the reader will read
		/// in this protocol. If no cutoff available for any of the wavelengths, the value in that position is -1.</returns>
		public override Collection<double> GetCutoffFilter()
		{
			Collection<double> cutOffFilterValue = new Collection<double>();
			if (mReadMode == ReadMode.Fluorescence || mReadMode == ReadMode.FluorescencePolarization || mReadMode == ReadMode.TimeResolved)
			{
				// Non-spectrum reads give one cutoff per wavelength; spectrum reads give a single
				// cutoff. Other modes return an empty list.
				if (mReadType != ReadType.Spectrum)
				{
					foreach (var wavelength in (mWavelengthSettings as MaxlineFluorescenceWavelengthSettings).WavelengthList)
					{
						cutOffFilterValue.Add(wavelength.CutoffFilter);
					}
				}
				else
				{
					cutOffFilterValue.Add((mWavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings).CutoffFilter);
				}
			}

			return cutOffFilterValue;
		}

		/// <summary>
		/// Gets the emission setting.
		/// </summary>
		public override string EmissionType
		{
			get
			{
				if (mReadMode == ReadMode.Fluorescence || mReadMode == ReadMode.TimeResolved)
				{
					if (mReadType == ReadType.Spectrum)
					{
						ExcitationEmission emissionType = (mWavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings).mExcitationEmissionType;
						return emissionType.ToString();
					}
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets pmt gain setting.
		/// </summary>
		public override PmtSettingType PmtGainSetting
		{
			get
			{
				return this.mSensitivitySettings.PmtGainSetting;
			}
		}

		/// <summary>
		/// Gets the integration start time.
		/// </summary>
		public override int IntegrationStartTime
		{
			get
			{
				if (mReadMode == ReadMode.TimeResolved)
				{
					if (mReadType == ReadType.Spectrum)
					{
						return (mWavelengthSettings as MaxlineTimeResolvedSpectrumWavelengthSettings).TimeResolvedSettings.TimeStart;
					}
					else
					{
						return (mWavelengthSettings as MaxlineTimeResolvedWavelengthSettings).TimeResolvedSettings.TimeStart;
					}
				}
				// Int32.MinValue marks that the mode has no integration window; ConfigureSettings
				// writes NaN for it.
				return Int32.MinValue;
			}
		}

		/// <summary>
		/// Gets the integration stop time.
		/// </summary>
		public override int IntegrationStopTime
		{
			get
			{
				if (mReadMode == ReadMode.TimeResolved)
				{
					if (mReadType == ReadType.Spectrum)
					{
						return (mWavelengthSettings as MaxlineTimeResolvedSpectrumWavelengthSettings).TimeResolvedSettings.TimeEnd;
					}
					else
					{
						return (mWavelengthSettings as MaxlineTimeResolvedWavelengthSettings).TimeResolvedSettings.TimeEnd;
					}
				}
				return Int32.MinValue;
			}
		}

		/// <summary>
		/// Gets the Installed PathCheckFilters.
		/// </summary>
		/// <returns>Return path check filters.</returns>
		public override Collection<double> GetInstalledPathCheckFilters()
		{
			return new Collection<double>();
		}

		/// <summary>
		/// Gets the interested wavelengths.
		/// </summary>
		public override Collection<double> GetWavelengths()
		{
			Collection<double> wavelengthList = new Collection<double>();
			if (mReadMode == ReadMode.Absorbance && mReadType != ReadType.Spectrum)
			{
				foreach (var absWavelength in (mWavelengthSettings as MaxlineAbsorbanceWavelengthSettings).WavelengthList)
				{
					wavelengthList.Add(absWavelength.Wavelength);
				}
			}
			else if (mReadMode == ReadMode.Luminescence && mReadType != ReadType.Spectrum)
			{
				foreach (var luminWavelength in (mWavelengthSettings as MaxlineLuminescenceWavelengthSettings).LuminescenceWavelengths)
				{
					wavelengthList.Add(luminWavelength.Wavelength);
				}
			}
			else if (mReadMode == ReadMode.Fluorescence || mReadMode == ReadMode.FluorescencePolarization || mReadMode == ReadMode.TimeResolved)
			{
				if (mReadType != ReadType.Spectrum)
				{
					foreach (var wavelengthObject in (mWavelengthSettings as MaxlineFluorescenceWavelengthSettings).WavelengthList)
					{
						// For fluorescence modes the emission wavelength is reported; spectrum
						// reads return an empty list.
						wavelengthList.Add(wavelengthObject.EmissionWavelength);
					}
				}
			}

			return wavelengthList;
		}

		/// <summary>
		/// Gets the flashes per well.
		/// </summary>
		public override int FlashPerRead()
		{
			return this.mSensitivitySettings.FlashesPerRead;
		}

		/// <summary>
		/// Returns true if the plate is read from the bottom.
		/// </summary>
		public override bool IsReadFromBottom()
		{
			// Absorbance has no sensitivity settings, so it counts as a top read.
			return this.mSensitivitySettings?.IsReadFromBottom ?? false;
		}
		/// <summary>
		/// Gets the Total points per well in case of a well scan read mode and Spectrum mode.
		/// In all other cases returns 0.
		/// </summary>
		public override int PointsPerWell
		{
			get
			{
				return (this.ReadType == ReadType.WellScan || this.ReadType == ReadType.FluorPolarWellscan) ? (this.mTimeBasedSettings as MaxlineWellScanSettings).NumberOfScanPoints : 0;
			}
		}

		/// <summary>
		/// Gets the position information for well scan point.
		/// </summary>
		/// <param name="pointIndex">The point index.</param>
		/// <param name="xPosition">The x position in micrometers.</param>
		/// <param name="yPosition">The y position in micrometers.</param>
		public override void GetPositionInformationForWellScanPoint(int pointIndex, out int xPosition, out int yPosition)
		{
			xPosition = yPosition = 0;

			// For read types other than well scan both positions stay 0.
			if (this.ReadType != ReadType.WellScan && this.ReadType != ReadType.FluorPolarWellscan)
				return;

			(mTimeBasedSettings as MaxlineWellScanSettings).GetPositionInformationForWellScanPoint(pointIndex, out xPosition, out yPosition);
		}

		/// <summary>
		/// Gets the wells to read information as the Start and End well scenarios.
		/// </summary>
		public override IList<RowColumnBase> GetWellsToRead()
		{
			return this.mReadAreaSettings.SelectedRowColumns;
		}

		/// <summary>
		/// Gets the reader dictionary.
		/// </summary>
		public override ReaderDictionary GetReaderDictionary()
		{
			if (this.mReaderDictionary == null)
			{
				UpdateReaderDictionary();
			}

			return this.mReaderDictionary;
		}

		/// <summary>
		/// Updates the data lookup when the read mode or type has been changed.
		/// </summary>
		private void UpdateReaderDictionary()
		{
			this.mReaderDictionary = new ReaderDictionary();

			string readModeString = "ModeName";
			switch (ReadMode)
			{
				case ReadMode.Absorbance:
					mReaderDictionary.AddItem(readModeString, ReadMode.ToString());
					break;
				case ReadMode.Fluorescence:
					mReaderDictionary.AddItem(readModeString, ReadMode.ToString());
					break;
				case ReadMode.Luminescence:
					mReaderDictionary.AddItem(readModeString, ReadMode.ToString());
					break;
				case ReadMode.TimeResolved:
					// These two modes get spaced display names instead of the enum text.
					mReaderDictionary.AddItem(readModeString, "Time Resolved"); 
					break;
				case ReadMode.FluorescencePolarization:
					mReaderDictionary.AddItem(readModeString, "Fluor Polarization");
					break;
				default:
					mReaderDictionary.AddItem(readModeString, ReadMode.ToString());
					break;
			}

			mReaderDictionary.AddItem("IsAbsorbance", ReadMode == ReadMode.Absorbance);
			mReaderDictionary.AddItem("IsLuminescence", ReadMode == ReadMode.Luminescence);
			mReaderDictionary.AddItem("IsTimeResolved", ReadMode == ReadMode.TimeResolved);
			mReaderDictionary.AddItem("IsFluorescence", ReadMode == ReadMode.Fluorescence);
			mReaderDictionary.AddItem("IsFluorescencePolarization", ReadMode == ReadMode.FluorescencePolarization);
		}


		#endregion

		/// <summary>
		/// Gets the family name of the settings.
		/// </summary>
		public override string FamilyName
		{
			get { return this.mFamilyName; }
		}

		/// <summary>
		/// Copies the settings from an existing MaxlineSettings object to this object.
		/// </summary>
		/// <param name="originalObject">An existing MaxlineSettings object.</param>
		protected virtual void CopySettings(IMaxlineSettings originalObject)
		{
			if (originalObject != null)
			{
				// Fields are set directly, bypassing the property setters, so the dependent
				// settings are not rebuilt and the copies below stay in place.
				this.mFamilyName = originalObject.FamilyName;
				this.mReadType = originalObject.ReadType;
				this.mReadMode = originalObject.ReadMode;

				if (originalObject.Plate != null)
				{
					this.mPlate = originalObject.Plate.Clone() as PlateDescriptor;
				}

				if (originalObject.AutomixSettings != null)
				{
					this.mAutomixSettings = originalObject.AutomixSettings.Clone() as AutomixSettings;
				}

				if (originalObject.ReadAreaSettings != null)
				{
					this.mReadAreaSettings = originalObject.ReadAreaSettings.Clone() as ReadAreaSettings;
				}

				if (originalObject.SensitivitySettings != null)
				{
					this.mSensitivitySettings = originalObject.SensitivitySettings.Clone() as MaxlineSensitivitySettings;
				}

				if (originalObject.MoreSettings != null)
				{
					// The property is used here so the calibration handler is attached to the
					// cloned object.
					this.MoreSettings = originalObject.MoreSettings.Clone() as MoreSettings;
				}

				if (originalObject.PathCheckSettings != null)
				{
					this.mPathCheckSettings = originalObject.PathCheckSettings.Clone() as PathCheckSettings;
				}

				if (originalObject.SpeedReadSettings != null)
				{
					this.mSpeedReadSettings = originalObject.SpeedReadSettings.Clone() as SpeedReadSettings;
				}

				// The calibration interval is recomputed from the copied objects rather than
				// copied.
				this.UpdateCalibrationSettings();
			}
		}

		/// <summary>
		/// Updates the wavelength settings to reflect the selected read mode and read type
		/// and resets the wavelength settings.
		/// </summary>
		protected virtual void UpdateWavelengthSettings()
		{
			switch (this.mReadMode)
			{
				case ReadMode.Absorbance:

					if (mReadType == ReadType.Spectrum)
					{
						// Absorbance spectrum defaults: 350 to 750 nm in 10 nm steps, 41 points.
						this.mWavelengthSettings = new MaxlineAbsorbanceSpectrumWavelengthSettings(mLumiAbsStartDefaultValue, mLumiAbsStopDefaultValue, mLumiAbsStepDefaultValue);
					}
					else
					{
						this.mWavelengthSettings = new MaxlineAbsorbanceWavelengthSettings(1);
					}
					break;

				case ReadMode.Fluorescence:
					if (mReadType == ReadType.Spectrum)
					{
						this.mWavelengthSettings = new MaxlineFluorescenceSpectrumWavelengthSettings();
					}
					else
					{
						this.mWavelengthSettings = new MaxlineFluorescenceWavelengthSettings(1);
					}
					break;

				case ReadMode.FluorescencePolarization:
					{
						if (mReadType == ReadType.Spectrum)
						{
							this.mWavelengthSettings = new MaxlineFluorescencePolarizationSpectrumWavelengthSettings();
						}
						else
						{
							this.mWavelengthSettings = new MaxlineFluorescencePolarizationWavelengthSettings(1);
						}
					}
					break;

				case ReadMode.Luminescence:
					if (mReadType == ReadType.Spectrum)
					{
						// Luminescence spectrum defaults start at 360 nm instead of 350, with the
						// same stop and step: 360 to 750 nm gives 40 points.
						this.mWavelengthSettings = new MaxlineLuminescenceSpectrumWavelengthSettings(mLumiSpectrumStartDefaultValue, mLumiAbsStopDefaultValue, mLumiAbsStepDefaultValue);
					}
					else
					{
						this.mWavelengthSettings = new MaxlineLuminescenceWavelengthSettings(1);
					}
					break;

				case ReadMode.TimeResolved:
					if (mReadType == ReadType.Spectrum)
					{
						this.mWavelengthSettings = new MaxlineTimeResolvedSpectrumWavelengthSettings();
					}
					else
					{
						this.mWavelengthSettings = new MaxlineTimeResolvedWavelengthSettings(1);
					}

					// Time-resolved settings are updated after the wavelength object exists
					// because they are stored on it.
					UpdateTimeResolvedSettings();
					break;
			}

			if (this.mWavelengthSettings != null)
			{
				// Every new wavelength object gets the instrument ranges so it can check user
				// input.
				this.mWavelengthSettings.SupportedWavelengthRanges = GetSupportedWavelengthRanges();
			}

			// Path check is reset on every wavelength change; its settings depend on mode and
			// type.
			UpdatePathCheckSettings();
		}

		/// <summary>
		/// Updates the sensitivity settings to reflect the selected read mode and resets the sensitivity settings.
		/// </summary>
		protected virtual void UpdateSensitivitySettings()
		{
			if (this.mReadMode == ReadMode.Absorbance)
			{
				// No sensitivity settings for absorbance
				this.mSensitivitySettings = null;
				return;
			}

			this.mSensitivitySettings = new MaxlineSensitivitySettings(this.mReadMode);
			switch (this.mReadType)
			{
				case ReadType.Kinetic:
				{
					// Kinetic reads use a fixed high gain, since automatic gain is not offered for
					// them.
					this.mSensitivitySettings.IsAutoPMTSupported = false;
					this.mSensitivitySettings.PmtGainSetting = PmtSettingType.High;
					break;
				}
			}

			return;
		}

		/// <summary>
		/// Updates the more settings to reflect the selected read mode and read type and resets the settings.
		/// </summary>
		/// <param name="currentMoreSettings">Incoming existing moresettings.</param>
		protected virtual void UpdateMoreSettings(MoreSettings currentMoreSettings)
		{
			bool canPreRead = false;
			bool isReadOrderDisplayed = false;
			bool isSpeedReadEnabled = false;

			canPreRead = (this.mReadMode == ReadMode.Absorbance &&
								(this.mReadType == ReadType.Endpoint || this.mReadType == ReadType.Spectrum));

			isReadOrderDisplayed = (this.mReadType == ReadType.Endpoint || this.mReadType == ReadType.Kinetic);

			if (this.SettingsType == SettingsType.Plate)
			{
				// Full settings allow speed read for absorbance endpoint, kinetic and spectrum;
				// limited settings only for spectrum.
				isSpeedReadEnabled = (this.mReadMode == ReadMode.Absorbance
										&& (this.mReadType == ReadType.Spectrum
										|| this.mReadType == ReadType.Endpoint
										|| this.mReadType == ReadType.Kinetic)
										&& this.mSpeedReadSettings != null
										&& this.mSpeedReadSettings.SpeedReadEnabled == true);
			}
			else
			{
				isSpeedReadEnabled = (this.mReadMode == ReadMode.Absorbance
										&& (this.mReadType == ReadType.Spectrum)
										&& this.mSpeedReadSettings != null
										&& this.mSpeedReadSettings.SpeedReadEnabled == true);
			}

			if (this.mMoreSettings == null)
			{
				// The property setter is used in both branches so the calibration handler is
				// attached to the new object.
				this.MoreSettings = new MoreSettings();
			}
			else
			{
				this.MoreSettings = new MoreSettings(currentMoreSettings);
			}

			this.mMoreSettings.CanPreRead = canPreRead;
			this.mMoreSettings.IsReadOrderDisplayed = isReadOrderDisplayed;
			// The read order always returns to the default for the type, even when other values
			// are copied from the current settings.
			this.mMoreSettings.ReadOrder = GetDefaultReadOrderForReadType(mReadType);
			this.mMoreSettings.IsSpeedReadEnabled = isSpeedReadEnabled;
			this.mMoreSettings.IsSettlingTimeDisplayed = false;
			this.mMoreSettings.IsCarriageSpeedDisplayed = true;
		}

		private static ReadOrder GetDefaultReadOrderForReadType(ReadType readType)
		{
			switch (readType)
			{
				case ReadType.Endpoint:
				case ReadType.Kinetic:
				case ReadType.Spectrum:
					return ReadOrder.Column;
				default:
					return ReadOrder.Wavelength;
			}
		}

		/// <summary>
		/// Updates all plate type based settings.
		/// </summary>
		protected override void UpdatePlateTypeBasedSettings()
		{
			if (this.mReadType == ReadType.WellScan || this.mReadType == ReadType.FluorPolarWellscan)
			{
				(this.mTimeBasedSettings as MaxlineWellScanSettings).UpdateWellScanSettings(this.Plate);
			}

			if (this.mSensitivitySettings != null)
			{
				this.mSensitivitySettings.IsClearBottomPlate = this.mPlate.Microplate.PlateSpecification.IsClearBottom;
			}

			// The read area is reset only when the well count changes; see UpdateReadAreaSettings.
			UpdateReadAreaSettings();
		}

		/// <summary>
		/// Updates pathcheck settings.
		/// </summary>
		protected override void UpdatePathCheckSettings()
		{
			this.mPathCheckSettings = new PathCheckSettings();
		}

		/// <summary>
		/// Converts 5.0 reader settings to 5.1 reader settings.
		/// </summary>
		/// <param name="settings5X">The reader settings object containing the legacy 5.0 settings.</param>
		/// <returns>Indication of whether converting succeeds or fails.</returns>
		public virtual bool ConvertFrom5XReaderSettings(ReaderSettings5XConverter.Legacy5XReaderSettings settings5X)
		{
			// Unsupported mode and type pairs are rejected before anything is changed.
			if (GetSupportedReadModeAndTypeCombinations().Contains(new ReadModeAndType(settings5X.ReadMode, settings5X.ReadType)) == false)
			{
				return false;
			}

			// The plate is converted before mode and type, because the well scan settings built by
			// the ReadType setter use it. The setters then replace the read-type dependent objects
			// that the later steps fill in.
			this.ConvertPlateSettingsFrom5X(settings5X);
			this.ReadMode = settings5X.ReadMode;
			this.ReadType = settings5X.ReadType;

			this.Convert5XTimeBasedSettings(settings5X);
			this.Convert5XWavelengthSettings(settings5X);
			this.ConvertSensitivitySettingsFrom5X(settings5X);
			this.ConvertMoreSettingsFrom5X(settings5X);
			this.ConvertAutomixSettingsFrom5X(settings5X);
			this.ConvertOtherSettingsFrom5X(settings5X);

			return true;
		}

		/// <summary>
		/// Converts the plate settings from 5.0 to 5.1.
		/// </summary>
		/// <param name="settings5X"> The reader settings object containing the legacy 5.0 settings.</param>
		private void ConvertPlateSettingsFrom5X(ReaderSettings5XConverter.Legacy5XReaderSettings settings5X)
		{
			this.mPlate = new PlateDescriptor(settings5X.Plate);
			this.mReadAreaSettings = settings5X.GetReadAreaSettings();
		}

		/// <summary>
		/// Converts the sensitivity settings from 5.0 to 5.1.
		/// </summary>
		/// <param name="settings5X"> The reader settings object containing the legacy 5.0 settings.</param>
		private void ConvertSensitivitySettingsFrom5X(ReaderSettings5XConverter.Legacy5XReaderSettings settings5X)
		{
			if (this.mSensitivitySettings != null)
			{
				this.mSensitivitySettings.IsReadFromBottom = settings5X.IsReadFromBottom();
				this.mSensitivitySettings.FlashesPerRead = settings5X.FlashPerRead();
				this.mSensitivitySettings.PmtGainSetting = settings5X.PmtGainSetting;
				this.mSensitivitySettings.PmtVoltage = settings5X.ManualPmtValue;
				this.mSensitivitySettings.IntegrationTime = settings5X.LumiIntegrationTime;
				this.mSensitivitySettings.IsClearBottomPlate = this.mPlate.Microplate.PlateSpecification.IsClearBottom;
			}
		}

		/// <summary>
		/// Converts the more settings from 5.0 to 5.1.
		/// </summary>
		/// <param name="settings5X"> The reader settings object containing the legacy 5.0 settings.</param>
		private void ConvertMoreSettingsFrom5X(ReaderSettings5XConverter.Legacy5XReaderSettings settings5X)
		{
			if (mMoreSettings != null)
			{
				mMoreSettings.PreRead = settings5X.UsePreReadData;
				mMoreSettings.CarriageSpeed = ReaderSettings5XConverter.ReaderSettings5XEnumConverter.CarriageSpeed(settings5X.CarriageSpeed);
				// Both Standard and On turn calibration on; other values turn it off.
				mMoreSettings.Calibrate = settings5X.AutoCalibrate == AutoCalType.AutoCalStandard || settings5X.AutoCalibrate == AutoCalType.AutoCalCarRatio;
				mMoreSettings.IsSettlingTimeOn = settings5X.SettlingTime;
				mMoreSettings.SettlingTime = settings5X.SettlingDuration;
				mMoreSettings.ReadOrder = ReaderSettings5XConverter.ReaderSettings5XEnumConverter.ReadOrder(settings5X.ColWavePriorityType, settings5X.ReadType);
			}
		}

		/// <summary>
		/// Converts the automix settings from 5.0 to 5.1.
		/// </summary>
		/// <param name="settings5X"> The reader settings object containing the legacy 5.0 settings.</param>
		private void ConvertAutomixSettingsFrom5X(ReaderSettings5XConverter.Legacy5XReaderSettings settings5X)
		{
			if (this.mAutomixSettings != null)
			{
				this.mAutomixSettings.BeforeFirstReadSelected = settings5X.AutomixSettings.preMixOn;
				this.mAutomixSettings.BeforeFirstReadDuration = settings5X.AutomixSettings.preMixDuration;
			}

			// Between-read mixing exists only on kinetic automix settings.
			KineticAutomixSettings kineticAutomixSettings = this.mAutomixSettings as KineticAutomixSettings;
			if (kineticAutomixSettings != null)
			{
				kineticAutomixSettings.BetweenReadsSelected = settings5X.AutomixSettings.interMixOn;
				kineticAutomixSettings.BetweenReadsDuration = settings5X.AutomixSettings.interMixDuration;
			}
		}

		/// <summary>
		/// Converts other settings from 5.0 to 5.1.
		/// </summary>
		/// <param name="settings5X">The reader settings object containing the legacy 5.0 settings.</param>
		private void ConvertOtherSettingsFrom5X(ReaderSettings5XConverter.Legacy5XReaderSettings settings5X)
		{
			if (this.SpeedReadSettings != null)
			{
				this.SpeedReadSettings.SpeedReadEnabled = settings5X.SpeedRead;
			}

			// Path check is converted only for absorbance endpoint reads; the water constant type
			// sets IsWaterConstOrCuvetteRef.
			if (this.ReadMode == ReadMode.Absorbance && this.ReadType == ReadType.Endpoint && this.mPathCheckSettings != null)
			{
				this.PathCheckSettings.IsPathCheckSelected = settings5X.PathCorrectionOn;
				this.PathCheckSettings.IsWaterConstOrCuvetteRef = (settings5X.PathCorrection == PathCorrectionType.PathFluid);
			}
		}

		/// <summary>
		/// Converts time-based settings from 5.0 to 5.1.
		/// </summary>
		/// <param name="settings5X"> The reader settings object containing the legacy 5.0 settings.</param>
		private void Convert5XTimeBasedSettings(ReaderSettings5XConverter.Legacy5XReaderSettings settings5X)
		{
			switch (this.ReadType)
			{
				case ReadType.Kinetic:
				{
					MaxlineKineticSettings kineticSettings = this.mTimeBasedSettings as MaxlineKineticSettings;
					kineticSettings.RunTimeInSeconds = settings5X.TotalReadTime;
					kineticSettings.TimeIntervalInSeconds = settings5X.InterReadInterval;
					break;
				}
				case ReadType.WellScan:
				case ReadType.FluorPolarWellscan:
				{
					MaxlineWellScanSettings wellScanSettings = this.mTimeBasedSettings as MaxlineWellScanSettings;
					// Well scan settings are refreshed for the plate before density and pattern
					// are set, so the values are checked against the new plate.
					wellScanSettings.UpdateWellScanSettings(this.Plate);
					wellScanSettings.SelectedDensity = settings5X.WellScanInfo.gridSize;
					wellScanSettings.SelectedPattern = ReaderSettings5XConverter.ReaderSettings5XEnumConverter.WellScanPattern(settings5X.WellScanInfo.pattern);
					break;
				}
			}
		}

		/// <summary>
		/// Converts the wavelength setting from 5.0 to 5.1.
		/// </summary>
		/// <param name="settings5X"> The reader settings object containing the legacy 5.0 settings.</param>
		protected virtual void Convert5XWavelengthSettings(ReaderSettings5XConverter.Legacy5XReaderSettings settings5X)
		{
			MaxlineFluorescenceWavelengthSettings fluorescenceWavelengthSettings = this.mWavelengthSettings as MaxlineFluorescenceWavelengthSettings;
			if (fluorescenceWavelengthSettings != null)
			{
				fluorescenceWavelengthSettings.AutoCutoff = settings5X.IsAutoCutoff;
			}

			MaxlineFluorescenceSpectrumWavelengthSettings fluorescenceSpectrumWavelengthSettings = this.mWavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings;
			if (fluorescenceSpectrumWavelengthSettings != null)
			{
				fluorescenceSpectrumWavelengthSettings.mExcitationEmissionType = ReaderSettings5XConverter.ReaderSettings5XEnumConverter.SweepOption(settings5X.SweepOption);
				fluorescenceSpectrumWavelengthSettings.AutoCutoff = settings5X.IsAutoCutoff;
				if (fluorescenceSpectrumWavelengthSettings.mExcitationEmissionType == ExcitationEmission.ExcitationSweep)
				{
					fluorescenceSpectrumWavelengthSettings.EmissionFilter = settings5X.NoExcitationFilter ? EmissionFilter.NoFilter : EmissionFilter.AutoFilter;
				}
			}

			// CreateWavelengths runs after the sweep type and cutoff flag are set, because the
			// values are read differently for each sweep.
			mWavelengthSettings.CreateWavelengths(this.GetWavelengthValuesFrom5X(settings5X));
		}

		private Collection<WavelengthValues> GetWavelengthValuesFrom5X(ReaderSettings5XConverter.Legacy5XReaderSettings settings5X)
		{
			if (settings5X.ReadType == ReadType.Spectrum)
			{
				return this.GetSpectrumWavelengthValuesFrom5X(settings5X);
			}

			return this.GetNonSpectrumWavelengthValuesFrom5X(settings5X);
		}

		private Collection<WavelengthValues> GetSpectrumWavelengthValuesFrom5X(ReaderSettings5XConverter.Legacy5XReaderSettings settings5X)
		{
			Collection<WavelengthValues> valuesCollection = new Collection<WavelengthValues>();
			switch (ReadMode)
			{
				case ReadMode.Absorbance:
				case ReadMode.Luminescence:
					WavelengthValues values = new WavelengthValues();
					values.EmWavelength = settings5X.WavelengthStart;
					values.Stop = settings5X.WavelengthStop;
					values.Step = settings5X.WavelengthStep;
					valuesCollection.Add(values);
					break;
				default:
					// In an excitation sweep stop and step come from the excitation range;
					// otherwise from the emission range. The cutoff always uses the first
					// excitation entry.
					bool isExStepMode = ReaderSettings5XConverter.ReaderSettings5XEnumConverter.SweepOption(settings5X.SweepOption) == ExcitationEmission.ExcitationSweep;
					WavelengthValues fluorescenceValue = new WavelengthValues();
					fluorescenceValue.EmWavelength = settings5X.WavelengthStart;
					fluorescenceValue.ExWavelength = settings5X.ExWavelengthStart;
					fluorescenceValue.Stop = isExStepMode ? settings5X.ExWavelengthStop : settings5X.WavelengthStop;
					fluorescenceValue.Step = isExStepMode ? settings5X.ExWavelengthStep : settings5X.WavelengthStep;
					fluorescenceValue.FilterWavelength = this.GetAutoCutoffFilterWavelength(settings5X.IsAutoCutoff, fluorescenceValue.EmWavelength, settings5X.ExWavesRead[0].cutoffPosition);
					valuesCollection.Add(fluorescenceValue);
					break;
			}

			return valuesCollection;
		}

		private Collection<WavelengthValues> GetNonSpectrumWavelengthValuesFrom5X(ReaderSettings5XConverter.Legacy5XReaderSettings settings5X)
		{
			Collection<WavelengthValues> valuesCollection = new Collection<WavelengthValues>();
			switch (ReadMode)
			{
				case ReadMode.Absorbance:
					// With path correction on an absorbance endpoint read, the first two
					// wavelengths are path check wavelengths and are skipped. Example: 5
					// wavelengths give 3 read wavelengths, taken from entries 2 to 4.
					int pathCheckWavelengthNumbers = ReadType == ReadType.Endpoint && settings5X.PathCorrectionOn ? 2 : 0;
					int collectWavelengths = settings5X.NumberWavelengths - pathCheckWavelengthNumbers;
					for (int collectCount = 0, dataCount = pathCheckWavelengthNumbers; collectCount < collectWavelengths; ++collectCount, ++dataCount)
					{
						WavelengthValues values = new WavelengthValues();
						values.EmWavelength = settings5X.WavesRead[dataCount].wavelength;
						values.IsFilter = settings5X.WavesRead[dataCount].isFilter;
						valuesCollection.Add(values);
					}
					break;
				default:
					for (int index = 0; index < settings5X.NumberWavelengths; ++index)
					{
						WavelengthValues fluorescenceValue = new WavelengthValues(settings5X.WavesRead[index].wavelength);
						fluorescenceValue.ExWavelength = settings5X.ExWavesRead[index].wavelength;
						fluorescenceValue.FilterWavelength = this.GetAutoCutoffFilterWavelength(settings5X.IsAutoCutoff, fluorescenceValue.EmWavelength, settings5X.ExWavesRead[index].cutoffPosition);

						valuesCollection.Add(fluorescenceValue);
					}
					break;
			}

			return valuesCollection;
		}

		/// <summary>
		/// Returns -1 when the filter is named "None"; otherwise the name is parsed as a number in
		/// invariant culture, so a name that is not a number throws.
		/// </summary>
		private double GetAutoCutoffFilterWavelength(bool isAutoCutoff, double emWavelength, int cutOffPosition)
		{
			EmissionCutoff cutoff = new EmissionCutoff(this.WavelengthSettings.CutoffFilterType);
			string cutoffFilterName;
			if (isAutoCutoff)
			{
				// take out of down wavelength value from emission cutoff feature.
				cutoffFilterName = cutoff.GetFilterName((int)emWavelength);
			}
			else
			{
				cutoffFilterName = cutoff.GetCutoffFilterNameOnWheelPosition(cutOffPosition);
			}

			if (cutoffFilterName.Equals("None", StringComparison.OrdinalIgnoreCase))
			{
				return -1;
			}
			else
			{
				// Otherwise, it is a number, the cutoffFilter.
				return double.Parse(cutoffFilterName, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Updates the time based settings based on the read mode and read type.
		/// </summary>
		protected virtual void UpdateTimeBasedSettings()
		{
			switch (this.mReadType)
			{
				case ReadType.Spectrum:
					{
						this.mTimeBasedSettings = new MaxlineSpectrumSettings();
						break;
					}
				case ReadType.Endpoint:
					{
						this.mTimeBasedSettings = new MaxlineSingleTimePointSettings();
						break;
					}
				case ReadType.WellScan:
				case ReadType.FluorPolarWellscan:
				{
					// Well scan settings depend on the plate, so mPlate must be set before a well
					// scan type is chosen.
					this.mTimeBasedSettings = new MaxlineWellScanSettings(this.Plate);
						break;
					}
				case ReadType.Kinetic:
					{
						MaxlineKineticSettings kineticSettings = new MaxlineKineticSettings();
						// The kinetic settings get a link back before the intervals are updated,
						// because the update reads from these settings.
						kineticSettings.KineticReaderSettings = this;
						this.mTimeBasedSettings = kineticSettings;
						this.UpdateKineticIntervalSettings();
						break;
					}
			}

			return;
		}

		/// <summary>
		/// Updates the read area settings based on the plate type.
		/// </summary>
		protected virtual void UpdateReadAreaSettings()
		{
			if (this.mReadAreaSettings != null)
			{
				// A read area with 0 wells is kept; one that does not match the plate's well count
				// is reset to the plate default.
				if (this.mReadAreaSettings.TotalWells != this.mPlate.Microplate.PlateSpecification.NumberOfWells && this.mReadAreaSettings.TotalWells != 0)
				{
					this.mReadAreaSettings = new ReadAreaSettings(this.mPlate);
				}
			}
			else
			{
				this.mReadAreaSettings = new ReadAreaSettings(this.mPlate);
			}
		}

		/// <summary>
		/// Updates a set of automix settings based on the read mode and read type and resets the settings.
		/// </summary>
		protected virtual void UpdateAutomixSettings()
		{
			if (this.mReadType == ReadType.Kinetic)
			{
				this.mAutomixSettings = new KineticAutomixSettings();
			}
			else
			{
				this.mAutomixSettings = new AutomixSettings();
			}
		}

		/// <summary>
		/// Updates value of the "Mode" header that gets displays in the tab delim
		/// header when experiment is exported.
		/// </summary>
		/// <returns>The "Mode" header value.</returns>
		protected virtual XAttribute GetReadTypeXAttribute()
		{
			return new XAttribute("ReadType", this.ReadType);
		}

		/// <summary>
		/// Returns the settings XML element.
		/// </summary>
		/// <returns>Returns settings XML element.</returns>
		private XElement GetSettingsXElement()
		{
			XElement root = new XElement("InstrumentSettings");
			root.Add(new XAttribute("ReadMode", this.ReadMode));
			root.Add(this.GetReadTypeXAttribute());

			if (this.SettingsType == SettingsType.Plate)
			{
				// The plate name and the automix and more settings appear only in full settings.
				root.Add(new XAttribute("PlateType", this.mPlate.Microplate.MicroplateName));
			}

			if (this.SettingsType == SettingsType.Plate)
			{
				if (this.mAutomixSettings != null)
				{
					root.Add(this.mAutomixSettings.XElement);
				}

				root.Add(this.mMoreSettings.XElement);
			}

			if (this.ReadMode != ReadMode.Absorbance)
			{
				// Absorbance has no sensitivity element.
				root.Add(this.mSensitivitySettings.XElement);
			}

			XElement timeSettings = this.mTimeBasedSettings.XElement;
			if (timeSettings != null)
			{
				root.Add(timeSettings);
			}

			foreach (var wavelengthSetting in this.WavelengthSettings.XElements)
			{
				root.Add(wavelengthSetting);
			}

			return root;
		}

		/// <summary>
		/// Calculates total number of Reads for the entire plate (all wells).
		/// </summary>
		private long CalculateNumReadings()
		{
			switch (ReadType)
			{
				case ReadType.Endpoint:
					return 1;
				case ReadType.Kinetic:
					// Kinetic reads count time points from run time and interval.
					return SoftMaxPro.Readers.SettingsModel.TimeBasedSettings.CalculateNumberOfReads(RunTimeInSeconds, TimeIntervalInSeconds);
				case ReadType.WellScan:
				case ReadType.FluorPolarWellscan:
					return (mTimeBasedSettings as MaxlineWellScanSettings).NumberOfScanPoints;
				case ReadType.Spectrum:
					return NumberOfSpectralSamples;
				default:
					{
						return 0;
					}
			}
		}

		/// <summary>
		/// Configures the plate for reading.
		/// </summary>
		/// <param name="plateOrCuvetteDataAccess">Plate or cuvette data access object.</param>
		protected void ConfigureSettings(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess)
		{
			plateOrCuvetteDataAccess.SetProperty("!NumWavelengthsRead", 0d);

			if (this.mReadType == ReadType.Kinetic)
			{
				plateOrCuvetteDataAccess.SetProperty("!AutoMixOn", (mAutomixSettings as KineticAutomixSettings).BetweenReadsSelected);
				if ((mAutomixSettings as KineticAutomixSettings).BetweenReadsSelected)
				{
					plateOrCuvetteDataAccess.SetProperty("!AutoMixDuration", (mAutomixSettings as KineticAutomixSettings).BetweenReadsDuration);
				}
			}

			// The reading count is stored as a double, like all numeric properties here.
			plateOrCuvetteDataAccess.SetProperty("!NumPoints", CalculateNumReadings());

			RowColumnBase startingWell = mReadAreaSettings.StartingWell;
			plateOrCuvetteDataAccess.SetProperty("!FirstRowIndex", startingWell.RowIndex);
			plateOrCuvetteDataAccess.SetProperty("!FirstColIndex", startingWell.ColumnIndex);

			RowColumnBase endWell = mReadAreaSettings.EndingWell;
			plateOrCuvetteDataAccess.SetProperty("!LastColIndex", endWell.ColumnIndex);

			// The read type's integer value is stored under the name "!ReadMode", and the mode
			// name under "!ReadType" below.
			plateOrCuvetteDataAccess.SetProperty("!ReadMode", (int)this.ReadType);
			plateOrCuvetteDataAccess.SetProperty("!AutoCutoffOn", this.IsAutoCutoff);

			string emcutoffs = "";
			foreach (var cutoff in this.GetCutoffFilter())
			{
				// Negative cutoffs mean no filter and are written as "None", for example "515 None
				// 590".
				if (cutoff >= 0)
				{
					emcutoffs += cutoff.ToString(CultureInfo.InvariantCulture);
				}
				else
				{
					emcutoffs += "None";
				}

				emcutoffs += " ";
			}

			emcutoffs = emcutoffs.TrimEnd();
			plateOrCuvetteDataAccess.SetProperty("!EmCutoffs", emcutoffs);

			if (this.IntegrationStartTime != Int32.MinValue)
			{
				plateOrCuvetteDataAccess.SetProperty("!IntegrationStart", this.IntegrationStartTime);
			}
			else
			{
				plateOrCuvetteDataAccess.SetProperty("!IntegrationStart", double.NaN);
			}

			if (this.IntegrationStopTime != Int32.MinValue)
			{
				plateOrCuvetteDataAccess.SetProperty("!IntegrationEnd", this.IntegrationStopTime);
			}
			else
			{
				plateOrCuvetteDataAccess.SetProperty("!IntegrationEnd", double.NaN);
			}

			// Do the following sensitivity settings check only if the sensitivity settings object is not null.
			if (this.mSensitivitySettings != null)
			{
				if (this.mSensitivitySettings.IsPMTCommandsSupported)
				{
					plateOrCuvetteDataAccess.SetProperty("!PMTSetting", this.mSensitivitySettings.PmtGainSetting.ToString());
				}

				plateOrCuvetteDataAccess.SetProperty("!ReadsPerWell", this.FlashPerRead());
			}

			plateOrCuvetteDataAccess.SetProperty("!ReadType", this.ReadMode.ToString());
			plateOrCuvetteDataAccess.SetProperty("!TimeResolvedOn", this.ReadMode == ReadMode.TimeResolved);
			// The temperature set point is always written as 0.
			plateOrCuvetteDataAccess.SetProperty("!TemperatureSetPoint", 0d);
			plateOrCuvetteDataAccess.SetProperty("!IsBottomRead", this.IsReadFromBottom());
		}

		private void CalibrationSettingsChanged(object sender, EventArgs args)
		{
			this.UpdateCalibrationSettings();
		}

		/// <summary>
		/// Updates all calibration settings.
		/// </summary>
		public void UpdateCalibrationSettings()
		{
			// Limited settings never calibrate.
			if (this.SettingsType == SettingsType.Cuvette)
			{
				// No calibration in limited settings
				this.CalibrateInterval = CalibrationIntervalType.Off;
				return;
			}

			MaxlineKineticSettings kineticSettings = this.mTimeBasedSettings as MaxlineKineticSettings;
			if (kineticSettings != null)
			{
				// Kinetic reads decide the interval from run time and interval; the error text is
				// not used here.
				kineticSettings.KineticReaderSettings = this;
				string errorString;
				this.UpdateCalibrateIntervalBasedOnKineticIntervals(out errorString, kineticSettings.RunTimeInSeconds, kineticSettings.TimeIntervalInSeconds, kineticSettings.GetMinimumInterval(), kineticSettings.GetMinimumIntervalCalibrateBeginning());
				return;
			}

			// Non-kinetic reads follow the Calibrate flag: Off when it is cleared, otherwise On.
			if (this.mMoreSettings != null && !this.mMoreSettings.Calibrate)
			{
				this.CalibrateInterval = CalibrationIntervalType.Off;
				return;
			}

			// If none of the above, track calibration for each reading
			this.CalibrateInterval = CalibrationIntervalType.On;
		}

		/// <summary>
		/// Checks if incoming read type is selected or not.
		/// </summary>
		/// <param name="readType">Incoming read type.</param>
		/// <returns>True if selected.</returns>
		public virtual bool IsReadTypeSelected(ReadType readType)
		{
			return readType == this.ReadType;
		}

		public virtual void Dispose()
		{
			if (mMoreSettings != null)
				mMoreSettings.CalibrationChanged -= this.CalibrationSettingsChanged;
		}

		/// <summary>
		/// Gets supported well numbers.
		/// </summary>
		/// <returns>Returns supported numbers of wells.</returns>
		public virtual IEnumerable<int> GetSupportedWellNumbers()
		{
			string microplateGroup = this.MicroplateGroup;

			// The plate library is loaded from storage on each access, so this call does a full
			// load.
			return PlateLibrary.GetAllWellType(microplateGroup);
		}

		/// <summary>
		/// Gets the settings view model.
		/// </summary>
		/// <returns>Returns the settings view model.</returns>
		public virtual MaxlineSettingsPaneViewModel GetSettingsViewModel()
		{
			return new MaxlineSettingsPaneViewModel(this);
		}

		/// <summary>
		/// This is called when the read area changes.
		/// </summary>
		public virtual void OnReadAreaModified()
		{
		}

		public override bool IsCalibrateBetweenReadsSupported()
		{
			// Calibration between reads needs an interval other than Off and full settings.
			return this.CalibrateInterval != CalibrationIntervalType.Off && this.SettingsType != SettingsType.Cuvette;
		}

		#region IReaderSettingsToXml Members

		#region ISerializableObject Members

		/// <summary>
		/// Serializes the object.
		/// </summary>
		/// <param name="sectionWriter">Section writer.</param>
		public override void Serialize(GALRARIX.CommonComponents.ReaderWriter.ISectionWriter sectionWriter)
		{
			base.Serialize(sectionWriter);

			// Items are written in this order and read back in the same order by Deserialize, so
			// the two lists must change together.
			SerializableObjectUtilities.WriteItem(sectionWriter, this.ReadAreaSettings, "ReadAreaSettings");
			SerializableObjectUtilities.WriteItem(sectionWriter, this.AutomixSettings, "AutomixSettings");
			SerializableObjectUtilities.WriteItem(sectionWriter, this.SensitivitySettings, "SensitivitySettings");
			SerializableObjectUtilities.WriteItem(sectionWriter, this.MoreSettings, "MoreSettings");
			SerializableObjectUtilities.WriteItem(sectionWriter, this.PathCheckSettings, "PathCheckSettings");
			SerializableObjectUtilities.WriteItem(sectionWriter, this.SpeedReadSettings, "SpeedReadSettings");
			SerializableObjectUtilities.WriteItem(sectionWriter, this.CalibrateInterval, "CalibrateInterval");
		}

		/// <summary>
		/// Deserializes.
		/// </summary>
		/// <param name="sectionReader">Section reader object.</param>
		/// <returns>True if successful.</returns>
		public override bool Deserialize(GALRARIX.CommonComponents.ReaderWriter.ISectionReader sectionReader)
		{
			// The carriage speed display flag is a view setting that is not taken from the file;
			// it is saved here and restored after the new MoreSettings is read.
			bool moreSettingsCarriageSpeedDisplayedState = this.MoreSettings.IsCarriageSpeedDisplayed;

			IElement element;
			// When the base section does not find its data, reading starts with the first element
			// instead of the next one.
			if (base.Deserialize(sectionReader))
			{
				element = sectionReader.GetNext();
			}
			else
			{
				element = sectionReader.GetFirst();
			}

			this.ReadAreaSettings = SerializableObjectUtilities.ReadItem<ReadAreaSettings>(element);
			// Automix is read as the type of the current object, which the read type has already
			// set to plain or kinetic.
			this.AutomixSettings = SerializableObjectUtilities.ReadItemOfParticularType<AutomixSettings>(sectionReader.GetNext(), AutomixSettings.GetType());
			this.SensitivitySettings = SerializableObjectUtilities.ReadItem<MaxlineSensitivitySettings>(sectionReader.GetNext());
			this.MoreSettings = SerializableObjectUtilities.ReadItem<MoreSettings>(sectionReader.GetNext());

			// Update read order based on read type to refect settings changes made in recent versions
			if (mReadType == ReadType.WellScan || mReadType == ReadType.Spectrum)
			{
				MoreSettings.ReadOrder = GetDefaultReadOrderForReadType(mReadType);
			}

			this.PathCheckSettings = SerializableObjectUtilities.ReadItem<PathCheckSettings>(sectionReader.GetNext());
			this.SpeedReadSettings = SerializableObjectUtilities.ReadItem<SpeedReadSettings>(sectionReader.GetNext());
			// The property setter also refreshes the calibration text on the new MoreSettings.
			this.CalibrateInterval = SerializableObjectUtilities.ReadItem<CalibrationIntervalType>(sectionReader.GetNext());
			this.MoreSettings.IsCarriageSpeedDisplayed = moreSettingsCarriageSpeedDisplayedState;

			if (this.mWavelengthSettings != null)
			{
				// Wavelength ranges are not part of the saved data, so they are set again after
				// loading.
				this.mWavelengthSettings.SupportedWavelengthRanges = GetSupportedWavelengthRanges();
			}

			if (this.mSensitivitySettings != null)
			{
				this.mSensitivitySettings.SetFlashesPerReadTitleAndLegend(this.mReadMode);
			}

			return true;
		}
		#endregion
		#endregion
	}
}
