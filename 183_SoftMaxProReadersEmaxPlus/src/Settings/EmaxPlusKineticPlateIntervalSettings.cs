namespace SoftMaxPro.ReadersEmaxPlus.Settings {
  using SoftMaxPro.Readers.SettingsModel;

  /// <summary>
  ///   Kinetic plate interval settings for SpectraMax.
  /// </summary>
  public sealed class EmaxPlusKineticPlateIntervalSettings : KineticPlateIntervalModel {
    /// <summary>
    ///   Gets the minimum plate calibrate beginning.
    /// </summary>
    /// <param name="readerSettings">reader settings.</param>
    /// <returns>return calibrate beginning time.</returns>
    public override double GetMinimumPlateIntervalCalibrateBeginning(ISMPReaderSettings readerSettings) {
      // 0.1 s below the full minimum; with calibration time always 0 this equals the acquisition
      // time minus 0.1.
      return this.CalculatePlateAcquisitionTime(readerSettings) + this.CalculatePlateCalibrationTime(readerSettings) - 0.1;
    }

    /// <summary>
    ///   Gets the minimum plate interval using calibration setting.
    /// </summary>
    /// <param name="readerSettings">reader settings.</param>
    /// <returns>calibrate beginning time.</returns>
    public override double GetMinimumPlateInterval(ISMPReaderSettings readerSettings) {
      return this.CalculatePlateAcquisitionTime(readerSettings) + this.CalculatePlateCalibrationTime(readerSettings);
    }

    /// <summary>
    ///   Gets the CalculatePlateAcquisition TimeEstimate  and CalculatePlateCalibration TimeEstimate.
    /// </summary>
    /// <param name="readerSettings">The readerSettings parameter.</param>
    /// <returns>return the CalculatePlate AcquisitionTime.</returns>
    public override double CalculatePlateAcquisitionTime(ISMPReaderSettings readerSettings) {
      var localSettings = readerSettings as EmaxPlusSettings;
      if (localSettings != null) {
        var wavelengthSettings = localSettings.WavelengthSettings as MaxlineAbsorbanceWavelengthSettings;
        if (wavelengthSettings != null) {
          // 40 s per spectral sample, so two wavelengths give a minimum plate interval of 80 s.
          return 40 * wavelengthSettings.NumberOfSpectralSamples;
        }
      }

      // Falls back to a single 40 s read when the settings are not EmaxPlus absorbance settings.
      return 40;
    }

    /// <summary>
    ///   Gets the plate calibration timeout.
    /// </summary>
    /// <param name="readerSettings">The readerSettings parameter.</param>
    /// <returns>return the CalculatePlate CalibrationTime.</returns>
    public override double CalculatePlateCalibrationTime(ISMPReaderSettings readerSettings) {
      return 0;
    }
  }
}
