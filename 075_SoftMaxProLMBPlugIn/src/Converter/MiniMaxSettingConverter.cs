/*
 * Converts a reader's saved settings (an IMaxlineSettings source) into an ILMBSettings target in
 * place, and returns a list of messages about anything that failed or could not be carried over.
 * Convert runs a fixed sequence of extension steps, each wrapped in its own try/catch that appends
 * a formatted message, so one failing step does not stop the others. The steps share state through
 * the target object: SelectedCartridge, SelectedMethod, DetectMethod, TimeBasedSettings and
 * WavelengthSettings are written by early steps and read by later ones. That makes the call order
 * significant. Cartridge and read type come first, then method choice, then plate, then
 * wavelength. The method is rebuilt near the end, and time-based settings are applied again after
 * it.
 */
namespace SoftMaxPro.LMBPlugIn.Converter
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Globalization;
  using System.Linq;
  using Apex.Device;
  using Apex.Extensibility.Device;
  using Apex.Extensibility.Interfaces;
  using SoftMaxPro.LMBPlugIn.Properties;
  using SoftMaxPro.LMBPlugIn.Settings;
  using SoftMaxPro.ParadigmPlugIn;
  using SoftMaxPro.ParadigmPlugIn.Settings;
  using SoftMaxPro.ParadigmPlugIn.Utilities;
  using SoftMaxPro.PlateLibrary;
  using SoftMaxPro.Readers.SettingsModel;
  using SoftMaxPro.ReaderInterface;

  internal static class MiniMaxSettingConverter
  {
    /// <summary>
    /// Returns every message collected by the steps, in step order. An empty list means nothing was
    /// reported. The list holds both caught exception messages and plain notices such as
    /// unsupported options being dropped, so a non-empty result does not by itself mean the
    /// conversion stopped.
    /// </summary>
    public static IEnumerable<string> Convert(this ILMBSettings miniMaxSettings, IMaxlineSettings maxlineSettings)
    {
      List<string> errors = new List<string>();

      // Call SetupProtocol Later
      miniMaxSettings.IsLoadedFromDisk = true;

      // DetectMethod starts as null, so the steps that run before ExtractMaxlineMethod see no
      // method. For example, the first time-based pass skips the kinetic range checks and builds
      // the well-scan area from the plate alone.
      miniMaxSettings.DetectMethod = null;

      // Each step catches its own exceptions, so this outer catch is only a backstop for anything
      // thrown outside those handlers.
      try
      {
        // Must run first because it sets SelectedCartridge. The read-mode, method, sensitivity and
        // wavelength steps all branch on it.
        miniMaxSettings.ExtractMaxlineReadType(maxlineSettings, errors);

        // Chooses SelectedMethod. ExtractMaxlineMethod, the wavelength step and the sensitivity
        // step all read it.
        miniMaxSettings.ExtractMaxlineReadMode(maxlineSettings, errors);

        // The plate is resolved before auto-import and before the wavelength settings, which
        // depend on the plate.
        miniMaxSettings.ExtractMaxlinePlate(maxlineSettings, errors);

        miniMaxSettings.ExtractMaxlineAutoImportMicroplate(errors);

        miniMaxSettings.ExtractMaxlineReadAreaSettings(maxlineSettings, errors);

        // First time-based pass, run while DetectMethod is still null. It sets TimeBasedSettings,
        // which the automix and more-settings steps test by type.
        miniMaxSettings.ExtractMaxlineTimeBasedSettings(maxlineSettings, errors);

        // Creates the DetectMethod that the wavelength step writes excitation values into and that
        // the more-settings step copies.
        miniMaxSettings.ExtractMaxlineMethod(errors);

        miniMaxSettings.ExtractMaxlineWavelength(maxlineSettings, errors);

        // Derives bandwidth from the WavelengthSettings that the previous step has just set, so it
        // must stay after it.
        miniMaxSettings.ExtractMaxlineBandwidthSettings(errors);

        miniMaxSettings.ExtractMaxlineAutomixSettings(maxlineSettings, errors);

        miniMaxSettings.ExtractMaxlineSensitivitySettings(maxlineSettings, errors);

        miniMaxSettings.ExtractMaxlineMoreSettings(maxlineSettings, errors);

        miniMaxSettings.ExtractMaxlinePathCheckSettings(maxlineSettings, errors);

        miniMaxSettings.ExtractMaxlineOtherSettings(maxlineSettings, errors);

        // Rebuilds DetectMethod from the fully converted settings and runs protocol setup. This
        // replaces the method created by ExtractMaxlineMethod.
        miniMaxSettings.ExtractMaxlineSetMethod(errors);

        // Because setting the method, overwrites some timebased settings
        miniMaxSettings.ExtractMaxlineTimeBasedSettings(maxlineSettings, errors);
      }
      catch (Exception ex)
      {
        // Only the exception message is kept. The step that threw is not named here, unlike the
        // per-step handlers.
        Trace.WriteLine("Convert Error: " + ex.Message);
        errors.Add("- Error: " + ex.Message);
      }

      // Set again after all steps, so the flag reads true even if any step changed it.
      miniMaxSettings.IsLoadedFromDisk = true;

      return errors;
    }

    // FIRST Step Read Type
    private static void ExtractMaxlineReadType(this ILMBSettings miniMaxSettings,
      IMaxlineSettings maxlineSettings,
      IList<string> errors)
    {
      // Only a ParadigmSettings source carries a cartridge name. Its name is adopted only when it
      // equals, case-sensitively, one of the names the reader reports. With no match,
      // SelectedCartridge keeps whatever value it already held. Any other source type gets "MONO".
      try
      {
        // Assign Cartridge first in case if it is filter max 384
        if (maxlineSettings is ParadigmSettings)
        {
          var selectedCartridge = ((ParadigmSettings)maxlineSettings).SelectedCartridge;
          // The reader is cast to LmbReader. If the cast throws, the catch below records it and
          // ReadType is not assigned, because the assignment comes after this block.
          foreach (string cartridgeName in ((LmbReader)miniMaxSettings.ParadigmReader).GetCartridgeNames())
          {
            if (cartridgeName == selectedCartridge)
            {
              miniMaxSettings.SelectedCartridge = cartridgeName;
            }
          }

          // Only traces, it adds no message. The trace happens when the target ended up on "MONO"
          // while the source name starts with none of the listed prefixes. For example, a source
          // "ABS..." on a "MONO" target is silent. A null source name makes StartsWith throw,
          // which is caught below.
          if (miniMaxSettings.SelectedCartridge == "MONO" &&
              !selectedCartridge.StartsWith("ABS", StringComparison.OrdinalIgnoreCase) &&
              !selectedCartridge.StartsWith("TUNE", StringComparison.OrdinalIgnoreCase) &&
              !selectedCartridge.StartsWith("FI", StringComparison.OrdinalIgnoreCase) &&
              !selectedCartridge.StartsWith("MULTI", StringComparison.OrdinalIgnoreCase) &&
              !selectedCartridge.StartsWith("LUM", StringComparison.OrdinalIgnoreCase))
          {
            Trace.WriteLine("Convert Error selected cartridge not found. Running MONO instead");
          }
        }
        else
        {
          miniMaxSettings.SelectedCartridge = "MONO";
        }

        // Assign readtype
        miniMaxSettings.ReadType = maxlineSettings.ReadType;
      }
      catch (Exception ex)
      {
        // Same "{label}: {message}" format used by most steps, so callers get a uniform list.
        errors.Add(string.Format(CultureInfo.CurrentCulture, "{0}: {1}", Resources.ConvertErrorSettingReadType, ex.Message));
        Trace.WriteLine(Resources.ConvertErrorSettingReadType + ": " + ex.Message);
      }
    }

    private static void ExtractMaxlineBandwidthSettings(this ILMBSettings miniMaxSettings,
      IList<string> errors)
    {
      try
      {
        // Bandwidth is derived from the target's own wavelength settings, not from the source.
        miniMaxSettings.SetBandwidthSettings(miniMaxSettings.WavelengthSettings);
      }
      catch (Exception ex)
      {
        Trace.WriteLine("Convert Error setting Bandwidth: " + ex.Message);
        errors.Add("- Error setting Bandwidth: " + ex.Message);
      }
    }

    private static void ExtractMaxlineSetMethod(this ILMBSettings miniMaxSettings,
      IList<string> errors)
    {
      try
      {
        // Recreated here so that the method reflects the wavelength, sensitivity, read-order and
        // other values set since ExtractMaxlineMethod ran.
        miniMaxSettings.DetectMethod = miniMaxSettings.ParadigmReader.CreateDetectionMethod(miniMaxSettings.SelectedCartridge, miniMaxSettings);
        ILayout layout = LayoutUtil.CreateLayout(miniMaxSettings);
        // The plate must be a ParadigmPlateDescriptorSettings. If it is not, the cast throws into
        // the outer catch after DetectMethod has already been replaced, and shaking is not
        // applied.
        ILabware labware = LabwareUtil.CreateLabware((ParadigmPlateDescriptorSettings)miniMaxSettings.Plate, miniMaxSettings, null);

        // Inner try: a protocol setup failure records only the raw exception message and does not
        // abort. The automix shaking below is still applied.
        try
        {
          // The LMBRead instance is used only for SetupProtocol and is disposed straight after.
          using (var lmbRead = new LMBRead((ParadigmReader)miniMaxSettings.ParadigmReader, miniMaxSettings, null))
          {
            lmbRead.SetupProtocol(miniMaxSettings.DetectMethod, labware, layout);
          }
        }
        catch (Exception ex)
        {
          Trace.WriteLine("Convert Error setting Method: " + ex.Message);
          errors.Add(ex.Message);
        }

        // Only kinetic automix affects shaking. A selected between-reads mix copies its duration,
        // and an unselected one sets 0. For non-kinetic automix the shaking duration keeps
        // whatever the new method set.
        ParadigmKineticAutomixSettings automixSettings = miniMaxSettings.AutomixSettings as ParadigmKineticAutomixSettings;
        if (automixSettings != null)
        {
          if (automixSettings.BetweenReadsSelected)
          {
            miniMaxSettings.DetectMethod.Shaking.Duration.Value = automixSettings.BetweenReadsDuration;
          }
          else
          {
            miniMaxSettings.DetectMethod.Shaking.Duration.Value = 0;
          }
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(Resources.ConvertErrorSettingDetectionMethod + ": " + ex.Message);

        errors.Add(string.Format(CultureInfo.CurrentCulture, "{0}: {1}",
          Resources.ConvertErrorSettingDetectionMethod,
          ex.Message));
      }
    }

    private static void ExtractMaxlineOtherSettings(this ILMBSettings miniMaxSettings,
      IMaxlineSettings maxlineSettings,
      IList<string> errors)
    {
      try
      {
        // Copies the calibrate interval and forces the optimization dialog on, regardless of the
        // source.
        miniMaxSettings.SetCalibratedInterval(maxlineSettings.CalibrateInterval);
        ((IMultimodeSettings)miniMaxSettings).ShowOptimizationDialog = true;

        // Reading height exists only on ParadigmFilterMaxReaderSetting sources. Other sources
        // leave the target's height unchanged.
        ParadigmFilterMaxReaderSetting paradigmSetting = maxlineSettings as ParadigmFilterMaxReaderSetting;
        if (paradigmSetting != null)
        {
          miniMaxSettings.ReadingHeight = paradigmSetting.ReadingHeight;
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(Resources.ConvertErrorSettingOther + ": " + ex.Message);

        errors.Add(string.Format(CultureInfo.CurrentCulture, "{0}: {1}",
          Resources.ConvertErrorSettingOther,
          ex.Message));
      }
    }

    private static void ExtractMaxlinePathCheckSettings(this ILMBSettings miniMaxSettings,
      IMaxlineSettings maxlineSettings,
      IList<string> errors)
    {
      try
      {
        // A source without path-check settings leaves the target's path-check settings untouched
        // and adds no message.
        if (maxlineSettings.PathCheckSettings == null)
        {
          return;
        }

        // Any other reference type is reported as changed, because the target always ends up with
        // IsWaterConstOrCuvetteRef set to true (see below).
        if (!maxlineSettings.PathCheckSettings.IsWaterConstOrCuvetteRef)
        {
          errors.Add(string.Format(CultureInfo.CurrentCulture, "{0}", Resources.ConvertErrorReferenceChangedToWaterConstant));
        }

        miniMaxSettings.PathCheckSettings.IsPathCheckSelected = maxlineSettings.PathCheckSettings.IsPathCheckSelected;
        miniMaxSettings.PathCheckSettings.IsWaterConstOrCuvetteRef = true;
      }
      catch (Exception ex)
      {
        Trace.WriteLine(Resources.ConvertErrorSettingPathCheck + ": " + ex.Message);

        errors.Add(string.Format(CultureInfo.CurrentCulture, "{0}: {1}",
          Resources.ConvertErrorSettingPathCheck,
          ex.Message));
      }
    }

    private static void ExtractMaxlineMoreSettings(this ILMBSettings miniMaxSettings,
      IMaxlineSettings maxlineSettings,
      IList<string> errors)
    {
      try
      {
        // If MoreSettings is not a ParadigmMoreSettings, paraMoreSettings is null. The next line
        // then throws into the catch, and the whole read-order step is skipped.
        ParadigmMoreSettings paraMoreSettings = miniMaxSettings.MoreSettings as ParadigmMoreSettings;
        // Copies the DetectMethod created by ExtractMaxlineMethod. ExtractMaxlineSetMethod later
        // replaces the target's DetectMethod, and this reference is not updated.
        paraMoreSettings.DetectionMethod = miniMaxSettings.DetectMethod;

        // A chained assignment: both the more-settings flag and the target's multimode flag become
        // true.
        paraMoreSettings.ShowOptimizationDialog = ((IMultimodeSettings)miniMaxSettings).ShowOptimizationDialog = true;

        paraMoreSettings.IsSpeedReadEnabled = miniMaxSettings.MoreSettings.IsSpeedReadEnabled;

        paraMoreSettings.IsReadOrderDisplayed = true;

        // Px - normally well plate does not have more than 1 column so it should be Ordered by row
        paraMoreSettings.ReadOrder = ProcModes.Spectral;
        // A missing item list is replaced by a single Row entry mapped to Spectral. Spectral is
        // then the only order the ContainsValue checks below can accept.
        if (paraMoreSettings.ReadOrderItems == null)
        {
          paraMoreSettings.ReadOrderItems = new Dictionary<string, ProcModes>();
          paraMoreSettings.ReadOrderItems.Add(Resources.Row, ProcModes.Spectral);
        }

        // Settling time is not carried over, only reported.
        if (maxlineSettings.MoreSettings.IsSettlingTimeOn)
        {
          errors.Add(string.Format(CultureInfo.CurrentCulture, "{0}: {1}",
            Resources.ConverterrorSettingMoreSettings,
            Resources.SettlingTimeOnButNotSupported));
        }

        // only available for paradigm
        if (maxlineSettings.MoreSettings is ParadigmMoreSettings &&
          ((ParadigmMoreSettings)maxlineSettings.MoreSettings).Attenuation)
        {
          errors.Add(string.Format(CultureInfo.CurrentCulture, "{0}: {1}",
            Resources.ConverterrorSettingMoreSettings,
            Resources.AttenuationIsOnButNotSupported));
        }

        // Picks a default read order from the target's time-based type. A vertical-line well scan
        // gives Vertical, and any other well-scan pattern keeps the Spectral set above. A spectrum
        // gives Combo. Anything else is decided by the read area.
        if (miniMaxSettings.TimeBasedSettings is ParadigmWellScanSettings)
        {
          // Vertical single column wells
          if (((ParadigmWellScanSettings)miniMaxSettings.TimeBasedSettings).SelectedPattern == WellScanPattern.VerticalLine)
          {
            paraMoreSettings.ReadOrder = ProcModes.Vertical;
          }
        }
        else if (miniMaxSettings.TimeBasedSettings is MaxlineSpectrumSettings)
        {
          paraMoreSettings.ReadOrder = ProcModes.Combo;
        }
        else
        {
          // the reads are taken from rows by default, columnwise later.
          if (maxlineSettings.ReadAreaSettings.StartingWell == maxlineSettings.ReadAreaSettings.EndingWell && (!(miniMaxSettings.WavelengthSettings.NumberOfSpectralSamples > 1 && miniMaxSettings.TimeBasedSettings is ParadigmKineticSettings)))
          {
            paraMoreSettings.ReadOrder = ProcModes.Combo;
          }
          else if (maxlineSettings.ReadAreaSettings.EndingWell.ColumnIndex - maxlineSettings.ReadAreaSettings.StartingWell.ColumnIndex <
            maxlineSettings.ReadAreaSettings.EndingWell.RowIndex - maxlineSettings.ReadAreaSettings.StartingWell.RowIndex &&
            paraMoreSettings.ReadOrderItems.ContainsValue(ProcModes.Vertical))
          {
            paraMoreSettings.ReadOrder = ProcModes.Vertical;
          }
          else if (paraMoreSettings.ReadOrderItems.ContainsValue(ProcModes.Spectral))
          {
            paraMoreSettings.ReadOrder = ProcModes.Spectral;
          }
        }

        // The source's own read order overrides the default, but only when the target offers that
        // order.
        if (maxlineSettings.MoreSettings is ParadigmMoreSettings && paraMoreSettings.ReadOrderItems
          .ContainsValue(((ParadigmMoreSettings)maxlineSettings.MoreSettings).ReadOrder))
        {
          paraMoreSettings.ReadOrder = ((ParadigmMoreSettings)maxlineSettings.MoreSettings).ReadOrder;
        }

        // Final guard: if the chosen order is not offered, the first entry the dictionary
        // enumerates is taken. An empty dictionary leaves ReadOrder as it is.
        if (!paraMoreSettings.ReadOrderItems.ContainsValue(paraMoreSettings.ReadOrder))
        {
          foreach (KeyValuePair<string, ProcModes> item in paraMoreSettings.ReadOrderItems)
          {
            paraMoreSettings.ReadOrder = item.Value;
            break;
          }
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(Resources.ConverterrorSettingMoreSettings + ": " + ex.Message);

        errors.Add(string.Format(CultureInfo.CurrentCulture, "{0}: {1}",
          Resources.ConverterrorSettingMoreSettings,
          ex.Message));
      }
    }

    private static void ExtractMaxlineSensitivitySettings(this ILMBSettings miniMaxSettings,
       IMaxlineSettings maxlineSettings,
       IList<string> errors)
    {
      try
      {
        // Refreshes the target's sensitivity settings first. Null afterwards means the target has
        // none, and the step does nothing.
        miniMaxSettings.UpdateSensitivitySettings();

        if (miniMaxSettings.SensitivitySettings == null)
        {
          return;
        }

        // A PMT-type source on a cartridge other than "MONO" is taken over whole, as a clone, with
        // none of the mapping below.
        if (maxlineSettings.SensitivitySettings is ParadigmPMTSettings &&
          miniMaxSettings.SelectedCartridge != "MONO")
        {
          miniMaxSettings.AssignSensitivitySettings((ParadigmPMTSettings)((ParadigmPMTSettings)maxlineSettings.SensitivitySettings).Clone());
          return;
        }
        else
        {
          var readerSettings = maxlineSettings.SensitivitySettings;

          // Any other sensitivity type on the target is replaced by a fresh LmbSensitivitySettings
          // so that the mapping has a known type to write into.
          if (!(miniMaxSettings.SensitivitySettings is LmbSensitivitySettings))
          {
            miniMaxSettings.AssignSensitivitySettings(new LmbSensitivitySettings());
          }

          var currentSettings = miniMaxSettings.SensitivitySettings as LmbSensitivitySettings;

          // Order matters here. The auto-PMT mode is copied before ProcessPMTGain reads it.
          // Flashes are copied before ProcessSensitivity may override them. ProcessSelectedMethod
          // runs last and may disable flashes.
          ProcessReadFromBottom(currentSettings, readerSettings, errors);

          ProcessAutoPMT(currentSettings, readerSettings, errors);

          currentSettings.CheckPmtSettings();

          // Maps the source voltage range 200..800 linearly onto 500..1000. For example, 500 gives
          // (300/600)*500 + 500 = 750. Values outside the range extrapolate: 100 gives about
          // 416.7. The int cast truncates, so 201 gives 500.83, stored as 500.
          float fPmtV = ((float)(readerSettings.PmtVoltage - 200) / 600.0f);
          fPmtV = 500f + (fPmtV * 500f);
          currentSettings.PmtVoltage = (int)fPmtV;

          ProcessPMTGain(miniMaxSettings, currentSettings);

          ProcessFlasherPerRead(currentSettings, readerSettings, errors);

          ProcessSensitivity(maxlineSettings, currentSettings);

          currentSettings.IsClearBottomPlate = readerSettings.IsClearBottomPlate;

          // Integration time is copied only when the source enables it. Otherwise the target keeps
          // its current value.
          if (readerSettings.IsIntegrationTimeEnabled)
          {
            currentSettings.IntegrationTime = readerSettings.IntegrationTime;
          }

          ProcessSelectedMethod(miniMaxSettings, currentSettings);
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(Resources.ConvertErrorSettingSensitivity + ": " + ex.Message);

        errors.Add(string.Format(CultureInfo.CurrentCulture, "{0}: {1}",
          Resources.ConvertErrorSettingSensitivity,
          ex.Message));
      }
    }

    private static void ProcessReadFromBottom(
      LmbSensitivitySettings currentSettings,
      MaxlineSensitivitySettings settingsToExtract,
      IList<string> errors)
    {
      // Reports only when the target cannot read from the bottom but the source both can and does.
      // In that case the target value is left as it was. In every other case the source flag is
      // copied.
      if (!currentSettings.IsReadFromBottomSupported &&
          settingsToExtract.IsReadFromBottomSupported &&
          settingsToExtract.IsReadFromBottom)
      {
        errors.Add(string.Format(
          CultureInfo.CurrentCulture,
          "{0}: {1}",
          Resources.PMTAndOptics,
          Resources.ReadFromBottomNotSupported));

        return;
      }

      currentSettings.IsReadFromBottom = settingsToExtract.IsReadFromBottom;
    }

    private static void ProcessFlasherPerRead(
      LmbSensitivitySettings currentSettings,
      MaxlineSensitivitySettings settingsToExtract,
      IList<string> errors)
    {
      // Reports only when the target has flashes disabled while the source enables a positive
      // count, and the target count is then left as it was. Otherwise the source count is copied,
      // including zero.
      if (!currentSettings.IsFlashesPerReadEnable &&
          settingsToExtract.IsFlashesPerReadEnable &&
          settingsToExtract.FlashesPerRead > 0)
      {
        errors.Add(string.Format(
          CultureInfo.CurrentCulture,
          "{0}: {1}",
          Resources.PMTAndOptics,
          Resources.FlashesAreNotSupported));

        return;
      }

      currentSettings.FlashesPerRead = settingsToExtract.FlashesPerRead;
    }

    private static void ProcessAutoPMT(
      LmbSensitivitySettings currentSettings,
      MaxlineSensitivitySettings settingsToExtract,
      IList<string> errors)
    {
      // Reports only when the source uses Auto gain that the target cannot support, and the gain
      // mode is then left as it was. Otherwise the source mode is copied, including Dual, which
      // ProcessPMTGain may change afterwards.
      if (!currentSettings.IsAutoPMTSupported &&
          settingsToExtract.IsAutoPMTSupported &&
          settingsToExtract.PmtGainSetting == PmtSettingType.Auto)
      {
        errors.Add(string.Format(
          CultureInfo.CurrentCulture,
          "{0}: {1}",
          Resources.PMTAndOptics,
          Resources.AutoPMTIsNotSupported));

        return;
      }

      currentSettings.PmtGainSetting = settingsToExtract.PmtGainSetting;
    }

    private static void ProcessSelectedMethod(ILMBSettings miniMaxSettings, LmbSensitivitySettings currentSettings)
    {
      if (currentSettings != null)
      {
        // Luminescence-type methods read without flashes, so the flag is turned off. Any count
        // already set by ProcessSensitivity stays stored but is disabled.
        switch (miniMaxSettings.SelectedMethod)
        {
          case MeasureTech.Luminescence:
          case MeasureTech.LuminescenceInject:
          case MeasureTech.LuminescenceNoInject:
          case MeasureTech.BioLuminescenceRET:
            currentSettings.IsFlashesPerReadEnable = false;
            break;
        }

        switch (miniMaxSettings.SelectedMethod)
        {
          case MeasureTech.Luminescence:
          case MeasureTech.BioLuminescenceRET:
          case MeasureTech.FluorescencePolarization:
          case MeasureTech.FluorescenceIntensityTop:
          case MeasureTech.DynamicRangeFluorescence:
          case MeasureTech.HomogenousTimeResolvedFluorescence:
          case MeasureTech.TimeResolvedFluorescence:
          case MeasureTech.ColorimetricTemperature:
          case MeasureTech.AlphaScreen:
          case MeasureTech.Fret:
          case MeasureTech.FluorescenceLifetime:
            // Sets the integration window for the listed methods, with the start reset to 0 first.
            // PMT-type settings shift the window by the measurement delay: delay 100 and
            // integration 400 give start 100 and end 500. Other settings give start 0 and end =
            // IntegrationTime. Methods not listed, such as Absorbance, keep their window.
            miniMaxSettings.SetIntegrationStartTime(0);

            if (miniMaxSettings.SensitivitySettings is ParadigmPMTSettings)
            {
              var delay = (miniMaxSettings.SensitivitySettings as ParadigmPMTSettings).MeasurementDelay;
              miniMaxSettings.SetIntegrationStartTime(delay);
              miniMaxSettings.SetIntegrationEndTime(delay + (miniMaxSettings.SensitivitySettings as ParadigmPMTSettings).IntegrationTime);

              break;
            }
            miniMaxSettings.SetIntegrationEndTime(miniMaxSettings.SensitivitySettings.IntegrationTime);

            break;
        }
      }
    }

    private static void ProcessSensitivity(IMaxlineSettings maxlineSettings, LmbSensitivitySettings currentSettings)
    {
      if (maxlineSettings.SensitivitySettings is ParadigmPMTSettings &&
          currentSettings.IsFlashesPerReadEnable)
      {
        // The int cast applies to IntegrationTime before the division, so this is integer division
        // by 50. For example, 449.9 gives 449/50 = 8. Anything below 50 gives 0, which the next
        // line raises to 1.
        currentSettings.FlashesPerRead = (int)(maxlineSettings.SensitivitySettings as ParadigmPMTSettings).IntegrationTime / 50;
        currentSettings.FlashesPerRead = currentSettings.FlashesPerRead < 1 ? 1 : currentSettings.FlashesPerRead;
      }
    }

    private static void ProcessPMTGain(ILMBSettings miniMaxSettings, LmbSensitivitySettings currentSettings)
    {
      // Dual gain is not kept for spectrum reads. It becomes Auto when the target supports it, or
      // High otherwise. All other gain and read-type combinations are left unchanged.
      if (currentSettings.PmtGainSetting == PmtSettingType.Dual &&
        miniMaxSettings.ReadType == ReadType.Spectrum)
      {
        if (currentSettings.IsAutoPMTSupported)
        {
          currentSettings.PmtGainSetting = PmtSettingType.Auto;
          return;
        }
        currentSettings.PmtGainSetting = PmtSettingType.High;
      }
    }

    private static void ExtractMaxlineAutomixSettings(this ILMBSettings miniMaxSettings,
       IMaxlineSettings maxlineSettings,
       IList<string> errors)
    {
      try
      {
        // TimeBasedSettings here is the target's value from the first time-based pass. A kinetic
        // target gets kinetic automix including between-reads shaking, and any other target gets
        // only the before-first-read option.
        if (miniMaxSettings.TimeBasedSettings is ParadigmKineticSettings)
        {
          miniMaxSettings.ExtractMaxlineKineticAutomixSettings(maxlineSettings);
          return;
        }

        // The base paradigm automix settings show before read etc.
        ParadigmAutomixSettings automix = new ParadigmAutomixSettings();
        automix.BeforeFirstReadDuration = maxlineSettings.AutomixSettings.BeforeFirstReadDuration;
        automix.BeforeFirstReadSelected = maxlineSettings.AutomixSettings.BeforeFirstReadSelected;

        automix.AutomixAvailable = true;

        miniMaxSettings.SetAutomixSettings(automix);
      }
      catch (Exception ex)
      {
        Trace.WriteLine(Resources.ConvertErrorSettingAutomix + ": " + ex.Message);
        errors.Add(string.Format(
          CultureInfo.CurrentCulture,
          "{0}: {1}",
          Resources.ConvertErrorSettingAutomix,
          ex.Message));
      }
    }

    // 3rd kinetic step extract file > Automix
    private static void ExtractMaxlineKineticAutomixSettings(
      this ILMBSettings miniMaxSettings,
       IMaxlineSettings maxlineSettings)
    {
      // If the source automix is not a KineticAutomixSettings, this is null and the copy below
      // throws into the caller's catch.
      KineticAutomixSettings readerAutomix = maxlineSettings.AutomixSettings as KineticAutomixSettings;

      ParadigmKineticAutomixSettings miniMaxAutomix = new ParadigmKineticAutomixSettings();

      // Assigned before it is filled in, so a failure in the copies below leaves this
      // default-valued object on the target.
      miniMaxSettings.SetAutomixSettings(miniMaxAutomix);

      miniMaxAutomix.BeforeFirstReadDuration = readerAutomix.BeforeFirstReadDuration;
      miniMaxAutomix.BeforeFirstReadSelected = readerAutomix.BeforeFirstReadSelected;

      miniMaxAutomix.BetweenReadsDuration = readerAutomix.BetweenReadsDuration;
      miniMaxAutomix.BetweenReadsSelected = readerAutomix.BetweenReadsSelected;

      miniMaxAutomix.AutomixAvailable = true;
    }

    private static void ExtractMaxlineReadAreaSettings(
      this ILMBSettings miniMaxSettings,
       IMaxlineSettings maxlineSettings,
       IList<string> errors)
    {
      try
      {
        // The target receives a clone of the source read area, not the source instance. A Clone
        // result of another type fails the cast and is reported.
        miniMaxSettings.SetReadAreaSettings((ReadAreaSettings)maxlineSettings.ReadAreaSettings.Clone());
      }
      catch (Exception ex)
      {
        Trace.WriteLine(Resources.ConvertErrorSettingReadArea + ": " + ex.Message);

        errors.Add(
            string.Format(
            CultureInfo.CurrentCulture,
            "{0}: {1}",
            Resources.ConvertErrorSettingReadArea,
            ex.Message));
      }
    }

    // Plate must go before the wavelength settings to avoid wavelength for single channel filtermax
    private static void ExtractMaxlineAutoImportMicroplate(this ILMBSettings miniMaxSettings, IList<string> errors)
    {
      try
      {
        miniMaxSettings.AutoImportMicroplate();
      }
      catch (Exception ex)
      {
        Trace.WriteLine(Resources.ConvertErrorSettingAutoImportPlate + ": " + ex.Message);
        errors.Add(string.Format(CultureInfo.CurrentCulture, "{0}: {1}",
          Resources.ConvertErrorSettingAutoImportPlate,
          ex.Message));
      }
    }

    private static void ExtractMaxlinePlate(this ILMBSettings miniMaxSettings,
       IMaxlineSettings maxlineSettings,
       IList<string> errors)
    {
      try
      {
        // Looks up the source plate by name within the target's microplate group. Null means the
        // library has no such plate for that group.
        miniMaxSettings.Plate.Microplate = ParadigmFilterMaxReaderSetting.PlateLibrary.GetFirstPlateInfo(
          maxlineSettings.Plate.Microplate.MicroplateName,
          miniMaxSettings.MicroplateGroup);

        if (miniMaxSettings.Plate.Microplate == null)
        {
          miniMaxSettings.Plate.Microplate = new Microplate();
          // The unknown plate is rebuilt from the source plate's data.
          miniMaxSettings.Plate.Microplate.CopyFrom(maxlineSettings.Plate.Microplate);

          // Imported plate from a different plate group
          if (miniMaxSettings.Plate.Microplate.MicroplateGroup != miniMaxSettings.MicroplateGroup &&
            !miniMaxSettings.Plate.Microplate.OtherSupportedMicroplateGroups
            .Contains(miniMaxSettings.MicroplateGroup))
          {
            miniMaxSettings.Plate.Microplate.MicroplateGroup = miniMaxSettings.MicroplateGroup;
            miniMaxSettings.Plate.Microplate.OtherSupportedMicroplateGroups.Add(miniMaxSettings.MicroplateGroup);
            LabwareUtil.SaveMicroplate(miniMaxSettings.Plate.Microplate, miniMaxSettings.GetPlateLibrary());
          }
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(Resources.ConvertErrorSettingPlate + ": " + ex.Message);

        errors.Add(
            string.Format(
            CultureInfo.CurrentCulture,
            "{0}: {1}",
            Resources.ConvertErrorSettingPlate,
            ex.Message));
      }
    }

    private static SoftMaxPro.ParadigmPlugIn.Settings.ParadigmAbsorbanceWavelengthSettings ExtractSeries1WavelengthSettings(
      this ILMBSettings miniMaxSettings,
      IMaxlineSettings maxlineSettings)
    {
      // The result always has an empty wavelength list and fresh ranges. It is returned empty when
      // there is no DetectMethod or the source is not a Series1WavelengthSettings.
      Series1WavelengthSettings wavSettings = maxlineSettings.WavelengthSettings as Series1WavelengthSettings;

      var paraAbsorbanceSettings = new ParadigmAbsorbanceWavelengthSettings();
      paraAbsorbanceSettings.SupportedWavelengthRanges = new WavelengthRanges();
      paraAbsorbanceSettings.WavelengthList.Clear();

      if (miniMaxSettings.DetectMethod == null || wavSettings == null)
      {
        return paraAbsorbanceSettings;
      }

      // More than one wavelength switches the method to multichromatic. OR-ing with 0 gives the
      // flag alone, so any previous MeasType flags are replaced.
      if (wavSettings.GetWavelengthValuesList().Count > 1)
      {
        miniMaxSettings.DetectMethod.MeasType = 0 | MeasureTypes.Multichromatic;
      }

      foreach (var item in wavSettings.GetWavelengthValuesList())
      {
        paraAbsorbanceSettings.WavelengthList.Add(
          new WavelengthObject() { Wavelength = item, IsFilter = false });

        foreach (MethodParameter param in miniMaxSettings.DetectMethod.Parameters)
        {
          // The n-th wavelength targets parameters whose name contains "MethodExcitationWL"
          // followed by n, with nothing added for the first. Because the match uses Contains, the
          // first wavelength is also written into "...WL2" parameters. For example, wavelengths
          // 450 and 620 first set WL and WL2 to 450, then WL2 to 620.
          if (param.Name.Contains("MethodExcitationWL"
            + (paraAbsorbanceSettings.WavelengthList.Count == 1
            ? string.Empty
            : paraAbsorbanceSettings.WavelengthList.Count.ToString(CultureInfo.InvariantCulture))))
          {
            // An out-of-range wavelength leaves that parameter at its previous value, but the
            // wavelength stays in the returned list.
            if (param.Min > item || param.Max < item)
            {
              continue;
            }

            param.Value = item;
          }
        }
      }

      return paraAbsorbanceSettings;
    }

    private static SoftMaxPro.ParadigmPlugIn.Settings.ParadigmAbsorbanceWavelengthSettings ExtractMaxlineAbsorbanceWavelengthSettings(
      this ILMBSettings miniMaxSettings,
      IMaxlineSettings maxlineSettings)
    {
      if (maxlineSettings.WavelengthSettings is Series1WavelengthSettings)
      {
        return miniMaxSettings.ExtractSeries1WavelengthSettings(maxlineSettings);
      }

      // List
      MaxlineAbsorbanceWavelengthSettings wavSettings = maxlineSettings.WavelengthSettings as MaxlineAbsorbanceWavelengthSettings;

      var paraAbsorbanceSettings = new ParadigmAbsorbanceWavelengthSettings();
      paraAbsorbanceSettings.SupportedWavelengthRanges = new WavelengthRanges();
      paraAbsorbanceSettings.WavelengthList.Clear();

      if (miniMaxSettings.DetectMethod == null)
      {
        return paraAbsorbanceSettings;
      }

      if (wavSettings.WavelengthList.Count > 1)
      {
        miniMaxSettings.DetectMethod.MeasType = 0 | MeasureTypes.Multichromatic;
      }

      // Same parameter matching as the Series1 variant, but each entry keeps its IsFilter flag.
      foreach (WavelengthObject item in wavSettings.WavelengthList)
      {
        paraAbsorbanceSettings.WavelengthList.Add(
          new WavelengthObject() { Wavelength = item.Wavelength, IsFilter = item.IsFilter });

        foreach (MethodParameter param in miniMaxSettings.DetectMethod.Parameters)
        {
          if (param.Name.Contains("MethodExcitationWL"
            + (paraAbsorbanceSettings.WavelengthList.Count == 1
            ? string.Empty
            : paraAbsorbanceSettings.WavelengthList.Count.ToString(CultureInfo.InvariantCulture))))
          {
            if (param.Min > item.Wavelength || param.Max < item.Wavelength)
            {
              continue;
            }

            param.Value = item.Wavelength;
          }
        }
      }

      return paraAbsorbanceSettings;
    }

    private static WavelengthSettings ExtractMaxlineTuneLumiSpectrumWavelenghtValues(
      MaxlineLuminescenceSpectrumWavelengthSettings wavelengthSettings)
    {
      // Copies the range limits and the scan start, stop and step. A null source throws, and
      // ExtractMaxlineWavelength's catch reports it.
      var tuneLumiSpectrumSettings = new ParadigmTuneLumiSpectrumWavelengthSettings();

      tuneLumiSpectrumSettings.SupportedWavelengthRanges = new WavelengthRanges();

      tuneLumiSpectrumSettings.MinimumWavelength =
        wavelengthSettings.MinimumWavelength;
      tuneLumiSpectrumSettings.MaximumWavelength =
        wavelengthSettings.MaximumWavelength;

      tuneLumiSpectrumSettings.StartWavelength =
        wavelengthSettings.StartWavelength;

      tuneLumiSpectrumSettings.StopWavelength =
        wavelengthSettings.StopWavelength;

      tuneLumiSpectrumSettings.Step =
        wavelengthSettings.Step;

      return tuneLumiSpectrumSettings;
    }

    private static WavelengthSettings ExtractMaxlineTuneLumiWavelenghtValues(
      MaxlineLuminescenceWavelengthSettings wavelengthSettings,
      IList<string> errors)
    {
      var tuneLumiSettings = new ParadigmTuneLumiWavelengthSettings();

      tuneLumiSettings.SupportedWavelengthRanges = new WavelengthRanges();

      bool isAllEmSet = false;

      tuneLumiSettings.LuminescenceWavelengths.Clear();
      // Copies each wavelength and notes whether any entry means all wavelengths.
      foreach (var wl in wavelengthSettings.LuminescenceWavelengths)
      {
        tuneLumiSettings.LuminescenceWavelengths.Add(
          new LuminescenceWavelength() { Wavelength = wl.Wavelength, IsAll = wl.IsAll });

        if (wl.IsAll)
        {
          isAllEmSet = true;
        }
      }

      // all-Em in Spectrum only the second wavelength is All! remove the "All" then
      if (isAllEmSet && tuneLumiSettings.NumberOfSpectralSamples > 1)
      {
        tuneLumiSettings.LuminescenceWavelengths.Clear();
        tuneLumiSettings.LuminescenceWavelengths.Add(new LuminescenceWavelength() { IsAll = true });

        errors.Add(string.Format(
          CultureInfo.CurrentCulture,
          "{0}",
          Resources.ConvertErrorLumWavelengthSetToAllSelectedWavelengthRemoved));
      }

      // True when any source entry had IsAll set, even if the list was not collapsed.
      tuneLumiSettings.IsAllWavelengths = isAllEmSet;

      return tuneLumiSettings;
    }

    private static void ExtractMaxlineWavelength(this ILMBSettings miniMaxSettings,
      IMaxlineSettings maxlineSettings,
      IList<string> errors)
    {
      try
      {
        // Dispatch is by the text ToString returns. Any source whose text contains "FilterMax" or
        // "Paradigm" goes down the FilterMax path whatever the method.
        if (maxlineSettings.WavelengthSettings.ToString().Contains("FilterMax") ||
          maxlineSettings.WavelengthSettings.ToString().Contains("Paradigm"))
        {
          miniMaxSettings.ExtractMaxlineFilterMaxParadigm(maxlineSettings);

          return;
        }

        // Otherwise the target's SelectedMethod decides. Methods other than the four handled here
        // leave the wavelength settings unchanged.
        if (miniMaxSettings.SelectedMethod == MeasureTech.Luminescence)
        {
          miniMaxSettings.ExtractMaxlineLuminescence(maxlineSettings, errors);
        }
        else if (miniMaxSettings.SelectedMethod == MeasureTech.Absorbance)
        {
          miniMaxSettings.ExtractMaxlineAbsorbanceReading(maxlineSettings);
        }
        else if (miniMaxSettings.SelectedMethod == MeasureTech.FluorescenceIntensityTop ||
          miniMaxSettings.SelectedMethod == MeasureTech.DynamicRangeFluorescence)
        {
          miniMaxSettings.ExtractMaxlineFluorescenceReading(maxlineSettings);
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine("Convert Error setting Wavelength: " + ex.Message);
        errors.Add("- Error setting Wavelength: " + ex.Message);
      }
    }

    /// <summary>
    /// Returns true when the source is not the expected fluorescence type and empty target defaults
    /// were applied, and false after a real copy. The caller ignores the result.
    /// </summary>
    private static bool ExtractMaxlineFluorescenceReading(this ILMBSettings miniMaxSettings,
      IMaxlineSettings maxlineSettings)
    {
      if (miniMaxSettings.ReadType == ReadType.Spectrum)
      {
        MaxlineFluorescenceSpectrumWavelengthSettings fluoExSettings
          = maxlineSettings.WavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings;

        var lmbExSettings = new ParadigmTuneSpectrumWavelengthSettings();

        if (fluoExSettings == null)
        {
          miniMaxSettings.SetWavelengthSettings(lmbExSettings);
          return true;
        }

        lmbExSettings.mExcitationEmissionType = fluoExSettings.mExcitationEmissionType;
        lmbExSettings.StartWavelength = fluoExSettings.StartWavelength;
        lmbExSettings.StopWavelength = fluoExSettings.StopWavelength;
        lmbExSettings.Step = fluoExSettings.Step;
        lmbExSettings.EmissionFilter = fluoExSettings.EmissionFilter;
        lmbExSettings.EmissionValue = fluoExSettings.EmissionValue;
        lmbExSettings.ExcitationStart = fluoExSettings.ExcitationStart;
        lmbExSettings.ExcitationStop = fluoExSettings.ExcitationStop;
        lmbExSettings.ExcitationStep = fluoExSettings.ExcitationStep;
        lmbExSettings.ExcitationValue = fluoExSettings.ExcitationValue;
        miniMaxSettings.SetWavelengthSettings(lmbExSettings);
      }
      else
      {
        MaxlineFluorescenceWavelengthSettings fluoSettings
          = maxlineSettings.WavelengthSettings as MaxlineFluorescenceWavelengthSettings;

        var lmbSettings = new ParadigmTuneWavelengthSettings();

        if (fluoSettings == null)
        {
          miniMaxSettings.SetWavelengthSettings(lmbSettings);
          return true;
        }

        // The pair count is the full source count, but only the first four pairs are mapped. For
        // example, five source pairs give NrOfWavelengthPairs 5 with pairs 1 to 4 set.
        lmbSettings.NrOfWavelengthPairs = fluoSettings.WavelengthList.Count;

        var i = 0;
        foreach (FluorescenceWavelength wav in fluoSettings.WavelengthList)
        {
          i++;

          if (i == 1)
          {
            lmbSettings.Emission = wav.EmissionWavelength;
            lmbSettings.Excitation = wav.ExcitationWavelength;
          }

          if (i == 2)
          {
            lmbSettings.Emission2 = wav.EmissionWavelength;
            lmbSettings.Excitation2 = wav.ExcitationWavelength;
          }

          if (i == 3)
          {
            lmbSettings.Emission3 = wav.EmissionWavelength;
            lmbSettings.Excitation3 = wav.ExcitationWavelength;
          }

          if (i == 4)
          {
            lmbSettings.Emission4 = wav.EmissionWavelength;
            lmbSettings.Excitation4 = wav.ExcitationWavelength;
          }
        }

        // Paradigm does not have dual wavelength setting
        // Need to set paradigm Wavelength setting
        miniMaxSettings.SetWavelengthSettings(lmbSettings);
      }

      return false;
    }

    private static void ExtractMaxlineAbsorbanceReading(this ILMBSettings miniMaxSettings,
      IMaxlineSettings maxlineSettings)
    {
      if (miniMaxSettings.ReadType == ReadType.Spectrum)
      {
        // Spectrum
        miniMaxSettings.SetTuneSpectrumAbsorbanceWavelenghtValues(maxlineSettings);
      }
      else
      {
        miniMaxSettings.SetWavelengthSettings(
          miniMaxSettings.ExtractMaxlineAbsorbanceWavelengthSettings(maxlineSettings));
      }
    }

    private static void ExtractMaxlineLuminescence(this ILMBSettings miniMaxSettings,
      IMaxlineSettings maxlineSettings,
      IList<string> error)
    {
      // A source of the wrong type reaches these helpers as null. They throw, and the caller's
      // catch reports it.
      if (miniMaxSettings.ReadType == ReadType.Spectrum)
      {
        // Spectrum
        miniMaxSettings.SetWavelengthSettings(
          ExtractMaxlineTuneLumiSpectrumWavelenghtValues(
          maxlineSettings.WavelengthSettings as MaxlineLuminescenceSpectrumWavelengthSettings));
      }
      else
      {
        miniMaxSettings.SetWavelengthSettings(
          ExtractMaxlineTuneLumiWavelenghtValues(
          maxlineSettings.WavelengthSettings as MaxlineLuminescenceWavelengthSettings, error));
      }
    }

    private static void ExtractMaxlineFilterMaxParadigm(this ILMBSettings miniMaxSettings,
      IMaxlineSettings maxlineSettings)
    {
      // Series1 sources are handled the same way as on the absorbance path, whatever the method.
      if (maxlineSettings.WavelengthSettings is Series1WavelengthSettings)
      {
        miniMaxSettings.SetWavelengthSettings(
          miniMaxSettings.ExtractSeries1WavelengthSettings(maxlineSettings));

        return;
      }

      ExtractParadigmFilterMaxWavelengthSettings(miniMaxSettings, maxlineSettings);
    }

    private static void ExtractParadigmFilterMaxWavelengthSettings(this ILMBSettings miniMaxSettings,
     IMaxlineSettings maxlineSettings)
    {
      // wavSettings is null for sources that are not ParadigmWavelengthSettings. The luminescence
      // and fluorescence branches below then apply empty defaults.
      var wavSettings = maxlineSettings.WavelengthSettings as
       ParadigmWavelengthSettings;

      if (maxlineSettings.WavelengthSettings.ToString().Contains("FilterMaxWavelengthSettings") ||
        maxlineSettings.WavelengthSettings.ToString().Contains("ParadigmWavelengthSettings"))
      {
        // Any cartridge other than "MONO" takes the source wavelength settings over unchanged, as
        // a clone.
        if (miniMaxSettings.SelectedCartridge != "MONO")
        {
          miniMaxSettings.SetWavelengthSettings(
            (WavelengthSettings)maxlineSettings.WavelengthSettings.Clone());
        }
        else
        {
          // On "MONO" only luminescence and the two fluorescence methods are converted. Any other
          // method leaves the target's wavelength settings unchanged.
          switch (miniMaxSettings.SelectedMethod)
          {
            case MeasureTech.Luminescence:
              var lumiSettings = new ParadigmTuneLumiWavelengthSettings();
              if (wavSettings == null)
              {
                miniMaxSettings.SetWavelengthSettings(lumiSettings);
                break;
              }

              // Emission 0 stands for all wavelengths. For example, Emission 0 gives one All entry
              // and IsAllWavelengths true. Emission 560 with Emission2 0 and two spectral samples
              // gives [560, All].
              lumiSettings.IsAllWavelengths = wavSettings.Emission == 0;
              lumiSettings.LuminescenceWavelengths.Add(
                new LuminescenceWavelength()
                {
                  IsAll = wavSettings.Emission == 0,
                  Wavelength = wavSettings.Emission
                });

              if (wavSettings.NumberOfSpectralSamples > 1 && !lumiSettings.LuminescenceWavelengths[0].IsAll)
              {
                lumiSettings.LuminescenceWavelengths.Add(
                new LuminescenceWavelength()
                {
                  IsAll = wavSettings.Emission2 == 0,
                  Wavelength = wavSettings.Emission2
                });
              }

              miniMaxSettings.SetWavelengthSettings(lumiSettings);

              break;
            case MeasureTech.FluorescenceIntensityTop:
            case MeasureTech.DynamicRangeFluorescence:
              var fluoSettings = new ParadigmTuneWavelengthSettings();
              if (wavSettings == null)
              {
                miniMaxSettings.SetWavelengthSettings(fluoSettings);
                break;
              }

              // The second pair falls back to the first when its values are not positive. For
              // example, Ex 485/Em 520 with an Emission2 of 0 gives a second pair of 485/520.
              fluoSettings.NrOfWavelengthPairs = wavSettings.NumberOfSpectralSamples;
              fluoSettings.Emission = wavSettings.Emission;
              fluoSettings.Excitation = wavSettings.Excitation;

              if (wavSettings.NumberOfSpectralSamples > 1)
              {
                fluoSettings.Emission2 = wavSettings.Emission2 > 0 ? wavSettings.Emission2 : wavSettings.Emission;
                fluoSettings.Excitation2 = wavSettings.Excitation2 > 0 ? wavSettings.Excitation2 : wavSettings.Excitation;
              }

              miniMaxSettings.SetWavelengthSettings(fluoSettings);
              break;
          }
        }
      }
      else if (maxlineSettings.WavelengthSettings.ToString().Contains("Paradigm") ||
         maxlineSettings.WavelengthSettings.ToString().Contains("FilterMax"))
      {
        // Reached when the text contains "Paradigm" or "FilterMax" but neither full settings name.
        // The source is again taken over as a clone.
        miniMaxSettings.SetWavelengthSettings((WavelengthSettings)maxlineSettings.WavelengthSettings.Clone());
      }
    }

    private static bool CheckMinMax(double newValue, MethodParameter para, IList<string> errors)
    {
      // Returns false only when the value lies below Min or above Max, after adding one message. A
      // value that IsValueLegal rejects but that lies within Min..Max returns true with no
      // message.
      if (para.IsValueLegal(newValue))
      {
        return true;
      }

      if (para.Min > newValue)
      {
        // Resource arguments are the value, the violated limit and the parameter description, in
        // that order.
        errors.Add(string.Format(CultureInfo.CurrentCulture, Resources.LowerThanMinimum, newValue, para.Min, para.Description));
        return false;
      }

      if (para.Max < newValue)
      {
        errors.Add(string.Format(CultureInfo.CurrentCulture, Resources.HigherThanMaximum, newValue, para.Max, para.Description));
        return false;
      }

      return true;
    }

    private static void ExtractMaxlineTimeBasedSettings(
      this ILMBSettings miniMaxSettings,
      IMaxlineSettings maxlineSettings,
      List<string> errors)
    {
      // Label used in the error message. It switches to the well-scan label only after
      // ExtractMaxlineWellScanSettings returns a non-empty name.
      string settingExtracted = Resources.Kinetic;
      try
      {
        // Three independent type tests. A source with no matching time-based type leaves the
        // target's TimeBasedSettings unchanged.
        if (maxlineSettings.TimeBasedSettings is MaxlineKineticSettings)
        {
          miniMaxSettings.ExtractMaxlineKineticSettings(maxlineSettings, errors);
        }

        // Kinetic settings already in the target's own type are taken over as a clone without
        // range checks.
        if (maxlineSettings.TimeBasedSettings is ParadigmKineticSettings)
        {
          // For 5th and higher version of paradigm AnalystGTPlus
          miniMaxSettings.TimeBasedSettings = (ParadigmKineticSettings)
            maxlineSettings.TimeBasedSettings.Clone();
        }

        if (maxlineSettings.TimeBasedSettings is MaxlineWellScanSettings)
        {
          string extracted = miniMaxSettings.ExtractMaxlineWellScanSettings(maxlineSettings, errors);
          if (!string.IsNullOrEmpty(extracted))
          {
            settingExtracted = extracted;
          }
        }
      }
      catch (Exception ex)
      {
        errors.Add(string.Format(CultureInfo.CurrentCulture, "{0} {1}: {2}",
          Resources.ConvertErrorSetting,
          settingExtracted,
          ex.Message));
      }
    }

    private static string ExtractMaxlineWellScanSettings(
      this ILMBSettings miniMaxSettings,
      IMaxlineSettings maxlineSettings,
      IList<string> errors)
    {
      string settingExtracted = Resources.WellScan;
      // Without a DetectMethod, as on Convert's first pass, the scan area comes from the plate's
      // labware alone. Otherwise the method's own detection area and limits are used.
      DetectionAreaV2 scanArea = new DetectionAreaV2();

      scanArea.OnLabwareChanged(LabwareUtil.CreateLabware(
        (ParadigmPlateDescriptorSettings)miniMaxSettings.Plate, miniMaxSettings, null));

      if (miniMaxSettings.DetectMethod != null)
      {
        scanArea = (DetectionAreaV2)(miniMaxSettings.DetectMethod.DetectionArea);
      }

      // Set default values
      miniMaxSettings.TimeBasedSettings = new ParadigmWellScanSettings((ParadigmPlateDescriptorSettings)miniMaxSettings.Plate);

      ParadigmWellScanSettings wellScanSettings =
        miniMaxSettings.TimeBasedSettings as ParadigmWellScanSettings;
      MaxlineWellScanSettings maxlineWellScanSettings =
        maxlineSettings.TimeBasedSettings as MaxlineWellScanSettings;

      // Required point count: a full grid needs density squared, and a line needs density. For
      // example, density 3 gives 9 points for a grid and 3 for a horizontal line.
      var count = maxlineWellScanSettings.SelectedDensity * maxlineWellScanSettings.SelectedDensity;

      var checkDensityX = CheckMinMax(maxlineWellScanSettings.SelectedDensity, scanArea.X, errors);
      var checkDensityY = CheckMinMax(maxlineWellScanSettings.SelectedDensity, scanArea.Y, errors);
      // A density outside either axis limit stops the step with a null label after the range
      // messages are added.
      if (!(checkDensityX && checkDensityY))
      {
        return null;
      }

      // Both checks already passed above, so this sets X and Y to the density.
      if (CheckMinMax(maxlineWellScanSettings.SelectedDensity, scanArea.X, errors) &&
        CheckMinMax(maxlineWellScanSettings.SelectedDensity, scanArea.Y, errors))
      {
        scanArea.X.Value = scanArea.Y.Value = maxlineWellScanSettings.SelectedDensity;
      }

      wellScanSettings.SelectedPattern = maxlineWellScanSettings.SelectedPattern;
      // A line pattern collapses one axis to 1 and needs only density points.
      if (maxlineWellScanSettings.SelectedPattern == WellScanPattern.HorizontalLine)
      {
        scanArea.Y.Value = 1;
        count = maxlineWellScanSettings.SelectedDensity;
      }

      if (maxlineWellScanSettings.SelectedPattern == WellScanPattern.VerticalLine)
      {
        scanArea.X.Value = 1;
        count = maxlineWellScanSettings.SelectedDensity;
      }

      if (maxlineWellScanSettings.SelectedPattern == WellScanPattern.Orbital)
      {
        wellScanSettings.SelectedPattern = WellScanPattern.Orbital;
      }

      // Find the spacing that matches to the maxlineSettings.
      scanArea.XRes.Value = scanArea.YRes.Value = scanArea.XRes.Min;

      for (int i = 1; i < 100; i++)
      {
        var ratio = scanArea.XRes.Step * i;
        // Only candidates above both resolution minima are tried. For example, with step 0.1 and
        // minimum 0.2, the values tried are 0.3, 0.4 and so on. A source spacing of 0.45 stops at
        // 0.5 and settles on 0.4.
        if (ratio > scanArea.XRes.Min && ratio > scanArea.YRes.Min)
        {
          scanArea.XRes.Value = scanArea.YRes.Value = ratio;

          // Capacity is read from the axis maxima after the spacing is set. A line pattern counts
          // only its single axis.
          var resultCount = scanArea.X.Max * scanArea.Y.Max;
          if (maxlineWellScanSettings.SelectedPattern == WellScanPattern.HorizontalLine)
          {
            resultCount = scanArea.X.Max;
          }
          if (maxlineWellScanSettings.SelectedPattern == WellScanPattern.VerticalLine)
          {
            resultCount = scanArea.Y.Max;
          }

          if (resultCount < count ||
            maxlineWellScanSettings.PointSpacing < (double)scanArea.XRes)
          {
            scanArea.XRes.Value = scanArea.YRes.Value = scanArea.XRes.Step * (i - 1);
            break;
          }
        }
      }

      // Density is the larger axis count, so a line pattern with one axis at 1 still reports its
      // density.
      wellScanSettings.SelectedDensity = (int)scanArea.X > (int)scanArea.Y ?
        (int)scanArea.X : (int)scanArea.Y;

      wellScanSettings.PointSpacing = (double)scanArea.XRes;

      // The point list is rebuilt from the final pattern, density and spacing.
      wellScanSettings.UpdateScanPointsList();

      return settingExtracted;
    }

    private static void ExtractMaxlineKineticSettings(
      this ILMBSettings miniMaxSettings,
      IMaxlineSettings maxlineSettings,
      IList<string> errors)
    {
      // Kinetic steptypeisreadingsettings is true even if its endpoint
      miniMaxSettings.TimeBasedSettings = new ParadigmKineticSettings();

      ParadigmKineticSettings miniMaxKinetic = miniMaxSettings.TimeBasedSettings as ParadigmKineticSettings;

      MaxlineKineticSettings readerKinetic = maxlineSettings.TimeBasedSettings as MaxlineKineticSettings;

      if (readerKinetic != null)
      {
        // Need before for AllowMilliSeconds to work
        miniMaxKinetic.SetAllowMilliSecondsOptionFlag(readerKinetic.AllowMilliSecondsInterval);

        miniMaxKinetic.TimeIntervalInSeconds = readerKinetic.TimeIntervalInSeconds;
        miniMaxKinetic.RunTimeInSeconds = readerKinetic.RunTimeInSeconds;
      }

      // These range checks only add messages and do not clamp. On Convert's first pass
      // DetectMethod is null and they are skipped, and the second pass checks against the rebuilt
      // method.
      if (miniMaxSettings.DetectMethod != null)
      {
        CheckMinMax(miniMaxKinetic.TimeIntervalInSeconds, miniMaxSettings.DetectMethod.Kinetic.Interval, errors);
        CheckMinMax(miniMaxKinetic.NumberOfTimeSamples, miniMaxSettings.DetectMethod.Kinetic.NrCycles, errors);
      }
    }

    private static void ExtractMaxlineMethod(this ILMBSettings miniMaxSettings,
      IList<string> errors)
    {
      try
      {
        // Builds the method for the current cartridge, then applies the chosen measurement
        // technique to it.
        miniMaxSettings.DetectMethod = miniMaxSettings.ParadigmReader.CreateDetectionMethod(miniMaxSettings.SelectedCartridge, miniMaxSettings);
        miniMaxSettings.SetMethod(miniMaxSettings.SelectedMethod);
      }
      catch (Exception ex)
      {
        Trace.WriteLine("Convert Error creating Method: " + ex.Message);
        errors.Add("- Error setting Method: " + ex.Message);
      }
    }

    private static void ExtractMaxlineReadMode(this ILMBSettings miniMaxSettings,
      IMaxlineSettings maxlineSettings,
      IList<string> errors)
    {
      try
      {
        miniMaxSettings.ReadMode = maxlineSettings.ReadMode;

        // Maxline reader does not have readtype
        // Max and Paradigm does not have Technology (dual monochromator, BRET, etc.)
        if (maxlineSettings is ParadigmFilterMaxReaderSetting)
        {
          // The source method is adopted when the target lists it as supported. On any cartridge
          // other than "MONO" that ends the step.
          if (miniMaxSettings.SupportedMethods.Contains(
            ((ParadigmFilterMaxReaderSetting)maxlineSettings).SelectedMethod))
          {
            miniMaxSettings.SetSelectedMethod(((ParadigmFilterMaxReaderSetting)maxlineSettings).SelectedMethod);

            if (miniMaxSettings.SelectedCartridge != "MONO")
            {
              return;
            }
          }

          // On "MONO" only absorbance, the two fluorescence methods and luminescence are kept. For
          // example, a supported source method outside these four is set first and then replaced
          // by fluorescence intensity top with a notice.
          if (miniMaxSettings.SelectedCartridge == "MONO")
          {
            if (miniMaxSettings.SelectedMethod == MeasureTech.Absorbance ||
              miniMaxSettings.SelectedMethod == MeasureTech.FluorescenceIntensityTop ||
              miniMaxSettings.SelectedMethod == MeasureTech.DynamicRangeFluorescence ||
              miniMaxSettings.SelectedMethod == MeasureTech.Luminescence)
            {
              return;
            }
          }

          // Fallback for unsupported methods. The notice names the source method by the short text
          // looked up for its name plus "Short".
          miniMaxSettings.SetSelectedMethod(MeasureTech.FluorescenceIntensityTop);
          errors.Add(string.Format(CultureInfo.CurrentCulture,
            Resources.ConvertErrorReadModeNotSupportedChangedToFluorescence,
            Nordanix.ResourceReader.Resources.Text.GetText(
            ((ParadigmFilterMaxReaderSetting)maxlineSettings).SelectedMethod + "Short")));
        }
        else
        {
          // Sources without a method are mapped from their read mode. Time-resolved modes fall
          // back to fluorescence intensity top with a notice when the cartridge lacks support.
          // Unknown modes become absorbance without a notice.
          switch (maxlineSettings.ReadMode)
          {
            case ReadMode.Fluorescence:
              miniMaxSettings.SetSelectedMethod(MeasureTech.FluorescenceIntensityTop);
              break;
            case ReadMode.Absorbance:
              miniMaxSettings.SetSelectedMethod(MeasureTech.Absorbance);
              break;
            case ReadMode.Luminescence:
              miniMaxSettings.SetSelectedMethod(MeasureTech.Luminescence);
              break;
            case ReadMode.TimeResolved:
              if (miniMaxSettings.ParadigmReader.IsMeasTechSupported(miniMaxSettings.SelectedCartridge, MeasureTech.HomogenousTimeResolvedFluorescence))
              {
                miniMaxSettings.SetSelectedMethod(MeasureTech.HomogenousTimeResolvedFluorescence);
              }
              else
              {
                miniMaxSettings.SetSelectedMethod(MeasureTech.FluorescenceIntensityTop);
                errors.Add(string.Format(CultureInfo.CurrentCulture,
                Resources.ConvertErrorReadModeNotSupportedChangedToFluorescence,
                Nordanix.ResourceReader.Resources.Text.GetText(Apex.Extensibility.Interfaces.MeasureTech.HomogenousTimeResolvedFluorescence + "Short")));
              }
              break;
            case ReadMode.TimeResolvedFluorescenceSpectrum:
              if (miniMaxSettings.ParadigmReader.IsMeasTechSupported(miniMaxSettings.SelectedCartridge, MeasureTech.TimeResolvedFluorescence))
              {
                miniMaxSettings.SetSelectedMethod(MeasureTech.TimeResolvedFluorescence);
              }
              else
              {
                miniMaxSettings.SetSelectedMethod(MeasureTech.FluorescenceIntensityTop);
                errors.Add(string.Format(CultureInfo.CurrentCulture, "{0}", Resources.ConvertErrorTRFNotSupported));
              }

              break;
            default:
              miniMaxSettings.SetSelectedMethod(MeasureTech.Absorbance);
              break;
          }
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(Resources.ConvertErrorSettingReadMode + ": " + ex.Message);

        errors.Add(
            string.Format(
            CultureInfo.CurrentCulture,
            "{0}: {1}",
            Resources.ConvertErrorSettingReadMode,
            ex.Message));
      }
    }
  }
}
