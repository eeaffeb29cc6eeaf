namespace SoftMaxPro.ReadersEmaxPlus.Settings {

  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Globalization;
  using System.Linq;

  using GALRARIX.CommonComponents.ReaderWriter;
  using GALRARIX.MultiModeDeviceWrapper;
  using GALRARIX.Utilities;

  using DocumentModelInterface;
  using SoftMaxPro.Readers;
  using SoftMaxPro.Readers.SettingsModel;
  using SoftMaxPro.Readers.SettingsViewController;
  using SoftMaxPro.ReaderInterface;
  using SoftMaxPro.ReadersCommon;
  using SoftMaxPro.ReadersEmaxPlus.Properties;

  /// <summary>
  /// EmaxPlus settings.
  /// </summary>
  public sealed class EmaxPlusSettings : MaxlineSettings {

    #region Fields

    /// <summary>
    /// Current filter configuration.
    /// </summary>
    private FilterConfiguration mCurrentFilterConfiguration;
    #endregion

    #region Construction

    /// <summary>
    /// Parameterless constructor.
    /// </summary>
    public EmaxPlusSettings() {
      // Sets the reader feature flags before the instrument fields are given their empty defaults,
      // so a new settings object never starts with null instrument name or serial.
      this.InitializeReaderFeatures();

      // Empty rather than null so GetHashCode, which reads the Length of both strings, works on a
      // fresh instance.
      this.UsedInstrumentName = string.Empty;
      this.UsedInstrumentSerialNumber = string.Empty;
    }

    /// <summary>
    /// Copy constructor - Copy all values from the input object.
    /// </summary>
    /// <param name="originalSettings"> Settings model being copied.</param>
    public EmaxPlusSettings(EmaxPlusSettings originalSettings)
      : base(originalSettings) {
      // Runs after the base copy, so the feature flags and the kinetic interval model are built
      // again for this reader rather than taken from the copied object.
      this.InitializeReaderFeatures();

      // The instrument identity is copied as given; if the original holds null here, GetHashCode
      // on the copy will throw.
      this.UsedInstrumentName = originalSettings.UsedInstrumentName;
      this.UsedInstrumentSerialNumber = originalSettings.UsedInstrumentSerialNumber;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets/sets instrument name used.
    /// </summary>
    public string UsedInstrumentName {
      get; set;
    }

    /// <summary>
    /// Gets/sets instrument serial number used.
    /// </summary>
    public string UsedInstrumentSerialNumber {
      get; set;
    }

    /// <summary>
    /// Gets remote assay type.
    /// </summary>
    public override SettingsType SettingsType {
      get {
        return SettingsType.Extended;
      }
    }

    /// <summary>
    /// Gets microplate group.
    /// </summary>
    public override string MicroplateGroup {
      get {
        return "SpectraMax190";
      }
    }

    /// <summary>
    /// Gets the family name.
    /// </summary>
    public override string FamilyName {
      get { return Resources.EmaxPlusFamily; }
    }

    /// <summary>
    /// Gets well scan density.
    /// </summary>
    public override int WellScanDensity {
      get { return 0; }
    }

    /// <summary>
    /// Gets well scan pattern.
    /// </summary>
    public override string WellScanPattern {
      get { return ""; }
    }

    /// <summary>
    /// Gets points per well.
    /// </summary>
    public override int PointsPerWell {
      get { return 0; }
    }

    /// <summary>
    /// Gets the number of rows for the plate.
    /// </summary>
    public override int PlateNumberOfRows {
      get {
        // Replaces any missing or incompatible plate with a 96-well plate before the fixed row
        // count is returned, so a caller never sees 8 rows alongside some other plate.
        this.CheckUsedPlate();

        return 8;
      }
    }

    /// <summary>
    /// Gets the number of columns for the plate.
    /// </summary>
    public override int PlateNumberOfColumns {
      get {
        // Same plate check as for rows; the format is always 8 x 12 = 96 wells.
        this.CheckUsedPlate();

        return 12;
      }
    }

    /// <summary>
    /// Gets if path check is used. This will always be false for Aileron.
    /// </summary>
    public override bool IsPathCheckUsed {
      get { return false; }
    }

    /// <summary>
    /// Gets if pre-read is used. This will always be false for Aileron.
    /// </summary>
    public override bool IsPreReadUsed {
      get { return false; }
    }

    /// <summary>
    /// Gets if auto cut-off is used. This will always be false for Aileron.
    /// </summary>
    public override bool IsAutoCutoff {
      get { return false; }
    }

    /// <summary>
    /// Gets if fluorescence polarization is used. This will always be false for Aileron.
    /// </summary>
    public override bool IsFluorescencePolarization {
      get { return false; }
    }

    /// <summary>
    /// Gets emission type. This will always be an empty string for Aileron.
    /// </summary>
    public override string EmissionType {
      get { return string.Empty; }
    }

    /// <summary>
    /// Gets PMT gain setting. This will always be PmtSettingType.NotUsed for Aileron.
    /// </summary>
    public override PmtSettingType PmtGainSetting {
      get { return PmtSettingType.NotUsed; }
    }

    /// <summary>
    /// Gets integration start time. This will always be int.MinValue for Aileron.
    /// </summary>
    public override int IntegrationStartTime {
      get {
        return int.MinValue;
      }
    }

    /// <summary>
    /// Gets integration stop time. This will always be int.MinValue for Aileron.
    /// </summary>
    public override int IntegrationStopTime {
      get {
        return int.MinValue;
      }
    }

    /// <summary>
    /// Gets or sets the current filter configuration.
    /// </summary>
    public FilterConfiguration CurrentFilterConfiguration {
      get {
        return this.mCurrentFilterConfiguration;
      }

      set {
        this.mCurrentFilterConfiguration = value;
        // The same filter configuration is pushed into the wavelength settings, so filter lookups
        // there match this object; other kinds of wavelength settings are left as they are.
        var emaxWavelengthSettings = this.mWavelengthSettings as EmaxPlusAbsorbanceWavelengthSettings;
        if (emaxWavelengthSettings != null) {
          emaxWavelengthSettings.CurrentFilterConfiguration = this.mCurrentFilterConfiguration;
        }
      }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Override base.Deserialize().
    /// The syetem will first call base.Deserialize().  When it receives
    /// a negative value, indicating that the base version is outmoded,
    /// it will go on to read and process class specific parameters.
    /// </summary>
    /// <param name="sectionReader"> Section reader being deserialized.</param>
    /// <returns> True if outmoded base version, false if current version.</returns>
    public override bool Deserialize(ISectionReader sectionReader) {
      // The base returns true when it has already read its own items, so reading must go on with
      // GetNext; otherwise this section's reading starts over with GetFirst.
      var returnValue = base.Deserialize(sectionReader);
      var parameterGetter = returnValue ? sectionReader.GetNext() : sectionReader.GetFirst();

      // Only sections written above version 60401 hold the two instrument items; older files keep
      // the defaults from the constructor.
      if (sectionReader.GetSectionObject().Version > 60401) {
        // Instrument fields added in 6.4.2 - Aileron
        this.UsedInstrumentName = SerializableObjectUtilities.ReadItem<string>(parameterGetter);
        // The read order must match Serialize: name first, then serial number.
        this.UsedInstrumentSerialNumber = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());

        // Tells the caller that items were read beyond the base data.
        returnValue = true;
      }

      return returnValue;
    }

    /// <summary>
    /// Determines equality.
    /// </summary>
    /// <returns>
    ///   <c>true</c> if objects contain the same value; otherwise, <c>false</c>.</returns>
    /// <param name='obj'> Object to compare.</param>
    public override bool Equals(object obj) {
      // The base comparison runs first, so two objects that differ only in shared settings are
      // never equal.
      if (!base.Equals(obj)) {
        return false;
      }

      var settings = obj as EmaxPlusSettings;

      if (settings == null) {
        return false;
      }

      if (this.UsedInstrumentName != settings.UsedInstrumentName) {
        return false;
      }

      if (this.UsedInstrumentSerialNumber != settings.UsedInstrumentSerialNumber) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Hashcode code.
    /// </summary>
    /// <returns> Hashcode.</returns>
    public override int GetHashCode() {
      // Uses only the read mode, the read type and the string lengths; objects that Equals counts
      // as equal give the same value. Example: mode 0, type 1, name length 5, serial length 8
      // gives 1 + 1000 + 13 = 1014. Throws if either string is null.
      return (int)this.ReadMode + 1 + 5 * ((int)this.ReadType + 1) * 100
      + this.UsedInstrumentName.Length
      + this.UsedInstrumentSerialNumber.Length;
    }

    /// <summary>
    /// Updates the instrument in use.
    /// </summary>
    /// <param name="reader"> Instrument in use.</param>
    public void UpdateRunTimeParameters(IMultiModeReader reader) {
      if (reader == null) {
        return;
      }

      // A reader with no port is taken as simulated, and its name gets " Simulated" added so
      // results from a simulator can be told apart.
      this.UsedInstrumentName = reader.Configuration.ReaderIdentity.ReaderType;
      if (reader.Configuration.ReaderIdentity.Port == null) {
        this.UsedInstrumentName += " Simulated";
      }

      this.UsedInstrumentSerialNumber = reader.Configuration.SerialNumber;
    }

    /// <summary>
    /// Provides reader accessor parameters to the caller.
    /// </summary>
    /// <returns>Settings to put into the assay.</returns>
    public IDictionary<string, object> GetReaderAccessorParameters() {
      var settings = new Dictionary<string, object>();

      // Null values are left out entirely, so callers may get an empty dictionary.
      if (this.UsedInstrumentName != null) {
        settings.Add("!InstrumentName", this.UsedInstrumentName);
      }

      if (this.UsedInstrumentSerialNumber != null) {
        settings.Add("!InstrumentSerial", this.UsedInstrumentSerialNumber);
      }

      return settings;
    }

    /// <summary>
    /// Override base.Serialize().
    /// </summary>
    /// <param name="sectionWriter">Section writer being serialized.</param>
    public override void Serialize(ISectionWriter sectionWriter) {
      base.Serialize(sectionWriter);

      // The class specific portions of the serialization
      // Added at version 6.4.2
      SerializableObjectUtilities.WriteItem(sectionWriter, sectionWriter.RemoveRuntimeInfo ? "" : this.UsedInstrumentName, "UsedInstrumentName");
      // When runtime info is removed, empty strings are written in place of the values, so the
      // item count and order stay the same for Deserialize.
      SerializableObjectUtilities.WriteItem(sectionWriter, sectionWriter.RemoveRuntimeInfo ? "" : this.UsedInstrumentSerialNumber, "UsedInstrumentSerialNumber");
    }

    /// <summary>
    /// Initialize the reader level features.
    /// </summary>
    private void InitializeReaderFeatures() {
      // Settings parameters
      this.IsCustomPlatesSupported = false;
      this.IsCuvetteSupported = false;
      this.IsPathCheckSupported = false;
      // Has an effect only when the read type is already Kinetic; see
      // UpdateReaderKineticIntervalSettings.
      this.UpdateReaderKineticIntervalSettings();
      this.IsSpeedReadSupported = false;
    }

    /// <summary>
    /// This is used to write assay parameters.
    /// </summary>
    /// <param name="plateOrCuvetteDataAccess">
    /// Plate/cuvette data access used to write data to the document tree.
    /// </param>
    public override void Configure(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess) {
      // Write common remote/demo reader parameters to the document tree et al..
      base.Configure(plateOrCuvetteDataAccess);

      // Write out instrument parameters.
      if (this.UsedInstrumentName != null) {
        // The same keys as GetReaderAccessorParameters, so both paths report the instrument the
        // same way.
        plateOrCuvetteDataAccess.SetProperty("!InstrumentName", this.UsedInstrumentName);
      }

      if (this.UsedInstrumentSerialNumber != null) {
        plateOrCuvetteDataAccess.SetProperty("!InstrumentSerial", this.UsedInstrumentSerialNumber);
      }
    }

    /// <summary>
    /// Set wavelength settings.
    /// </summary>
    protected override void UpdateWavelengthSettings() {
      // Set up remote/demo wavelength settings
      this.WavelengthSettings = new EmaxPlusAbsorbanceWavelengthSettings { CurrentFilterConfiguration = this.CurrentFilterConfiguration };
    }

    /// <summary>
    ///   Return the settings view model.
    /// </summary>
    /// <returns>
    ///   settings view model.
    /// </returns>
    public override MaxlineSettingsPaneViewModel GetSettingsViewModel() {
      return new EmaxPlusPaneViewModel(this);
    }
    /// <summary>
    /// Set kinetic based settings for reader.
    /// </summary>
    public override void UpdateKineticIntervalSettings() {
      this.UpdateReaderKineticIntervalSettings();
    }

    /// <summary>
    /// Sets kinetic interval settings.
    /// </summary>
    private void UpdateReaderKineticIntervalSettings() {
      // In SpectraMax plate reader, we don't show more settings option when we deal with Absorbance Single point
      // Hence the calibrate will be false always. For kinetic, currently SpectraMax doesn't do an initial calibration sweep
      // Hence the elapsed time = minimum plate time incase of calibrate turned off.
      // Moreover currently calibrate off doesn't have any significance since the calibrate is set to false.
      // This additional calibration sweep should be set back to true whenever kinetic in SpectraMax enabled the
      // initial calibration sweep.
      if (this.mReadType != ReadType.Kinetic) {
        // Endpoint reads keep their current MoreSettings and interval model untouched.
        return;
      }

      // Calibrate is forced off, so the minimum plate time is just the acquisition time with no
      // calibration sweep added.
      this.MoreSettings = new MoreSettings { Calibrate = false };

      var kineticSettings = this.TimeBasedSettings as MaxlineKineticSettings;
      if (kineticSettings != null) {
        // Gives the interval model a reference back to this object, so its time estimates follow
        // the current wavelength count.
        kineticSettings.PlateMinimumInterval = new EmaxPlusKineticPlateIntervalSettings { CurrentReaderSettings = this };
      }
    }

    /// <summary>
    /// Set time based settings.
    /// </summary>
    protected override void UpdateTimeBasedSettings() {
      switch (this.mReadType) {
        case ReadType.Endpoint:
          this.mTimeBasedSettings = new MaxlineSingleTimePointSettings();
          break;

        case ReadType.Kinetic:
          // A fresh kinetic model is built each time the read type changes, so the previous
          // interval is dropped.
          this.TimeBasedSettings = new MaxlineKineticSettings();

          // Adjust for EmaxPlus having a minimum interval time of 40
          if (((MaxlineKineticSettings)this.TimeBasedSettings).TimeIntervalInSeconds < 40) {
            ((MaxlineKineticSettings)this.TimeBasedSettings).TimeIntervalInSeconds = 40;
          }

          // Must run after TimeBasedSettings is replaced, because it attaches the interval model
          // to the new kinetic settings object.
          this.UpdateKineticIntervalSettings();
          break;
      }
    }

    /// <summary>
    /// Gets the supported read modes of the instrument.
    /// </summary>
    /// <returns> A list of supported modes.</returns>
    public override Collection<ReadMode> GetSupportedReadModes() {
      var retVal = new Collection<ReadMode>
                     {
                       ReadMode.Absorbance
                     };

      return retVal;
    }

    /// <summary>
    /// Gets the supported read types of the instrument.
    /// </summary>
    /// <returns> A list of supported types.</returns>
    public override Collection<ReadType> GetSupportedReadTypes() {
      return new Collection<ReadType>
      {
        ReadType.Endpoint, ReadType.Kinetic
      };
    }

    /// <summary>
    /// Gets the supported read mode and type combinations of the instrument.
    /// </summary>
    /// <returns> A list of supported mode and type combinations.</returns>
    public override Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations() {
      var retVal = new Collection<ReadModeAndType>()
      {
          new ReadModeAndType(ReadMode.Absorbance, ReadType.Endpoint),
          new ReadModeAndType(ReadMode.Absorbance, ReadType.Kinetic)
      };

      return retVal;
    }

    /// <summary>
    /// Detects if the instrument uses read from bottom.
    /// </summary>
    /// <returns>True if read from bottom used.</returns>
    public override bool IsReadFromBottom() {
      return false;
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Checks that the given plate is one of the plate type supported by SpectraMax. If not create a new one.
    /// </summary>
    private void CheckUsedPlate() {
      // The plate is rebuilt when it is missing, belongs to another microplate group or is not 8 x
      // 12.
      if (this.mPlate == null || !this.mPlate.IsExistingMicroplateCompatible(this.MicroplateGroup) || this.mPlate.NumberOfRows != 8 || this.mPlate.NumberOfCols != 12) {
        this.mPlate = new PlateDescriptor(96, this.MicroplateGroup);
      }
    }

    /// <summary>
    /// Obtains the installed path check filters as a list.
    /// </summary>
    /// <returns>Installed filter wavelengths in a collection.</returns>
    public override System.Collections.ObjectModel.Collection<double> GetInstalledPathCheckFilters() {
      return new Collection<double>();
    }

    /// <summary>
    /// Obtains the available read filters / wavelengths as a list.
    /// </summary>
    /// <returns>Available read filter wavelengths in a collection.</returns>
    public override System.Collections.ObjectModel.Collection<double> GetWavelengths() {
      return this.mWavelengthSettings.GetWavelengthValuesList();
    }

    /// <summary>
    /// Function to get specific settings information as parameters
    /// for display.
    /// </summary>
    /// <returns>Settings parameters suite.</returns>
    public override ParameterSuite GetSettingsParameters() {
      var parameters = new ParameterSuite(SoftMaxPro.ReadersCommon.Properties.Resources.ReadSettingsID);
      parameters.AddParameter(this.TimeBasedSettings.ParameterSummary);
      parameters.AddParameter(this.WavelengthSettings.ParameterSummary);

      if (this.mPlate != null) {
        parameters.AddParameter(this.mPlate.ParameterSummary);
      }

      parameters.AddParameter(this.mReadAreaSettings.ParameterSummary);
      return parameters;
    }

    /// <summary>
    /// Gets the labels used for units and/or time during kinetic time course.
    /// </summary>
    /// <returns> A string array of the labels used.</returns>
    public override string[] GetMeasurementLabels() {
      var labels = new String[2];
      labels[0] = SoftMaxPro.ReadersCommon.Properties.Resources.AbsorbanceUnitLabel;

      if (this.mReadType == ReadType.Kinetic) {
        labels[1] = SoftMaxPro.ReadersCommon.Properties.Resources.KineticTimeLabel;
      }

      return labels;
    }

    /// <summary>
    /// Gets the settings for the maximum data value list used to support autoscaling data.
    /// </summary>
    /// <returns> An array of selectable data display maximum levels, min value is zero. </returns>
    public override double[] GetMaximumDataDisplayValueList() {
      return new double[]
        {
          0, 1, 2, 4
        };
    }

    /// <summary>
    /// Update this settings with values from an existing reader settings
    /// such that they can then be saved in the protocol.
    /// </summary>
    /// <param name="settingsToClone">Settings to be used to fill <seealso cref="Settings"/>.</param>
    /// <returns>Settings object which could be different for remote and local</returns>
    public override ReaderSettingsBase ExtractValuesFromExistingReaderSettings(ReaderSettingsBase settingsToClone) {
      // Assign values to remote reader settings when settings types are same
      if (settingsToClone.GetType() == this.GetType()) {
        // For the same type a whole clone is returned rather than this object, so the caller must
        // use the return value.
        return (ReaderSettingsBase)settingsToClone.Clone();
      }

      // Assign values to remote reader settings
      this.CopyFrom(settingsToClone);

      return this;
    }

    /// <summary>
    /// Determines if the input settings are compatible with this instance of settings.
    /// </summary>
    /// <param name="settingsBaseToCompare"> Settings object to compare.</param>
    /// <returns> True if copy can be performed; false otherwise.</returns>
    public override bool IsExistingReaderSettingsValuesCompatible(ReaderSettingsBase settingsBaseToCompare) {
      return this.IsCompatibleWith(settingsBaseToCompare);
    }

    /// <summary>
    /// Determines if the input settings are compatible with this instance of settings.
    /// </summary>
    /// <param name="inSettings"> Settings object to compare.</param>
    /// <returns> True if copy can be performed; false otherwise.</returns>
    public override bool IsCompatibleWith(object inSettings) {
      if (inSettings == null) {
        return false;
      }

      return inSettings.GetType() == typeof(EmaxPlusSettings);
    }

    /// <summary>
    /// Copy from an input settings instance.
    /// </summary>
    /// <param name="inSettings"> Settings instance to copy from.</param>
    public override void CopyFrom(object inSettings) {
      // Copying happens in stages: read mode and type from any reader settings, then timing,
      // wavelength and read area only from Maxline settings. An unsupported mode and type pair
      // leaves this object untouched.
      var readerSettings = inSettings as ISMPReaderSettings;

      // Return if reader settings is null
      if (readerSettings == null) {
        return;
      }

      // if mode and read type is not supported return
      if (!this.GetSupportedReadModeAndTypeCombinations().Contains(new ReadModeAndType(readerSettings.ReadMode, readerSettings.ReadType))) {
        return;
      }

      this.ReadMode = readerSettings.ReadMode;
      this.ReadType = readerSettings.ReadType;

      var maxlineSettings = inSettings as IMaxlineSettings;

      // Do not proceed if cloning copy of other settings type
      if (maxlineSettings == null) {
        return;
      }

      // Takes the whole reader settings object rather than only its time part, so the timing model
      // can read the source type itself.
      this.mTimeBasedSettings.CopyFrom(readerSettings);

      // Series 1 wavelengths are mapped onto the nearest installed filters instead of being copied
      // straight across.
      if (maxlineSettings.WavelengthSettings is Series1WavelengthSettings) {
        this.CopyFromSeries1WavelengthSettings(maxlineSettings.WavelengthSettings as Series1WavelengthSettings);
      } else {
        this.mWavelengthSettings.CopyFrom(maxlineSettings.WavelengthSettings);
      }

      // A read area from a plate that is not 96-well cannot fit here, so a default area for this
      // plate is built in its place.
      if (maxlineSettings.Plate == null || maxlineSettings.Plate.NumberOfWells != 96) {
        this.mReadAreaSettings = new ReadAreaSettings(this.Plate);
      } else {
        this.mReadAreaSettings.CopyFrom(maxlineSettings.ReadAreaSettings);
      }
    }

    /// <summary>
    /// Copy from series 1 wavelength settings.
    /// </summary>
    /// <param name="inSettings"> Wavelength settings to copy from.</param>
    internal void CopyFromSeries1WavelengthSettings(Series1WavelengthSettings inSettings) {
      if (inSettings == null) {
        return;
      }

      if (this.mWavelengthSettings is EmaxPlusAbsorbanceWavelengthSettings asrWavelengthSettings) {
        // Slot 0 is the measuring wavelength; slot 1 is filled only when the source reads
        // wavelength minus a reference.
        this.SetFilterFromCopy(inSettings.Wavelength, 0, asrWavelengthSettings);

        if (inSettings.IsWavelengthMinusRef) {
          this.SetFilterFromCopy(inSettings.RefWavelength, 1, asrWavelengthSettings);
        }

        // Needs CurrentFilterConfiguration to be set; the limits are taken from the installed
        // filters, not from the source.
        asrWavelengthSettings.MaxWavelength = this.CurrentFilterConfiguration.MaximumFilterWavelength;
        asrWavelengthSettings.MinWavelength = this.CurrentFilterConfiguration.MinimumFilterWavelength;
      }
    }

    /// <summary>
    /// Copy the series 1 wavelength to the current wavelength setting.
    /// </summary>
    /// <param name="wavelength">The wavelength to copy.</param>
    /// <param name="index">The index of the filter to copy it to.</param>
    /// <param name="wavelengthSettings">Wavelength settings we will copy from.</param>
    private void SetFilterFromCopy(double wavelength, int index, EmaxPlusAbsorbanceWavelengthSettings wavelengthSettings) {
      // Grows the wavelength count to cover this slot before the value is set.
      wavelengthSettings.SetNumberOfWavelengths(index + 1);
      var filters = new List<double>();
      filters.AddRange(this.CurrentFilterConfiguration.GetInstalledFilterList());
      // Written with the invariant culture, so the decimal point is the same under any locale.
      wavelengthSettings.SetInputWavelength(EmaxPlusSettings.GetNearestWavelength(filters, wavelength).ToString(CultureInfo.InvariantCulture), index);
    }

    private static double GetNearestWavelength(IEnumerable<double> list, double wavelength) {
      // Returns the installed filter closest to the given value; on a tie the first in list order
      // wins, because OrderBy keeps the original order. Example: filters 405, 450, 490 and input
      // 470 give 450. Throws if no filters are installed.
      return list.OrderBy(d => Math.Abs(d - wavelength)).First();
    }
    #endregion
  }
}
