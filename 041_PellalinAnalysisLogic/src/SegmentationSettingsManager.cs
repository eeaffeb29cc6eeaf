/*
 * Keeps the segmentation training settings offered for one setting type and illumination mode: a
 * built-in new entry, an optional stored entry built from supplied parameters, and one entry for
 * each readable matching file in the settings folder. The constructor, RefreshSettings and
 * UpdateSegmentationWavelength rebuild the list through _InitializeSettings, which loads files
 * through ImportTrainingSetting and then picks a selection. Selection is kept only as a name, so
 * SelectedSettingInfo and ActiveTrainingParameters look it up in the dictionary on every read.
 * NewTrainingSetting writes the new entry's parameters to the default file, which loading skips.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Pellalin.Transforms;
using BelleRo.PersistentStorage;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Analysis.Logic {

	public class SegmentationSettingsManager {

		/// <summary>
		/// Compared in _SetDisplayName: a stored name equal to this gives a date-based display name
		/// instead of the name itself.
		/// </summary>
		internal const string NewSettingId = "NewSettingId";

		internal const string SettingSubFolderName = "SegmentationSettings";
		/// <summary>
		/// Files with this base name are skipped by _LoadFiles and written by NewTrainingSetting.
		/// </summary>
		internal const string DefaultSettingFileName = "SegmentationSetting";

		/// <summary>
		/// The TL extensions are used when the wavelength matches 0.0, and the FL ones otherwise.
		/// </summary>
		private const string _TLCellSettingFileExtension = ".TLObj";
		private const string _TLBasicSettingFileExtension = ".TLBasic";
		private const string _FLCellSettingFileExtension = ".FLObj";
		private const string _FLBasicSettingFileExtension = ".FLBasic";

		/// <summary>
		/// Keyed by setting name, and each key equals the SettingName of its value.
		/// </summary>
		private readonly Dictionary<string, SettingData> _availableSettings;
		private double _wavelength;
		private readonly SegmentationSettingType _settingType;
		/// <summary>
		/// Set by _InitializeSettings and passed to SettingData to build bitmap file names.
		/// </summary>
		private string _settingExtension;
		/// <summary>
		/// May name a key that a rebuild has removed, in which case SelectedSettingInfo reads as
		/// null.
		/// </summary>
		private string _selectedSettingName;
		private string _storedSettingName;

		#region Properties

		/// <summary>
		/// Returns a new list on each read, so later changes to the dictionary do not show in it.
		/// </summary>
		public ICollection<ISegmentationSettingInfo> SettingsDisplayInfo { get { return _availableSettings.Select(availableSetting => availableSetting.Value).Cast<ISegmentationSettingInfo>().ToList(); } }
		internal DateTime StoredSettingUpdateTime { get; set; }

		public ISegmentationSettingInfo SelectedSettingInfo {
			get {
				// The getter returns null when no name is set or the name is not a key; the setter
				// ignores null, so a selection cannot be cleared through it.
				if (_selectedSettingName == null) {
					return null;
				}

				SettingData segParams;
				_availableSettings.TryGetValue(_selectedSettingName, out segParams);
				return segParams;
			}
			set {
				if (value != null) {
					_selectedSettingName = value.SettingName;
				}
			}
		}

		public SegmentationTrainingParameters ActiveTrainingParameters {
			get {
				var activeSettingData = SelectedSettingInfo as SettingData;
				return activeSettingData == null ? null : activeSettingData.SettingParameters;
			}
		}

		public bool IsTrainingEditable {
			// Only the built-in new entry may be edited.
			get { return _selectedSettingName == UserStrings.SegmentationSettingNew; }
		}

		/// <summary>
		/// Set on each _LoadFiles call, even when the folder does not exist.
		/// </summary>
		internal string SettingFolder { get; private set; }

		#endregion Properties

		#region Methods

		/// <summary>
		/// For example, CellCount at a wavelength that matches 0.0 gives ".TLObj", and Basic at a
		/// non-matching wavelength gives ".FLBasic". Any other type throws ArgumentException.
		/// </summary>
		internal static string GetFileExtension(SegmentationSettingType settingType, double wavelength) {
			switch (settingType) {
				case SegmentationSettingType.CellCount:
					return WavelengthUtilities.DoesWavelengthMatch(wavelength, 0.0) ? _TLCellSettingFileExtension : _FLCellSettingFileExtension;

				case SegmentationSettingType.Basic:
					return WavelengthUtilities.DoesWavelengthMatch(wavelength, 0.0) ? _TLBasicSettingFileExtension : _FLBasicSettingFileExtension;

				default:
					throw new ArgumentException("Requesting extension for an unknown segmentation type");
			}
		}

		private void _LoadFiles(SegmentationSettingType settingType, double wavelength) {
			SettingFolder = Path.GetFullPath(Path.Combine(PellalinAnalysisComponent.MiniMaxApplicationDataFolder, SettingSubFolderName));
			// A missing folder leaves the dictionary with only the entries added before this call.
			if (!Directory.Exists(SettingFolder)) {
				return;
			}
			string fileExtension = GetFileExtension(settingType, wavelength);
			// Gives a pattern such as "*.TLObj".
			string searchPattern = string.Format(CultureInfo.InvariantCulture, "{0}{1}", "*", fileExtension);
			IEnumerable<string> fileList = Directory.EnumerateFiles(SettingFolder, searchPattern);
			foreach (string filePath in fileList) {
				string settingName = Path.GetFileNameWithoutExtension(filePath);

				// ignore the default file 
				if (settingName == null || settingName == DefaultSettingFileName) {
					continue;
				}

				// A file that fails to import is reported with CONTINUE and skipped. A file whose
				// name equals an existing key replaces that entry.
				try {
					SegmentationTrainingParameters segParams = ImportTrainingSetting(settingType, filePath);
					_availableSettings[settingName] = new SettingData(settingName, SettingFolder, _settingExtension, _storedSettingName, StoredSettingUpdateTime, segParams);
				}
				catch (UemFailureException uemfe) {
					ExceptionReporter.Reporter.HandleException(uemfe, ExceptionStatus.CONTINUE);
				}
			}
		}
		public SegmentationSettingsManager(SegmentationSettingType settingType, double wavelength) {
			_availableSettings = new Dictionary<string, SettingData>();
			_wavelength = wavelength;
			_settingType = settingType;

			// No stored parameters are given here, so the first build holds only the new entry and
			// the loaded files.
			StoredSettingUpdateTime = DateTime.Now;
			_InitializeSettings(null);

		}

		/// <summary>
		/// The steps run in a fixed order: clear, add new, add stored, load files, then choose the
		/// selection. A file entry can only be preferred over the stored entry once the files are
		/// loaded.
		/// </summary>
		private void _InitializeSettings(SegmentationTrainingParameters storedParameters) {
			// initialize to a default setting
			_availableSettings.Clear();
			SegmentationTrainingParameters segmentationParameters = _settingType == SegmentationSettingType.CellCount ? new TLCountCellsSegmentationTrainingParameters() : new SegmentationTrainingParameters();
			string settingName = UserStrings.SegmentationSettingNew;
			_settingExtension = GetFileExtension(_settingType, _wavelength);
			_availableSettings[settingName] = new SettingData(settingName, string.Empty, _settingExtension, _storedSettingName, StoredSettingUpdateTime, segmentationParameters);

			// The stored entry is added and selected only when it names a segmentation model and
			// its wavelength is in the same illumination mode.
			if (storedParameters != null && !string.IsNullOrEmpty(storedParameters.SegmentationModel) && WavelengthUtilities.DoesIlluminationModeMatch(_wavelength, storedParameters.SegmentationWavelength)) {
				_availableSettings[UserStrings.SegmentationSettingStored] = new SettingData(UserStrings.SegmentationSettingStored, SettingFolder, _settingExtension, _storedSettingName, StoredSettingUpdateTime, storedParameters);
				SelectedSettingInfo = _availableSettings[UserStrings.SegmentationSettingStored];
			}
			_LoadFiles(_settingType, _wavelength);

			// When the stored entry is selected and a file with the stored setting name was
			// loaded, the file's entry is selected instead.
			if (SelectedSettingInfo != null && SelectedSettingInfo.SettingName == UserStrings.SegmentationSettingStored && _availableSettings.ContainsKey(_storedSettingName)) {
				SelectedSettingInfo = _availableSettings[_storedSettingName];
			}

			
			// Pick up the stored setting if it exists. Else set to New
			if (SelectedSettingInfo == null) {
				// Falls back to the first entry in dictionary order that is not the new entry, or
				// to the new entry itself when no other entry exists.
				KeyValuePair<string, SettingData> storedSetting = _availableSettings.FirstOrDefault(s => s.Key != UserStrings.SegmentationSettingNew);
				SelectedSettingInfo = storedSetting.Value ?? _availableSettings[settingName];
			}


		}

		/// <summary>
		/// A change of illumination mode rebuilds everything with the stored parameters. In the
		/// same mode, valid parameters replace only the stored entry. Otherwise nothing changes,
		/// not even the stored name or time.
		/// </summary>
		internal void RefreshSettings(double wavelength, SegmentationTrainingParameters storedParameters, string storedSettingName, DateTime storedDateTime) {
			if (!WavelengthUtilities.DoesIlluminationModeMatch(_wavelength, wavelength)) {
				_storedSettingName = storedSettingName;
				StoredSettingUpdateTime = storedDateTime;
				_wavelength = wavelength;
				_InitializeSettings(storedParameters);
			}
			else if (storedParameters != null && !string.IsNullOrEmpty(storedParameters.SegmentationModel)) {
				_storedSettingName = storedSettingName;
				StoredSettingUpdateTime = storedDateTime;
				_availableSettings[UserStrings.SegmentationSettingStored] = new SettingData(UserStrings.SegmentationSettingStored, string.Empty, _settingExtension, _storedSettingName, StoredSettingUpdateTime, storedParameters);
				// Prefers a loaded file entry named like the stored setting over the stored entry
				// itself.
				SelectedSettingInfo = _availableSettings.ContainsKey(_storedSettingName) ? _availableSettings[_storedSettingName] : _availableSettings[UserStrings.SegmentationSettingStored];
			}
		}

		internal void UpdateSegmentationWavelength(double wavelength) {
			// Rebuilds only when the illumination mode changes, and the rebuild drops any stored
			// entry.
			if (!WavelengthUtilities.DoesIlluminationModeMatch(_wavelength, wavelength)) {
				_wavelength = wavelength;
				_InitializeSettings(null);
			}
		}

		#endregion

		#region Training Setting Methods

		internal void NewTrainingSetting(SegmentationSettingType settingType, double wavelength, SegmentationTrainingParameters segmentationTrainingParameters) {
			if (segmentationTrainingParameters == null) {
				throw new ArgumentNullException("segmentationTrainingParameters");
			}
			// The parameters replace those of the new entry even when no file is written below.
			_availableSettings[UserStrings.SegmentationSettingNew].SettingParameters = segmentationTrainingParameters;

			SegmentationTrainingSettingSuite trainingSettingSuite = SegmentationTrainingSettingFactory.Create(segmentationTrainingParameters, false);

			if (trainingSettingSuite != null) {
				string fileExtension = GetFileExtension(settingType, wavelength);
				string fileName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", DefaultSettingFileName, fileExtension);
				// SettingFolder is set by the constructor's first load, so it is available here.
				// The result is the default file name plus the extension, such as
				// "SegmentationSetting.TLObj".
				string trainingSettingFileName = Path.Combine(SettingFolder, fileName);
				UemStorage.ExportParameterToDisk(trainingSettingSuite, trainingSettingFileName);
			}
		}

		internal SegmentationTrainingParameters ImportTrainingSetting(SegmentationSettingType settingType, string filePath) {
			// The default suite for the type is filled from the file and then converted to
			// training parameters.
			SegmentationTrainingSettingSuite trainingSettingSuite = SegmentationTrainingSettingFactory.CreateDefaultSetting(settingType);
			UemStorage.ImportParameterFromDisk(trainingSettingSuite, filePath);
			return trainingSettingSuite.GetSegmentationParameters();
		}

		#endregion

		/// <summary>
		/// One selectable entry: its parameters, the text shown for it, and an optional preview
		/// bitmap.
		/// </summary>
		private class SettingData : ISegmentationSettingInfo {
			#region Constants

			private const string _BitmapExtension = ".bmp";

			#endregion

			#region Properties

			public string SettingName { get; private set; }
			public string SettingDisplayName { get; private set; }
			public BitmapImage SettingGraphic { get; private set; }

			#endregion

			public SegmentationTrainingParameters SettingParameters { get; set; }

			#region Constructors

			/// <summary>
			/// New and stored entries get no graphic. A file entry named "Cells" with ".TLObj"
			/// loads "Cells.TLObj.bmp" from the folder, and a load failure is reported and leaves
			/// the graphic null.
			/// </summary>
			public SettingData(string settingName, string settingFolder, string settingExtension, string storedName, DateTime storedSettingDataTime, SegmentationTrainingParameters settingParameters) {
				SettingName = settingName;
				_SetDisplayName(storedName, storedSettingDataTime);
				SettingParameters = settingParameters;
				SettingGraphic = null;

				if (settingName == UserStrings.SegmentationSettingNew || settingName == UserStrings.SegmentationSettingStored) {
					return;
				}
				string graphicsFileName = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", settingName, settingExtension, _BitmapExtension);
				string graphicFilePath = Path.Combine(settingFolder, graphicsFileName);
				try {
					SettingGraphic = BitmapImageLoader.Load(graphicFilePath);
				}
				catch (UtilitiesFailureException uemfe) {
					ExceptionReporter.Reporter.HandleException(uemfe, ExceptionStatus.CONTINUE);
					SettingGraphic = null;
				}
			}

			#endregion

			#region Methods

			private void _SetDisplayName(string storedName, DateTime storedSettingDataTime) {
				// Only the stored entry gets extra text. Any other name is shown as it is.
				if (SettingName == UserStrings.SegmentationSettingStored) {
					// A real stored name is shown on a second line under the entry name.
					if (storedName != NewSettingId) {
						SettingDisplayName = string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}", SettingName, "\n", storedName);
						return;
					}
					DateTime storedDateTime = storedSettingDataTime.Date;
					// Only the date parts are compared, so an entry from today shows just the
					// time, and an older one shows the full date and time.
					if (storedDateTime == DateTime.Now.Date) {
						SettingDisplayName = string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}{3}{4}", SettingName, "\n", UserStrings.StoredSettingCreatedToday, " ", storedSettingDataTime.ToShortTimeString());
						return;
					}
					SettingDisplayName = string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}{3}{4}", SettingName, ", ", UserStrings.StoredSettingCreated, ":\n", storedSettingDataTime.ToString(CultureInfo.CurrentCulture));
				}
				else {
					SettingDisplayName = SettingName;
				}
			}

			#endregion
		}

	}
}
