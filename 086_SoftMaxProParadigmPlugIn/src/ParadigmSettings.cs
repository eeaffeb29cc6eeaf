/*
 * Holds the Paradigm reader's read settings on top of the FilterMax base: the cartridge choice,
 * wavelength models chosen by measurement technique and cartridge, fluidics (injector) settings
 * and external data operation settings. UpdateWavelengthSettings rebuilds the wavelength model
 * from the current detection method's parameters. It sends absorbance, "TUNE" cartridge and
 * fixed-filter cases to separate builders, then fills bandwidth lists. Settings from another
 * reader are imported through ExtractValuesFromExistingReaderSettings, which ports the plate, then
 * the method, the wavelengths and the remaining sub-settings, in that order. Cartridge and
 * injector metadata travel as one pipe-separated "key:value" string, which also feeds the reader
 * accessor parameters and document properties. Serialize and Deserialize add external operation
 * and fluidics sections after the base data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using Nordanix.ResourceReader;

using Nordanix.Controls;
using Nordanix.Controls.Interfaces;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using DocumentModelInterface;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn.Fluidics;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.PlateLibrary;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using ReadMode = SoftMaxPro.ReaderInterface.ReadMode;
using ReadType = SoftMaxPro.ReaderInterface.ReadType;
using SoftMaxPro.ParadigmPlugIn.Settings;

namespace SoftMaxPro.ParadigmPlugIn
{
   /// <summary>
   /// Paradigm settings type. The static GenerateSettings overloads create either fresh defaults or
   /// a copy of existing settings through the copy constructor.
   /// </summary>
   public class ParadigmSettings : ParadigmFilterMaxReaderSetting, IParadigmSettings
   {
      /// <summary>
      /// Reader model attached through SetCurrentReaderModel and handed to the settings view model.
      /// It must be set before IsReadModelSimulated is called, because that method reads
      /// IsSimulated from it directly.
      /// </summary>
      protected IParadigmReaderModel MParadigmReaderModel;

      public static IParadigmSettings GenerateSettings()
      {
         return new ParadigmSettings();
      }

      public static IParadigmSettings GenerateSettings(IParadigmSettings originalSettings)
      {
         return new ParadigmSettings(originalSettings);
      }

      /// <summary>
      /// Defaults to true for new settings. The copy constructor carries the original's value over.
      /// </summary>
      private bool mShowCartridgeSelection = true;

      /// <summary>
      /// Created eagerly, so ExternalDataOperationSettings and the external-operation parameter
      /// methods always have an object to work on. The copy constructor replaces it with a clone,
      /// and Deserialize fills it from the stored section.
      /// </summary>
      private ExternalDataOperationSettings mExternalDataOperationSettings = new ExternalDataOperationSettings();

      /// <summary>
      /// Stays null until the Fluidics getter creates it lazily, the copy constructor clones it, or
      /// Deserialize reads it. Serialize writes this field directly, so a never-accessed instance
      /// writes whatever it holds at that moment.
      /// </summary>
      private IFluidicsSettings mFluidicsSettings;

      /// <summary>
      /// Microplate group name that MicroplateGroup returns while the read mode is Imaging.
      /// </summary>
      private const string ConstMicroplateGroup = "ParadigmImaging";
      private const string ExternalDataOperationSettingsName = "ExternalOperationParameters";

      /// <summary>
      /// Default settings for the "Paradigm" family. The feature flags are applied after the base
      /// has built its sub-settings, so MoreSettings is available for the optimization-dialog flag.
      /// </summary>
      public ParadigmSettings()
      {
          mFamilyName = "Paradigm";
          InitializeReaderFeatures();
      }

      /// <summary>
      /// Copy constructor. The external data and fluidics settings are cloned so the copy does not
      /// share those objects with the original. The fluidics clone is cast to FluidicsSettings, so
      /// the original's Fluidics.Clone must return that concrete type.
      /// </summary>
      public ParadigmSettings(IParadigmSettings originalSettings)
          : base(originalSettings)
      {
          SelectedCartridge = originalSettings.SelectedCartridge;
          this.mExternalDataOperationSettings =
                  (ExternalDataOperationSettings)originalSettings.ExternalDataOperationSettings.Clone();
          if (originalSettings.Fluidics != null)
              mFluidicsSettings = (FluidicsSettings)originalSettings.Fluidics.Clone();
          mFamilyName = "Paradigm";
          ShowCartridgeSelection = originalSettings.ShowCartridgeSelection;
          InitializeReaderFeatures();
      }

      /// <summary>
      /// Applies fixed capability flags for this reader: path check and custom plates are on,
      /// cuvettes and speed read are off. The optimization dialog flag is set only when
      /// MoreSettings is the Paradigm-specific type.
      /// </summary>
      private void InitializeReaderFeatures()
      {
          IsPathCheckSupported = true;
          IsCuvetteSupported = false;
          IsCustomPlatesSupported = true;
          IsSpeedReadSupported = false;
          if (MoreSettings is ParadigmMoreSettings)
              (MoreSettings as ParadigmMoreSettings).ShowOptimizationDialogIsSupported = true;
      }

      /// <summary>
      /// Filled at run time and kept out of XML serialization.
      /// </summary>
      [XmlIgnore]
      public string[] SupportedCartridges { get; set; }

      /// <summary>
      /// Depends on MParadigmReaderModel having been set through SetCurrentReaderModel.
      /// </summary>
      public bool IsReadModelSimulated()
      {
          return GetCurrentReaderModel().IsSimulated;
      }
      /// <summary>
      /// Returns the group name of microplates. 
      /// </summary>
      /// <value>The microplate group.</value>
      [XmlIgnore]
      public override string MicroplateGroup
      {
         // Imaging reads use the dedicated ParadigmImaging plate group. All other read modes use
         // the group held by the base class.
         get
         {
            if (ReadMode == SoftMaxPro.ReaderInterface.ReadMode.Imaging)
               return ConstMicroplateGroup;
            return mMicroplateGroup;
         }
      }

      /// <summary>
      /// Picks the wavelength model for SelectedMethod. Absorbance goes to
      /// SetAbsorbancWavelengthValue. The listed fluorescence, luminescence, Alpha and kinetic
      /// techniques get a tune model when the cartridge is "TUNE" and a fixed-filter
      /// ParadigmWavelengthSettings otherwise. Any other technique falls back to the base
      /// implementation. Example: cartridge "TUNE", Luminescence, spectrum read type produces
      /// ParadigmTuneLumiSpectrumWavelengthSettings.
      /// </summary>
      protected override void UpdateWavelengthSettings()
      {
          //update wl depending on measure tech
          switch (SelectedMethod)
          {
              case MeasureTech.Absorbance:
                  SetAbsorbancWavelengthValue();
                  break;
              case MeasureTech.FluorescenceIntensity:
              case MeasureTech.TimeResolvedFluorescence:
              case MeasureTech.FluorescencePolarization:
              case MeasureTech.FluorescenceResonanceEnergyTransfer:
              case MeasureTech.Luminescence:
              case MeasureTech.DualLumiFluorescence:
              case MeasureTech.BioluminescenceResonanceEnergyTransfer:
              case MeasureTech.AlphaScreen:
              case MeasureTech.HomogenousTimeResolvedFluorescence:
              case MeasureTech.AlphaScreenSureFire:
              case MeasureTech.AlphaScreenCounts:
              case MeasureTech.TimeResolvedFluorescenceICCD:
              case MeasureTech.LuminescenceKinetic:
              case MeasureTech.DirectSpeedKinetics:
                  Readers.SettingsModel.WavelengthSettings settings;
                  // Exact, case-sensitive comparison. Only the literal cartridge name "TUNE"
                  // selects the monochromator-style tune models.
                  if (SelectedCartridge == "TUNE")
                  {
                      settings = UpdateTuneWavelengthSettings();
                  }
                  else
                  {
                      settings = new ParadigmWavelengthSettings();
                      SetFluorescenceFiWavelenghtValues(settings as ParadigmWavelengthSettings);
                  }
                  // SetBandwidthSettings leaves the settings unchanged unless they implement
                  // ITuneWavelengthSettings with non-null BandwidthSettings.
                  SetBandwidthSettings(settings);
                  WavelengthSettings = settings;
                  break;
              default:
                  base.UpdateWavelengthSettings();
                  break;
          }
      }

      /// <summary>
      /// Starts from the base dictionary, then lets FluidicAccessors add fluidics entries, then
      /// adds injector entries under "!"-prefixed keys. Dictionary.Add throws ArgumentException on
      /// a key that is already present, so none of these keys may also come from the base or the
      /// fluidics helper.
      /// </summary>
      public override IDictionary<string, object> GetReaderAccessorParameters()
      {
          IDictionary<string, object> dictionary = base.GetReaderAccessorParameters();
          FluidicAccessors.GetReaderAccessorParameters(this.Fluidics, dictionary);

          if (NumberOfInjectors != null)
              dictionary.Add("!NumberOfInjectors", NumberOfInjectors);

          if (InjectorSerialNumber != null)
              dictionary.Add("!InjectorSerial", InjectorSerialNumber);

          // InjectorCountProperties uses the "TubingVolumeCounter1:v|TubingVolumeCounter2:v|..."
          // form built in DeserializeSpecialReaderItems. Unlike UpdateCustomParameters, this
          // method only checks for null, so an empty string still adds four empty values.
          if (InjectorCountProperties != null)
          {
              string[] cartarr = InjectorCountProperties.Split('|');
              var prm = GetCartridgeInfoString(cartarr, "TubingVolumeCounter1");
              dictionary.Add("!Injector1VolumeCount", prm);

              prm = GetCartridgeInfoString(cartarr, "TubingVolumeCounter2");
              dictionary.Add("!Injector2VolumeCount", prm);

              prm = GetCartridgeInfoString(cartarr, "InjectorVolumeAdjusted1");
              dictionary.Add("!Injector1VolumeAdjusted", prm);

              prm = GetCartridgeInfoString(cartarr, "InjectorVolumeAdjusted2");
              dictionary.Add("!Injector2VolumeAdjusted", prm);
          }
          return dictionary;
      }
      
      /// <summary>
      /// UpdateCustomerParameters is used to store as document properties.
      /// </summary>
      public override void UpdateCustomParameters()
      {
          base.UpdateCustomParameters();
          FluidicAccessors.UpdateCustomerParameters(Fluidics, _plateOrCuvetteDataAccess);

          if (_plateOrCuvetteDataAccess == null)
              return;

          if (!String.IsNullOrEmpty(NumberOfInjectors))
              _plateOrCuvetteDataAccess.SetProperty("!NumberOfInjectors", NumberOfInjectors);

          if (!String.IsNullOrEmpty(InjectorSerialNumber))
              _plateOrCuvetteDataAccess.SetProperty("!InjectorSerial", InjectorSerialNumber);

          if (!String.IsNullOrEmpty(InjectorCountProperties))
          {
              string[] cartarr = InjectorCountProperties.Split('|');
              var prop = GetCartridgeInfoString(cartarr, "TubingVolumeCounter1");
              _plateOrCuvetteDataAccess.SetProperty("!Injector1VolumeCount", prop);

              prop = GetCartridgeInfoString(cartarr, "TubingVolumeCounter2");
              _plateOrCuvetteDataAccess.SetProperty("!Injector2VolumeCount", prop);

              prop = GetCartridgeInfoString(cartarr, "InjectorVolumeAdjusted1");
              _plateOrCuvetteDataAccess.SetProperty("!Injector1VolumeAdjusted", prop);

              prop = GetCartridgeInfoString(cartarr, "InjectorVolumeAdjusted2");
              _plateOrCuvetteDataAccess.SetProperty("!Injector2VolumeAdjusted", prop);
          }
      }

        /// <summary>
        /// Copies the kinetic automix "between reads" shake choice into the detection method's
        /// shaking parameters. It does nothing unless both the automix settings are of the Paradigm
        /// kinetic type and DetectMethod exists.
        /// </summary>
        public void UpdateAutomixSettingsToDetectionMethod()
        {
            var kineticAutomixSettings = AutomixSettings as ParadigmKineticAutomixSettings;
            if (kineticAutomixSettings!= null && DetectMethod != null)
            {
                // Converts between the two enum types by member name. Enum.Parse throws
                // ArgumentException if a ShakeTypes or ShakeIntensity member with the same name
                // does not exist.
                DetectMethod.Shaking.Type = (ShakeTypes)
                            Enum.Parse(typeof(ShakeTypes), kineticAutomixSettings.BetweenReadsShakeMode.ToString());
                DetectMethod.Shaking.Intensity.Value = (ShakeIntensity)
                            Enum.Parse(typeof(ShakeIntensity), kineticAutomixSettings.BetweenReadsShakeIntensity.ToString());
                // When shaking between reads is not selected, the duration falls back to the
                // parameter's minimum instead of keeping the configured duration.
                DetectMethod.Shaking.Duration.Value = kineticAutomixSettings.BetweenReadsSelected 
                    ? kineticAutomixSettings.BetweenReadsDuration : DetectMethod.Shaking.Duration.Min;
            }
        }

        public bool ShowCartridgeSelection
        {
            get
            {
                return mShowCartridgeSelection;
            }
            set
            {
                mShowCartridgeSelection = value;
            }
        }

        /// <summary>
        /// Builds the model for the "TUNE" cartridge along two choices. The first is
        /// luminescence-type techniques (luminescence, kinetic luminescence, BRET, dual
        /// lumi-fluorescence, direct speed kinetics) versus the rest. The second is a spectrum read
        /// versus a fixed-wavelength read. Bandwidth lists are filled before the settings are
        /// returned.
        /// </summary>
        protected Readers.SettingsModel.WavelengthSettings UpdateTuneWavelengthSettings()
      {
      	  Readers.SettingsModel.WavelengthSettings settings;
          
          if (SelectedMethod == MeasureTech.Luminescence || SelectedMethod == MeasureTech.LuminescenceKinetic 
              || SelectedMethod == MeasureTech.BioluminescenceResonanceEnergyTransfer || SelectedMethod == MeasureTech.DualLumiFluorescence 
              || SelectedMethod == MeasureTech.DirectSpeedKinetics)
          {
              if (ReadType == ReadType.Spectrum)
              {
                  settings = new ParadigmTuneLumiSpectrumWavelengthSettings();
                  SetTuneLumiSpectrumWavelenghtValues(settings as ParadigmTuneLumiSpectrumWavelengthSettings);

              }
              else
              {
                  // DirectSpeedKinetics uses the injection-capable model. The next call receives
                  // it through an "as" cast to ParadigmTuneLumiWavelengthSettings.
                  if (SelectedMethod == MeasureTech.DirectSpeedKinetics)
                      settings = new ParadigmWavelengthInjectSettings();
                  else
                      settings = GetLumTuneWavelengthSettings;
              
                  SetTuneLumiWavelenghtValues(settings as ParadigmTuneLumiWavelengthSettings);
              }
          }
          else
          {
              if (ReadType == ReadType.Spectrum)
              {
                  settings = new ParadigmTuneSpectrumWavelengthSettings();
                  SetTuneSpectrumWavelenghtValues(settings as ParadigmTuneSpectrumWavelengthSettings);
              }
              else
              {
                  settings =  GetTuneWavelengthSettings;
                  SetTuneWavelenghtValues(settings as ParadigmTuneWavelengthSettings);
              }
          }
          SetBandwidthSettings(settings);
          return settings;

      }

      /// <summary>
      /// Virtual factory properties, so derived readers can supply their own tune model types. Each
      /// get returns a new instance.
      /// </summary>
      protected virtual Readers.SettingsModel.WavelengthSettings GetLumTuneWavelengthSettings
      {
          get { return new ParadigmTuneLumiWavelengthSettings();}
      }

      protected virtual Readers.SettingsModel.WavelengthSettings GetTuneWavelengthSettings
      {
          get { return new ParadigmTuneWavelengthSettings(); }
      }

      /// <summary>
      /// Sets the emission sweep range from the tunable method's emission limits. The title comes
      /// from the method's filter carriers. When the method is not ITunableWL, only the title and
      /// an empty range set are applied.
      /// </summary>
      private void SetTuneLumiSpectrumWavelenghtValues(ParadigmTuneLumiSpectrumWavelengthSettings wavelengthSettings)
      {
          if (DetectMethod == null)
              return;

          ITunableWL methodToSet = DetectMethod as ITunableWL;
          wavelengthSettings.SupportedWavelengthRanges = new WavelengthRanges();

          wavelengthSettings.ReadModeTitle = _mDetectMethod.FilterCarriers;

          if (methodToSet != null)
          {
              wavelengthSettings.MinimumWavelength = methodToSet.MinEmission;
              wavelengthSettings.MaximumWavelength = methodToSet.MaxEmission;
          }
      }
      /// <summary>
      /// Prepares the tunable spectrum model. Excitation and emission limits come from the method.
      /// AutoCutoff is switched off. The excitation filter choices come from the first method
      /// parameter's slide, with the method's legal start excitation values added as strings.
      /// </summary>
      protected void SetTuneSpectrumWavelenghtValues(ParadigmTuneSpectrumWavelengthSettings wavelengthSettings)
      {
          if (DetectMethod == null)
              return;

          ITunableWL methodToSet = DetectMethod as ITunableWL;
          wavelengthSettings.SupportedWavelengthRanges = new WavelengthRanges();

          wavelengthSettings.ReadModeTitle = _mDetectMethod.FilterCarriers;

          wavelengthSettings.AutoCutoff = false;

          if (methodToSet != null)
          {
              wavelengthSettings.ExcitationMin = methodToSet.MinExcitation;
              wavelengthSettings.ExcitationMax = methodToSet.MaxExcitation;
              wavelengthSettings.EmissionMin = methodToSet.MinEmission;
              wavelengthSettings.EmissionMax = methodToSet.MaxEmission;
              wavelengthSettings.ExcitationStart = methodToSet.MinExcitation;
              // Default excitation is 350 unless the hardware minimum is higher. Example: a
              // MinExcitation of 300 gives 350, and a MinExcitation of 400 gives 400.
              wavelengthSettings.ExcitationValue = (350 >= methodToSet.MinExcitation) ? 350 : methodToSet.MinExcitation;

              wavelengthSettings.ExFilters = FilterUtil.GetAllFiltersOnSlideString(DetectMethod.Parameters[0], 1);

              // The string Contains check prevents a legal value that is already listed as a
              // filter from being added twice.
              foreach (var ext in methodToSet.StartExcitation.LegalValues)
              {
                  if (!wavelengthSettings.ExFilters.Contains(ext.ToString()))
                      wavelengthSettings.ExFilters.Add(ext.ToString());
              }

              // These boolean conversions reduce to three rules. UseExcitationFilter is true for
              // TRF-type techniques. Filter selection is enabled when at least one filter exists.
              // The filter control is visible only for non-TRF techniques that have filters.
              wavelengthSettings.UseExcitationFilter = (DetectMethod.MeasTech.IsKindOfTrf() ? 1 : 0) != 0;
              wavelengthSettings.ExFilterSelectionEnabled = (wavelengthSettings.ExFilters.Count == 0 ? 0 : 1) != 0;
              wavelengthSettings.ExFilterVisibel = (!(!DetectMethod.MeasTech.IsKindOfTrf() && wavelengthSettings.ExFilters.Count != 0) ? 0 : 1) != 0;
              wavelengthSettings.EmissionSweepEnabled = true;
              wavelengthSettings.ExcitationSweepEnabled = true;
              // TRF-type techniques are locked to an excitation sweep, and the control to change
              // the sweep type is disabled.
              if (DetectMethod.MeasTech.IsKindOfTrf())
              {
                  wavelengthSettings.mExcitationEmissionType = ExcitationEmission.ExcitationSweep;
                  wavelengthSettings.ExcitationSweepEnabled = false;
              }
          }
      }

      /// <summary>
      /// Luminescence tune model with a single wavelength entry. The allowed range is taken from
      /// the method's emission limits when it is ITunableWL.
      /// </summary>
      private void SetTuneLumiWavelenghtValues(ParadigmTuneLumiWavelengthSettings wavelengthSettings)
      {
          if (DetectMethod == null)
              return;

          ITunableWL methodToSet = DetectMethod as ITunableWL;

          wavelengthSettings.SupportedWavelengthRanges = new WavelengthRanges();

          if (methodToSet != null)
          {
              wavelengthSettings.SupportedWavelengthRanges.LuminescenceMinimum = methodToSet.MinEmission;
              wavelengthSettings.SupportedWavelengthRanges.LuminescenceMaximum = methodToSet.MaxEmission;
          }
          wavelengthSettings.ReadModeTitle = _mDetectMethod.FilterCarriers;
          wavelengthSettings.SetNumberOfWavelengths(1);
      }

        /// <summary>
        /// Copies the method's filter parameters into the tune model through MethodParameter's
        /// explicit double conversion. An excitation parameter fills all four excitation slots.
        /// "Emission2Filter" fills emission slots 2 to 4. Slots with no matching parameter keep
        /// their previous values.
        /// </summary>
        protected virtual void SetTuneWavelenghtValues(ParadigmTuneWavelengthSettings wavelengthSettings)
      {

          if (DetectMethod == null)
              return;

          wavelengthSettings.ReadModeTitle = _mDetectMethod.FilterCarriers;
          wavelengthSettings.SupportedWavelengthRanges = new WavelengthRanges();
          // The FP flag is assigned on each call here, so it is reset when the method is not
          // fluorescence polarization.
          wavelengthSettings.IsFP = (_mDetectMethod.MeasTech == MeasureTech.FluorescencePolarization);

          foreach (MethodParameter methodParameter in _mDetectMethod.Parameters)
          {
              if (methodParameter.Name == "ExcitationFilter" || methodParameter.Name == "ExcitationFilter1")
              {
                  wavelengthSettings.Excitation2 = wavelengthSettings.Excitation = (double)methodParameter;
                  wavelengthSettings.Excitation3 = wavelengthSettings.Excitation4 = (double)methodParameter;
              }
              if (methodParameter.Name == "EmissionFilter" || methodParameter.Name == "EmissionFilter1")
                  wavelengthSettings.Emission = (double)methodParameter;
              if(methodParameter.Name == "Emission2Filter")
                  wavelengthSettings.Emission2 =wavelengthSettings.Emission3 =wavelengthSettings.Emission4 = (double)methodParameter;
          }
      }

      /// <summary>
      /// Runs the base update first. For non-spectrum absorbance it then replaces the result with a
      /// single-wavelength Paradigm absorbance model titled by the method's filter carriers, or by
      /// the cartridge name when there is no method. Afterwards it aligns the method's measure type
      /// and wavelength values with the read type.
      /// </summary>
      private void SetAbsorbancWavelengthValue()
      {
          base.UpdateWavelengthSettings();
          if (ReadMode == ReadMode.Absorbance && ReadType != ReadType.Spectrum)
          {
              var settings = new ParadigmAbsorbanceWavelengthSettings(1)
              {
              	SupportedWavelengthRanges = GetSupportedWavelengthRanges(),
              	ReadModeTitle = (_mDetectMethod != null) ? _mDetectMethod.FilterCarriers : SelectedCartridge
              };
              WavelengthSettings = settings;
          }

          if (DetectMethod != null)
          {
              if (ReadType == ReadType.Spectrum)
              {
                  // Switches the method to wavelength-scan measurement only if the method lists
                  // that type among AllTypes.
                  if ((DetectMethod.AllTypes & MeasureTypes.WavelengthScan) != 0)
                      DetectMethod.MeasType = MeasureTypes.WavelengthScan;
                  foreach (var methodParameter in DetectMethod.Parameters)
                  {
                      // Parameter names are matched case-insensitively by substring, and the first
                      // matching branch wins. These casts require the base update to have produced
                      // Maxline spectrum settings for spectrum reads.
                      if (methodParameter.Name.ToLower().Contains("minwl"))
                          ((MaxlineAbsorbanceSpectrumWavelengthSettings)(WavelengthSettings)).MinimumWavelength = (int)(double)methodParameter.Value;
                      else if (methodParameter.Name.ToLower().Contains("maxwl"))
                          ((MaxlineAbsorbanceSpectrumWavelengthSettings)(WavelengthSettings)).MaximumWavelength = (int)(double)methodParameter.Value;
                      else if (methodParameter.Name.ToLower().Contains("stepwl"))
                          ((MaxlineSpectrumWavelengthSettings)(WavelengthSettings)).Step = (int)(double)methodParameter.Value;
                      else if (methodParameter.Name.ToLower().Contains("startwl"))
                          ((MaxlineSpectrumWavelengthSettings)(WavelengthSettings)).StartWavelength = (double)methodParameter.Value;
                      else if (methodParameter.Name.ToLower().Contains("endwl"))
                          ((MaxlineSpectrumWavelengthSettings)(WavelengthSettings)).StopWavelength = (double)methodParameter.Value;
                  }

              }

              else
              {
                  // Leaving spectrum mode turns a wavelength-scan measure type back into plain
                  // absorbance.
                  if ((DetectMethod.MeasType & MeasureTypes.WavelengthScan) != 0)
                      DetectMethod.MeasType = MeasureTypes.Absorbance;
                  foreach (MethodParameter methodParameter in DetectMethod.Parameters)
                  {
                      ParadigmAbsorbanceWavelengthSettings settingsToSet = WavelengthSettings as ParadigmAbsorbanceWavelengthSettings;
                      // Only the first "excitation" parameter seeds the wavelength, and only while
                      // the first entry is still 0. Later parameters cannot overwrite a value once
                      // one is set.
                      if (settingsToSet != null &&
                            settingsToSet.WavelengthList[0].Wavelength == 0 &&
                            methodParameter.Name.ToLower().Contains("excitation"))
                      {
                          settingsToSet.WavelengthList[0].Wavelength = (int)methodParameter.Value;
                      }
                      // Min and max are set from every "excitation" parameter, so the last
                      // matching parameter determines the allowed range.
                      if (settingsToSet != null && (methodParameter.Name.ToLower().Contains("excitation")))
                      {
                          settingsToSet.MinWavelength = methodParameter.Min;
                          settingsToSet.MaxWavelength = methodParameter.Max;
                      }
                  }
              }
          }
      }

      /// <summary>
      /// Fixed-filter model. Each named filter parameter maps to one slot through an if/else chain.
      /// "ExcitationFilter1" is treated like "ExcitationFilter", and "EmissionFilter1" like
      /// "EmissionFilter".
      /// </summary>
      protected void SetFluorescenceFiWavelenghtValues(ParadigmWavelengthSettings wavelengthSettings)
      {
          if (DetectMethod == null)
              return;

          wavelengthSettings.ReadModeTitle = DetectMethod.FilterCarriers;

          foreach (MethodParameter methodParameter in _mDetectMethod.Parameters)
          {
              if (methodParameter.Name == "ExcitationFilter" || methodParameter.Name == "ExcitationFilter1")
                  wavelengthSettings.Excitation = (double)methodParameter;
              else if (methodParameter.Name == "ExcitationFilter2")
                  wavelengthSettings.Excitation2 = (double)methodParameter;
              else if (methodParameter.Name == "EmissionFilter" || methodParameter.Name == "EmissionFilter1")
                  wavelengthSettings.Emission = (double)methodParameter;
              else if (methodParameter.Name == "EmissionFilter2")
                  wavelengthSettings.Emission2 = (double)methodParameter;
          }

          // Only sets the FP flag to true and never clears it, unlike SetTuneWavelenghtValues.
          if (SelectedMethod == MeasureTech.FluorescencePolarization)
              wavelengthSettings.IsFP = true;
      }


      /// <summary>
      /// Fills bandwidth choices from the detection method's excitation and emission bandwidth
      /// parameters. Legal values are appended as ints, and the current parameter values are then
      /// used as the selections. Nothing happens if the settings lack BandwidthSettings or the
      /// method is not ITunableWL.
      /// </summary>
      public virtual void SetBandwidthSettings(object wavelengthSettings)
      {
          var settings = wavelengthSettings as ITuneWavelengthSettings;
          if (settings == null || settings.BandwidthSettings == null)
              return;

          ITunableWL methodToSet = _mDetectMethod as ITunableWL;
          if (methodToSet != null)
          {
              if (methodToSet.ExcitationBandwidth != null)
              {
                  foreach (object criteria in methodToSet.ExcitationBandwidth.LegalValues)
                  {
                      settings.BandwidthSettings.AllSupportedExBandwidths.Add((int)criteria);
                  }
              }
              if (methodToSet.EmissionBandwidth != null)
              {
                  foreach (object criteria in methodToSet.EmissionBandwidth.LegalValues)
                  {
                      settings.BandwidthSettings.AllSupportedEmBandwidths.Add((int)criteria);
                  }
              }
              // The explicit int conversion of the parameter object yields its current value,
              // which becomes the selected bandwidth.
              if (methodToSet.ExcitationBandwidth != null)
                  settings.BandwidthSettings.SelectedExBandwidth = (int)methodToSet.ExcitationBandwidth;
              if (methodToSet.EmissionBandwidth != null)
                  settings.BandwidthSettings.SelectedEmBandwidth = (int)methodToSet.EmissionBandwidth;
          }
      }

      /// <summary>
      /// Text to display for selected read mode.
      /// Used in settings parameters created in GetSettingsParameters to display
      /// e.g. "Absorbance" (based on UI item) instead of "MeasType \r 32768".
      /// </summary>
      protected virtual string MethodDisplayText
      {
          // The resource key is the technique's enum name plus "Short". For example,
          // FluorescenceIntensity looks up "FluorescenceIntensityShort".
          get
          {
              return Nordanix.ResourceReader.Resources.Text.GetText(SelectedMethod + "Short");
          }
      }

      /// <summary>
      /// Virtual so derived settings can supply a different root suite. The default suite ID comes
      /// from the "ReadSettingsID" resource string.
      /// </summary>
      protected virtual ParameterSuite CreateSettingsParameters()
      {
          ParameterSuite settingsParameters = new ParameterSuite(ReadersCommonResourceHelper.GetString("ReadSettingsID"));
          return settingsParameters;
      }


      /// <summary>
      /// The default list contains only the time-based settings.
      /// </summary>
      protected virtual IEnumerable<IDisplayableSetting> GetSettingsList()
      {
          var settingsList = new List<IDisplayableSetting>();
          settingsList.Add(TimeBasedSettings);

          return settingsList;
      }

      /// <summary>
      /// Builds the settings summary. Sections are added in this order: time-based settings, read
      /// mode name, wavelength/cartridge, plate, read area, path check, More Settings, sensitivity,
      /// fluidics. Path check appears only for single-point or kinetic absorbance reads.
      /// Sensitivity is skipped for absorbance.
      /// </summary>
      public override ParameterSuite GetSettingsParameters()
      {
          ParameterSuite settingsParameters = CreateSettingsParameters();

      	  // TimeBasedSettings
      	  settingsParameters.AddParameter(TimeBasedSettings.ParameterSummary);
	   
          //ReadModeSummary
          ParameterSuite readmodeSuite = new ParameterSuite("ReadModexID");
          readmodeSuite.DisplayName = MethodDisplayText;
          settingsParameters.AddParameter(readmodeSuite);

          SetCartridgeInfoOnSummary(settingsParameters);

          //PlateSummary
          if (mPlate != null)
              settingsParameters.AddParameter(mPlate.ParameterSummary);

          // ReadAreaSettings
          settingsParameters.AddParameter(ReadAreaSettings.ParameterSummary);

          //pathcheck
          if (PathCheckSettings != null && ReadType == ReadType.SinglePointOrKinetic && ReadMode == ReadMode.Absorbance)
          {
              if (PathCheckSettings.ParameterSummary != null)
                  settingsParameters.AddParameter(PathCheckSettings.ParameterSummary);
          }

      	  // MoreSettings
          var moreSettingsParameters = new ParameterSuite(ReadersCommonResourceHelper.GetString("MoreSettingsID"))
                                           {
                                               DisplayName = ReadersCommonResourceHelper.GetString("MoreSettingsDisplay")
                                           };

          // Automix is left out for imaging and membrane-scan read modes. Its entries are merged
          // into the More Settings suite rather than added as a nested suite.
          if (AutomixSettings != null && !ReadModeHelper.IsImagingKind(ReadMode) && !ReadTypeHelper.IsMembraneScanKind(ReadType))
              ParadigmFilterMaxReaderSetting.AddParametersToSuite(moreSettingsParameters, AutomixSettings.ParameterSummary);

          // Speed read is added only when its summary is a single ValueParameter.
          var paramter = SpeedReadSettings.ParameterSummary as ValueParameter;
          if (paramter != null)
              moreSettingsParameters.AddParameter(paramter);

          ParadigmFilterMaxReaderSetting.AddParametersToSuite(moreSettingsParameters, MoreSettings.ParameterSummary);

          settingsParameters.AddParameter(moreSettingsParameters);

          if (SensitivitySettings != null && ReadMode != ReadMode.Absorbance)
          {
              var iSensitivity = SensitivitySettings.ParameterSummary as ParameterSuite;

              // The read height is added to the sensitivity suite before duplicates are removed.
              // RemoveDoubleEntries is also told whether fluidics is in use.
              AddReadHeightParameter(iSensitivity);
              
              var parameterSummary = ParadigmPMTSettings.RemoveDoubleEntries(iSensitivity, Fluidics.IsUsed) as ParameterSuite;
              if (parameterSummary != null)
                  settingsParameters.AddParameter(parameterSummary);
          
          }

          // The Fluidics getter creates the fluidics settings on first use, so this check only
          // concerns the parameter summary.
          if(Fluidics.GetParameterSummary !=null)
              settingsParameters.AddParameter(Fluidics.GetParameterSummary);

         return settingsParameters;
      }

      /// <summary>
      /// Adds the wavelength summary to the settings summary. For absorbance models the title
      /// becomes the method's filter carriers, falling back to the cartridge name. If the title
      /// still equals the generic "Absorbance" resource text, it is replaced by the formatted
      /// cartridge name and serial number. WavelengthSettings.ParameterSummary must be a
      /// ParameterSuite, or the cast throws.
      /// </summary>
      private void SetCartridgeInfoOnSummary(ParameterSuite settingsParameters)
      {
          var items = (ParameterSuite)WavelengthSettings.ParameterSummary;
          if (WavelengthSettings is AbsorbanceWavelengthSettings || WavelengthSettings is MaxlineAbsorbanceSpectrumWavelengthSettings)
          {
              if (_mDetectMethod != null)
                  items.DisplayName = _mDetectMethod.FilterCarriers;
              if(String.IsNullOrEmpty(items.DisplayName))
                  items.DisplayName = SelectedCartridge;
              if (items.DisplayName == ReadersCommon.Properties.Resources.Absorbance)
              {
                  items.DisplayName = CartridgeNameAndSerialFromatter.FormatCartridgeNameForReadModeSummaryTitle(
                                          SelectedCartridge, UsedMeasuringUnitSerialNumber);
              }

          }
        
          settingsParameters.AddParameter(items);
      }

      /// <summary>
      /// Equal only when the base comparison succeeds and the cartridge, the technique and the
      /// fluidics settings match. Reading Fluidics on either side creates the fluidics settings if
      /// they are missing.
      /// </summary>
      public override bool Equals(object obj)
      {
          if(!base.Equals(obj))
              return false;
          
          ParadigmSettings paradigmSettings = obj as ParadigmSettings;

          if (paradigmSettings == null)
              return false;

          if (SelectedCartridge != paradigmSettings.SelectedCartridge)
              return false;

          if (SelectedMethod != paradigmSettings.SelectedMethod)
              return false;

          
          if (!Fluidics.Equals(paradigmSettings.Fluidics))
              return false;


          return true;
      }

      /// <summary>
      /// Sets the wavelength list.
      /// </summary>
      /// <param name="plateOrCuvetteDataAccess">The plate or cuvette data access.</param>
      /// <param name="emWavelengthList">The EM wavelength list.</param>
      /// <param name="exWavelengthList">The ex wavelength list.</param>
      /// <returns>True, if all wavelengths are selected</returns>
	  public override bool SetWavelengthList(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess, Collection<double> emWavelengthList, Collection<double> exWavelengthList)
      {
          // Returns true when a luminescence read measures "all" wavelengths, meaning an emission
          // of 0 or an entry flagged IsAll. For fluorescence, scanning and optimization modes it
          // marks excitation as fixed, then appends matching excitation/emission pairs. Other read
          // modes leave both lists unchanged and return false.
          var isLumAll = false;
          //We need to add the wavelengths for property wavelength
          if (ReadMode == ReadMode.Luminescence)
          {
              if (mWavelengthSettings is ParadigmWavelengthSettings)
              {
                  var paradigmSettings = mWavelengthSettings as ParadigmWavelengthSettings;

                  if (paradigmSettings.Emission == 0)
                      isLumAll = true;
                  else
                  {
                      // A dual lumi-fluorescence read reports both emission channels.
                      emWavelengthList.Add(paradigmSettings.Emission);

                      if (SelectedMethod == MeasureTech.DualLumiFluorescence)
                          emWavelengthList.Add(paradigmSettings.Emission2);
                  }
              }
              else if (mWavelengthSettings is ParadigmTuneLumiWavelengthSettings)
              {
                  var tuneLumiWavelengthSettings = mWavelengthSettings as ParadigmTuneLumiWavelengthSettings;

                  foreach (var luminWavelgth in tuneLumiWavelengthSettings.LuminescenceWavelengths)
                  {
                      if (luminWavelgth.IsAll)
                          isLumAll = true;
                      else
                          emWavelengthList.Add(luminWavelgth.Wavelength);
                  }
              }
          }
          else if (ReadMode == ReadMode.Fluorescence || ReadMode == ReadMode.Scanning
                   || ReadMode == ReadMode.Optimization)
          {
              // Set before the model type is checked, so it applies even when no wavelengths are
              // added.
              plateOrCuvetteDataAccess.SetProperty("!ExFixedOn", true);
	      if (mWavelengthSettings is ParadigmTuneWavelengthSettings)
              {
                 var tuneSettings = mWavelengthSettings as ParadigmTuneWavelengthSettings;
                  // With the spectral optimizer on, no pairs are added. Otherwise one pair is
                  // added per configured pair, up to four. Example: NrOfWavelengthPairs 3 adds
                  // pairs 1, 2 and 3.
                  if (!tuneSettings.UseSpectralOptimizer)
                  {
                      emWavelengthList.Add(tuneSettings.Emission);
                      exWavelengthList.Add(tuneSettings.Excitation);
                  
                      if (tuneSettings.NrOfWavelengthPairs > 1)
                      {
                          emWavelengthList.Add(tuneSettings.Emission2);
                          exWavelengthList.Add(tuneSettings.Excitation2);
                      }
                      if (tuneSettings.NrOfWavelengthPairs > 2)
                      {
                          emWavelengthList.Add(tuneSettings.Emission3);
                          exWavelengthList.Add(tuneSettings.Excitation3);

                      }
                      if (tuneSettings.NrOfWavelengthPairs > 3)
                      {
                          emWavelengthList.Add(tuneSettings.Emission4);
                          exWavelengthList.Add(tuneSettings.Excitation4);
                      }
                  }
              }
              else if (SelectedMethod == MeasureTech.FluorescenceIntensity || SelectedMethod == MeasureTech.TimeResolvedFluorescence || 
                        SelectedMethod == MeasureTech.FluorescenceResonanceEnergyTransfer || SelectedMethod == MeasureTech.AlphaScreen || 
                        SelectedMethod == MeasureTech.TimeResolvedFluorescenceICCD || SelectedMethod == MeasureTech.HomogenousTimeResolvedFluorescence ||
                        SelectedMethod == MeasureTech.AlphaScreenSureFire
                        )
              {
                // The tune model is checked first, so these technique-based branches only apply to
                // non-tune models.
                var lumiSetting = mWavelengthSettings as ParadigmWavelengthSettings;

                if (lumiSetting != null)
                {
                    emWavelengthList.Add(lumiSetting.Emission);
                    exWavelengthList.Add(lumiSetting.Excitation);
                    //hack to get ratio that is need
                    if (SelectedMethod == MeasureTech.FluorescenceResonanceEnergyTransfer ||
                        SelectedMethod == MeasureTech.HomogenousTimeResolvedFluorescence)
                    {
                        // FRET and HTRF need a second channel for their ratio. Excitation2 falls
                        // back to the first excitation when it is 0. Example: Ex 340, Ex2 0, Em
                        // 665, Em2 620 gives ex [340, 340] and em [665, 620].
                        exWavelengthList.Add(
                            lumiSetting.Excitation2 == 0 ? lumiSetting.Excitation : lumiSetting.Excitation2);
                        emWavelengthList.Add(lumiSetting.Emission2);
                    }
              }
              }
              else if (SelectedMethod == MeasureTech.FluorescencePolarization)
              {
                  var fpSetting = mWavelengthSettings as ParadigmWavelengthSettings;
                  if (fpSetting != null)
                  {
                      emWavelengthList.Add(fpSetting.Emission);
                      exWavelengthList.Add(fpSetting.Excitation);
                  }
                  
                  // Marks the data as polarization data, even when no wavelength pair could be
                  // added.
                  plateOrCuvetteDataAccess.SetDataIsFP(true);
              }
          }
          return isLumAll;
      }

      /// <summary>
      /// Extracts values from existing reader settings and assignes to the current 
      /// object references, if any are NULL.  --Extract settings only from a ParadigmFilterMaxReaderSetting type
      /// </summary>
      /// <param name="settingsToClone">existing reader setting to clone values from</param>
      /// <returns>ParadigmFilterMaxReaderSetting</returns>
      public override ReaderSettingsBase ExtractValuesFromExistingReaderSettings(ReaderSettingsBase settingsToClone)
      {
          //Test if settings are paradigm settings
          if (settingsToClone.GetType() == GetType())
          {
			  //Clone to remove reference at couple of lines and return the cloned settings.
              object t = settingsToClone.Clone();
              // Settings of exactly this runtime type are returned as a clone, so the result
              // shares no references with the source, and the clone is marked as loaded from disk.
              // If the clone is not a ReaderSettingsBase, the current object is returned
              // unchanged.
              if (!(t is ReaderSettingsBase))
                  return this;
              var res = t as ParadigmSettings;
              if (res != null)
                  res.IsLoadedFromDisk = true;
              return res;
          }
          
          //Not for derived classes
          if (settingsToClone.GetType().IsSubclassOf(GetType()))
              return null;

          if (GetSupportedReadTypes().Contains(settingsToClone.ReadType))
              ReadType = settingsToClone.ReadType;

          if (settingsToClone is IMaxlineSettings)
              ExtractValuesFromMaxlineSettings(settingsToClone as IMaxlineSettings);
          return this;
      }

      /// <summary>
      /// Milliseconds in the kinetic interval are allowed only while the read order is Kinetic.
      /// SetReadOrder calls this after changing the order.
      /// </summary>
      private void UpdateMilliSecondTimeIntervalFlag()
      {
          var settings = TimeBasedSettings as ParadigmKineticSettings;
          if (settings != null)
              settings.SetAllowMilliSecondsOptionFlag(MilliSecondTimeIntervalSupported());
      }

      /// <summary>
      /// The plate is taken from any Maxline settings, while the rest is taken only from multimode
      /// settings. The method is set before the wavelengths are copied, because
      /// UpdateWavelengthSettings builds its model from the current technique and detection method.
      /// </summary>
      private void ExtractValuesFromMaxlineSettings(IMaxlineSettings maxlineSettings)
      {
          ExtractPlateSettings(maxlineSettings);
          if (!(maxlineSettings is IMultimodeSettings))
              return;
          SetMethodFromExtractedSettings(maxlineSettings);
		  ExtractWavelengthSettingsToCurrent(maxlineSettings);
		  ExtractNonWavelengthSettings(maxlineSettings);
          IsLoadedFromDisk = true;
      }

      /// <summary>
      /// The plate is copied only when its well format suits the current read type, see
      /// IsPlateFormatSupported.
      /// </summary>
      private void ExtractPlateSettings(IMaxlineSettings maxlineSettings)
      {
          PlateDescriptor maxlinePlate = maxlineSettings.Plate;
          if (maxlinePlate != null && IsPlateFormatSupported(maxlinePlate))
          {
              Plate = GetCompatiblePlateForCurrentRead(maxlinePlate);
          }
      }

      /// <summary>
      /// Finds a plate for this reader's microplate group. The first choice is a clone of the
      /// source plate if it already belongs to the group. Next comes the first library plate of the
      /// same name in the group. Last is a generic plate with the source's well count, or 1 well
      /// for a membrane scan.
      /// </summary>
      protected PlateDescriptor GetCompatiblePlateForCurrentRead(PlateDescriptor maxlinePlate)
      {
          PlateDescriptor compatiblePlateDescriptor = null;
          if (maxlinePlate.IsExistingMicroplateCompatible(MicroplateGroup))
          {
              compatiblePlateDescriptor = new ParadigmPlateDescriptorSettings(maxlinePlate.Clone() as PlateDescriptor);
          }
          else
          {
              Microplate plateInfo =
                  PlateLibrary.GetFirstPlateInfo(maxlinePlate.Microplate.MicroplateName,
                                                 MicroplateGroup);

              if (plateInfo != null)
                  compatiblePlateDescriptor = new ParadigmPlateDescriptorSettings { Microplate = plateInfo };
              else
              {
                 // Special handling of membrane when moving uses plate
                 var numberOfWells = ReadType == ReadType.MembraneScan ? 1 : maxlinePlate.Microplate.PlateSpecification.NumberOfWells;
                 compatiblePlateDescriptor = new ParadigmPlateDescriptorSettings(numberOfWells, MicroplateGroup);
              }
          }
          return compatiblePlateDescriptor;
      }

      /// <summary>
      /// True only when the Paradigm More Settings have a Kinetic read order. Absent or foreign
      /// More Settings give false.
      /// </summary>
      public bool MilliSecondTimeIntervalSupported()
      {
          if (MoreSettings == null)
              return false;
          var paradigmMoreSettings = MoreSettings as ParadigmMoreSettings;
          return paradigmMoreSettings != null && paradigmMoreSettings.ReadOrder == Apex.Extensibility.Interfaces.ProcModes.Kinetic;
      }

      /// <summary>
      /// Membrane scans accept only single-well plates, and every other read type accepts any
      /// plate. Example: a 96-well plate is rejected for a membrane scan and accepted for single
      /// point.
      /// </summary>
      protected bool IsPlateFormatSupported(PlateDescriptor plateDescriptor)
      {
          bool isnormalPlatformat = !ReadTypeHelper.IsMembraneScanKind(ReadType);
          bool isMembraneScanPlateFormat = ReadTypeHelper.IsMembraneScanKind(ReadType) && plateDescriptor.NumberOfWells == 1;
          return isnormalPlatformat || isMembraneScanPlateFormat;
      }

      /// <summary>
      /// Sets the technique, then picks a compatible detection method from the source's
      /// wavelengths. The cartridge name is derived from that method's filter carriers with the
      /// serial number removed, so GetCompatibleMethod must return a method.
      /// </summary>
      private void SetMethodFromExtractedSettings(IMaxlineSettings maxlineSettings)
      {
          MeasureTech measTech = ((IMultimodeSettings)maxlineSettings).SelectedMethod;
          SetMethod(measTech);
          DetectMethod = ParadigmReader.GetCompatibleMethod(ExtractWavelengthSettings(maxlineSettings), measTech);
          SelectedCartridge = CartridgeNameAndSerialFromatter.RemoveSerialNumber(DetectMethod.FilterCarriers);
      }

      private void ExtractNonWavelengthSettings(IMaxlineSettings maxlineSettings)
      {
          // Replaces the plate chosen by ExtractPlateSettings. It takes the source plate when it
          // is a Paradigm plate descriptor and a default Paradigm plate otherwise.
          Plate = maxlineSettings.Plate as ParadigmPlateDescriptorSettings  ?? new ParadigmPlateDescriptorSettings();

          if (maxlineSettings.SensitivitySettings is ParadigmPMTSettings)
              ExtractSensitivitySettingsToCurrent(maxlineSettings.SensitivitySettings as ParadigmPMTSettings);

          // Sub-settings are cloned so the two settings objects do not share them. The source's
          // ReadAreaSettings, TimeBasedSettings and AutomixSettings are cloned without null
          // checks, so they must be present.
          ReadAreaSettings = (ReadAreaSettings)maxlineSettings.ReadAreaSettings.Clone();
          TimeBasedSettings = (TimeBasedSettings)maxlineSettings.TimeBasedSettings.Clone();
          // Refreshes the kinetic interval settings right after the time-based settings are
          // replaced.
          UpdateKineticIntervalSettings();

          if (maxlineSettings.PathCheckSettings != null)
              PathCheckSettings = (PathCheckSettings)maxlineSettings.PathCheckSettings.Clone();

          AutomixSettings = (AutomixSettings)maxlineSettings.AutomixSettings.Clone();

          if (maxlineSettings.MoreSettings is ParadigmMoreSettings)
              MoreSettings = (MoreSettings)((ParadigmMoreSettings)maxlineSettings.MoreSettings).Clone();
      }

      /// <summary>
      /// Rebuilds this reader's own sensitivity settings, enables fly mode and bottom reading on
      /// them, then copies the compatible values from the source.
      /// </summary>
      private void ExtractSensitivitySettingsToCurrent(ParadigmPMTSettings settingsToExtract)
      {
          UpdateSensitivitySettings();
          if (SensitivitySettings == null)
              return;
          var currentSettings = SensitivitySettings as ParadigmPMTSettings;
          currentSettings.SupportsFlyMode = true;
          currentSettings.IsReadFromBottomSupported = true;
          currentSettings.ExtractFromOtherSettings(settingsToExtract);
      }

      private void ExtractWavelengthSettingsToCurrent(IMaxlineSettings maxlineSettings)
      {
          // Builds a fresh model for the current technique, then overwrites its wavelengths with
          // the source's. An Emission2 of -1 in the source is stored as 0.
          UpdateWavelengthSettings();
          if (maxlineSettings.WavelengthSettings is ParadigmWavelengthSettings)
          {
              var paradigmWavelengthSettings = maxlineSettings.WavelengthSettings as ParadigmWavelengthSettings;
              //Test single wavelengthsettings
              if (WavelengthSettings is ParadigmWavelengthSettings)
              {
                  ((ParadigmWavelengthSettings) WavelengthSettings).Excitation = paradigmWavelengthSettings.Excitation;
                  ((ParadigmWavelengthSettings) WavelengthSettings).Emission = paradigmWavelengthSettings.Emission;
                  ((ParadigmWavelengthSettings) WavelengthSettings).Excitation2 = paradigmWavelengthSettings.Excitation2;
                  ((ParadigmWavelengthSettings) WavelengthSettings).Emission2 = (paradigmWavelengthSettings.Emission2 == -1) ? 
                      0 : paradigmWavelengthSettings.Emission2;
              }
              else if (WavelengthSettings is ParadigmTuneLumiWavelengthSettings)
              {
                  ((ParadigmTuneLumiWavelengthSettings) WavelengthSettings).LuminescenceWavelengths[0].IsAll =
                      paradigmWavelengthSettings.Emission == 0;
                  // For luminescence an emission of 0 means "all wavelengths", so only a positive
                  // emission is copied as a concrete wavelength.
                  if (paradigmWavelengthSettings.Emission > 0)
                      ((ParadigmTuneLumiWavelengthSettings) WavelengthSettings).LuminescenceWavelengths[0].Wavelength =
                          paradigmWavelengthSettings.Emission;
              }
          }
          else if(maxlineSettings.WavelengthSettings is Series1WavelengthSettings)
          {
              // A single-wavelength source feeds the first absorbance entry. The cast requires the
              // rebuilt model to be the Paradigm absorbance type.
              var settings = maxlineSettings.WavelengthSettings as Series1WavelengthSettings;
              ((ParadigmAbsorbanceWavelengthSettings) WavelengthSettings).WavelengthList[0].Wavelength = settings.Wavelength;
          }
      }

      /// <summary>
      /// Produces a neutral fixed-filter model used only to choose a compatible detection method. A
      /// single-wavelength source sets just the excitation. Any other source type returns default
      /// values.
      /// </summary>
      protected ParadigmWavelengthSettings ExtractWavelengthSettings(IMaxlineSettings maxlineSettings)
      {
          ParadigmWavelengthSettings paradigmWavelengthSettings = new ParadigmWavelengthSettings();
          if (maxlineSettings.WavelengthSettings is ParadigmWavelengthSettings)
          {
              var originalwavelengthSettings = maxlineSettings.WavelengthSettings as ParadigmWavelengthSettings;
              paradigmWavelengthSettings.Excitation = originalwavelengthSettings.Excitation;
              paradigmWavelengthSettings.Emission = originalwavelengthSettings.Emission;
              paradigmWavelengthSettings.Excitation2 = originalwavelengthSettings.Excitation2;
              paradigmWavelengthSettings.Emission2 = (originalwavelengthSettings.Emission2 == -1) ?
                  0 : originalwavelengthSettings.Emission2;
          }
          else if (maxlineSettings.WavelengthSettings is Series1WavelengthSettings)
          {
               var originalwavelengthSettings = maxlineSettings.WavelengthSettings as Series1WavelengthSettings;
              paradigmWavelengthSettings.Excitation = originalwavelengthSettings.Wavelength;
          }
          return paradigmWavelengthSettings;
      }

      /// <summary>
      /// A 1536-well plate allows only single point/kinetic reads. Any other size returns the full
      /// supported read type collection.
      /// </summary>
      public Collection<ReadType> GetSupportedReadTypesForWellSize(int wellSize)
      {
          Collection<ReadType> supportedReadTypes = new Collection<ReadType>();

          switch (wellSize)
          {
              case 1536:
                  // if 1536 well, the only valid read type is 'Single Point.'
                  supportedReadTypes.Add(SoftMaxPro.ReaderInterface.ReadType.SinglePointOrKinetic);
                  break;
              default:
                  supportedReadTypes.Clear();
                  supportedReadTypes = GetSupportedReadTypes();
                  break;
          }
        return supportedReadTypes;
      }

      /// <summary>
      /// Space-separated excitation values rounded to whole numbers, each followed by a space.
      /// Example: Excitation 485.4, Excitation2 0 and two spectral samples give "485 485 ". Tune
      /// models add the third and fourth excitation when there are more than 2 or 3 spectral
      /// samples. Any other model returns an empty string.
      /// </summary>
      public override string GetExcitationWavelength
      {
          get
          {
              string wl = "";
              if (mWavelengthSettings is ParadigmWavelengthSettings)
              {
                  ParadigmWavelengthSettings paradigmwl = mWavelengthSettings as ParadigmWavelengthSettings;
                  wl = paradigmwl.Excitation.ToString("0") + " ";
                  if (paradigmwl.NumberOfSpectralSamples > 1)
                      wl += (paradigmwl.Excitation2 == 0) ? paradigmwl.Excitation.ToString("0") + " " : paradigmwl.Excitation2.ToString("0") + " ";

                  if (mWavelengthSettings is ParadigmTuneWavelengthSettings)
                  {
                      ParadigmTuneWavelengthSettings paradigmTunewl = mWavelengthSettings as ParadigmTuneWavelengthSettings;
                      if (paradigmTunewl.NumberOfSpectralSamples > 2)
                          wl = wl + paradigmTunewl.Excitation3.ToString("0") + " ";

                      if (paradigmTunewl.NumberOfSpectralSamples > 3)
                          wl = wl + paradigmTunewl.Excitation4.ToString("0") + " ";
                  }
                  return wl;
              }
              return wl;
          }
      }

      /// <summary>
      /// This reader reports no installed path-check filters.
      /// </summary>
      public override Collection<double> GetInstalledPathCheckFilters()
      {
          return new Collection<double>();
      }

      /// <summary>
      /// Returns emission wavelengths in channel order. The second channel repeats the first when
      /// Emission2 is 0. Tune models add channels 3 and 4 by wavelength-pair count. Luminescence
      /// "all" is reported as a single 0. Non-spectrum absorbance lists every configured
      /// wavelength. Any other model gives an empty collection.
      /// </summary>
      public override Collection<double> GetWavelengths()
      {
          Collection<double> em = new Collection<double>();

          if (mWavelengthSettings is ParadigmWavelengthSettings)
          {
              ParadigmWavelengthSettings paradigmwl = mWavelengthSettings as ParadigmWavelengthSettings;
              em.Add(paradigmwl.Emission);
              if (paradigmwl.NumberOfSpectralSamples > 1)
                  em.Add((paradigmwl.Emission2 == 0) ? paradigmwl.Emission : paradigmwl.Emission2);

              if (mWavelengthSettings is ParadigmTuneWavelengthSettings)
              {
                  ParadigmTuneWavelengthSettings paradigmTunewl = mWavelengthSettings as ParadigmTuneWavelengthSettings;
                  if (paradigmTunewl.NrOfWavelengthPairs > 2)
                      em.Add(paradigmTunewl.Emission3);

                  if (paradigmTunewl.NrOfWavelengthPairs > 3)
                      em.Add(paradigmTunewl.Emission4);
              }
          }
          else if (mWavelengthSettings is ParadigmTuneLumiWavelengthSettings)
          {
              ParadigmTuneLumiWavelengthSettings paradigmTunewl = mWavelengthSettings as ParadigmTuneLumiWavelengthSettings;
              if(paradigmTunewl.IsAllWavelengths)
                  em.Add(0);
              else
              {
                  foreach (LuminescenceWavelength luminescenceWavelength in paradigmTunewl.LuminescenceWavelengths)
                  {
                      em.Add((luminescenceWavelength.IsAll) ? 0 : luminescenceWavelength.Wavelength);
                  }
              }
          }
          else if ( mWavelengthSettings is ParadigmAbsorbanceWavelengthSettings && ReadType != ReadType.Spectrum)
          {
              foreach (WavelengthObject wo in ((ParadigmAbsorbanceWavelengthSettings)mWavelengthSettings).WavelengthList)
              {
                  em.Add(wo.Wavelength);
              }
          }
          return em;
      }
      
      public override void DeserializeSpecialReaderItems(ISectionReader sectionReader)
      {
          // The stored string begins with the cartridge name, followed by "|key:value" segments as
          // written by SerializeSpecialReaderItems. Missing efficiencies become NaN and missing
          // strings become empty. Any exception, such as from a null string, is swallowed, and the
          // fields not reached keep their previous values.
          string cartInfo = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
          try
          {
              var selcartInfoArray = cartInfo.Split('|');
              SelectedCartridge = selcartInfoArray[0];
              _mRedEfficiency = GetCartridgeInfo(selcartInfoArray, "ERF");
              _mGreenEfficiency = GetCartridgeInfo(selcartInfoArray, "EGF");
              _mInstrumentGFactor = GetCartridgeInfo(selcartInfoArray, "GFactor");
              UsedMeasuringUnitSerialNumber = GetCartridgeInfoString(selcartInfoArray, "SerialNr");
              InjectorSerialNumber = GetCartridgeInfoString(selcartInfoArray, "InjectorSerialNumber");
              NumberOfInjectors = GetCartridgeInfoString(selcartInfoArray, "NumberOfInjectors");
              // InjectorCountProperties is always rebuilt with all four keys, even when their
              // values are empty, so it is never empty after a successful parse.
              InjectorCountProperties = "TubingVolumeCounter1:" + GetCartridgeInfoString(selcartInfoArray, "TubingVolumeCounter1");
              InjectorCountProperties += "|TubingVolumeCounter2:" + GetCartridgeInfoString(selcartInfoArray, "TubingVolumeCounter2");
              InjectorCountProperties += "|InjectorVolumeAdjusted1:" + GetCartridgeInfoString(selcartInfoArray, "InjectorVolumeAdjusted1");
              InjectorCountProperties += "|InjectorVolumeAdjusted2:" + GetCartridgeInfoString(selcartInfoArray, "InjectorVolumeAdjusted2");
          }
          catch { }
      }

      /// <summary>
      /// Parses with the invariant culture, for example "ERF:0.85" gives 0.85. It returns NaN when
      /// the key is missing or the text is not a number, which is why SerializeSpecialReaderItems
      /// skips NaN values.
      /// </summary>
      private static double GetCartridgeInfo(IEnumerable<string> selcartInfoArray, string key)
      {
          double res;
          if (Double.TryParse(GetCartridgeInfoString(selcartInfoArray, key), NumberStyles.Number, CultureInfo.InvariantCulture, out res))
              return res;
          return Double.NaN;
      }

      /// <summary>
      /// Returns the text between the first and second colon of the first entry that begins with
      /// the key, for example "SerialNr:123" gives "123". Matching is by prefix and the first match
      /// wins. Returns an empty string when no entry matches or an exception occurs.
      /// </summary>
      internal static string GetCartridgeInfoString(IEnumerable<string> selcartInfoArray, string key)
      {
          try
          {
              foreach (var entry in selcartInfoArray)
              {
                  if (entry.StartsWith(key))
                  {
                      var cVals = entry.Split(':');
                      if (cVals.Length > 1)
                          return cVals[1];
                  }
              }
          }
          catch (Exception) { }
          return "";
      }

      public override void SerializeSpecialReaderItems(ISectionWriter sectionWriter)
      {
          // Builds the counterpart of DeserializeSpecialReaderItems, for example
          // "TUNE|ERF:0.9|SerialNr:123". InjectorCountProperties already holds "key:value" pairs
          // and is appended as it is. The string is written under the item name
          // "SelectedCartridge".
          string cartInfo = SelectedCartridge;
          try
          {
              if (!Double.IsNaN(_mRedEfficiency))
                  cartInfo += "|ERF:" + _mRedEfficiency.ToString(CultureInfo.InvariantCulture);
              if (!Double.IsNaN(_mGreenEfficiency))
                  cartInfo += "|EGF:" + _mGreenEfficiency.ToString(CultureInfo.InvariantCulture);
              if (!Double.IsNaN(_mInstrumentGFactor))
                  cartInfo += "|GFactor:" + _mInstrumentGFactor.ToString(CultureInfo.InvariantCulture);
              if (!String.IsNullOrEmpty(UsedMeasuringUnitSerialNumber))
                  cartInfo += "|SerialNr:" + UsedMeasuringUnitSerialNumber;
              if (!String.IsNullOrEmpty(NumberOfInjectors))
                  cartInfo += "|NumberOfInjectors:" + NumberOfInjectors;
              if (!String.IsNullOrEmpty(InjectorSerialNumber))
                  cartInfo += "|InjectorSerialNumber:" + InjectorSerialNumber;
              if (!String.IsNullOrEmpty(InjectorCountProperties))
                  cartInfo += "|" + InjectorCountProperties;
          }
          catch { }

          SerializableObjectUtilities.WriteItem(sectionWriter, cartInfo, "SelectedCartridge");
      }

      /// <summary>
      /// Stores the reader model that GetSettingsViewModel and IsReadModelSimulated rely on.
      /// </summary>
      public void SetCurrentReaderModel(IParadigmReaderModel readerModel)
      {
          MParadigmReaderModel = readerModel;
      }

      public IParadigmReaderModel GetCurrentReaderModel()
      {
          return MParadigmReaderModel;
      }

      /// <summary>
      /// The view model receives both these settings and the current reader model, which may still
      /// be null.
      /// </summary>
      public override MaxlineSettingsPaneViewModel GetSettingsViewModel()
      {
          return new ParadigmSettingsPaneViewModel(this, MParadigmReaderModel);
      }

      /// <summary>
      /// Empty hook for derived settings to react after a wavelength optimization.
      /// </summary>
      public virtual void UpdateSettingsAfterWavelengthOptimization()
      {
      }

      /// <summary>
      /// Membrane scans use the membrane read-area object as their time-based settings and force a
      /// single-well plate, which matches IsPlateFormatSupported. Other read types use the base
      /// behavior.
      /// </summary>
      protected override void UpdateTimeBasedSettings()
      {
          if (ReadTypeHelper.IsMembraneScanKind(mReadType))
          {
              mTimeBasedSettings = new ParadigmMembraneReadAreaSettings();
              Plate = new ParadigmPlateDescriptorSettings(1);
          }
          else
              base.UpdateTimeBasedSettings();
      }

      /// <summary>
      /// After the read order changes, the read area settings are refreshed and the millisecond
      /// option is re-evaluated, since it depends on a Kinetic read order. Does nothing without
      /// Paradigm More Settings.
      /// </summary>
      public void SetReadOrder(ProcModes procModes)
      {
          var paradigmMoreSettings = MoreSettings as ParadigmMoreSettings;

          if (paradigmMoreSettings == null)
              return;

          paradigmMoreSettings.ReadOrder = procModes;

          UpdateReadAreaSettings();
          UpdateMilliSecondTimeIntervalFlag();
      }

      public virtual bool IsOfflineReadCapable()
      {
          return false;
      }

       public virtual IZoomWellControl GetZoomWellControl(IPlateInfo info)
      {
          return null;
      }

       public virtual bool IsZoomWellControlAvailable()
      {
          return false;
      }

      /// <summary>
      /// Only membrane scans require saving before a data operation.
      /// </summary>
      public virtual bool IsSaveBeforeDataOperationRequired()
      {
          if(ReadType == ReadType.MembraneScan)
              return true;
          return false;
      }

      public virtual bool IsMeasurementListAvailable()
      {
          return false;
      }

      public virtual IEnumerable<IReaderAccessorProperties> Measurements()
      {
          return null;
      }

      public virtual string MeasurementChoiceLabelName()
      {
          return string.Empty;
      }

      /// <summary>
      /// The data operations object is chosen by the current read type.
      /// </summary>
      public virtual IReaderDataOperations GetReaderDataOperationsInterface()
         {
         return ReaderDataOperationsFactory.Generate(ReadType);
         }

       public virtual IExternalOperations GetPlateDataOperations()
      {
          return null;
      }

      /// <summary>
      /// If plate is not used for read e.g. Membranescan, the userinterface is different in Run Panel
      /// for title and used plate display.
      /// </summary>
      /// <returns></returns>
      public virtual bool IsPlateUsedForRead()
      {
          return true;
      }

      /// <summary>
      /// HasExternalData returns whether the read type interacts with external data.
      /// </summary>
      /// <returns>true for MembraneScan</returns>
      public virtual bool HasExternalData()
      {
          // Only membrane scans work with external data. DefaultExternalDataId supplies their
          // operation id.
          if(ReadType == ReadType.MembraneScan)
              return true;
          return false;
      }

      /// <summary>
      /// IsBigExternalDataUsed returns false
      /// </summary>
      /// <returns></returns>
      public virtual bool IsBigExternalDataUsed()
      {
          return false;
      }

      /// <summary>
      /// DefaultExternalDataId retruns id for default external operation used by read type 
      /// in settings, otherwise null
      /// </summary>
      /// <returns></returns>
      public virtual string DefaultExternalDataId()
      {
          if (ReadType == ReadType.MembraneScan)
              return "ParadigmPlugIn.MembraneData";
          return null;
      }

      public IExternalDataOperationSettings ExternalDataOperationSettings
      {
          get { return mExternalDataOperationSettings; }
      }

      /// <summary>
      /// Adds the baseline reads of every used injector to the base time-sample count. Example:
      /// base 10, with used injectors having 2 and 3 baseline reads, gives 15.
      /// </summary>
      public override int NumberOfTimeSamples
      {
          get
          {
              var numberOfTimeSamples = base.NumberOfTimeSamples;
              if (Fluidics != null && Fluidics.IsUsed)
                  numberOfTimeSamples += Fluidics.Settings.Where(fluidic => fluidic.IsUsed).Sum(fluidic => fluidic.NumberOfBaselineReads);
              return numberOfTimeSamples;
          }
      }

      /// <summary>
      /// Adds one sample less than the number of used injectors that have a positive integration
      /// time. Example: base 1 with two such injectors gives 2, and one injector adds nothing.
      /// </summary>
      public override int NumberOfSpectralSamples
      {
          get
          {
              int numberSpectrumSamples = base.NumberOfSpectralSamples;
              if ((Fluidics == null) || (!Fluidics.IsUsed))
                  return numberSpectrumSamples;
              
              int numUsedFluidics = Fluidics.Settings.Count(fluidic => fluidic.IsUsed && fluidic.IntegrationTime > 0);
              return numberSpectrumSamples + ((numUsedFluidics > 0) ? (numUsedFluidics - 1) : 0); // Add 1 - 2 samples for full integration time after each injection
          }
      }


      public IFluidicsSettings Fluidics
      {
          // Never returns null. Default fluidics settings are created on first access.
          get
          {
              // lazy instantiation of mFluidicsSettings.
              if (mFluidicsSettings == null)
                  mFluidicsSettings = FluidicsSettings.CreateFluidicsSettings();
              return mFluidicsSettings;
          }
      }

      /// <summary>
      /// Both methods forward to the external data operation settings, keyed by operation id.
      /// </summary>
      public virtual string GetParametersForExternalOperation(string operationId)
      {
          return mExternalDataOperationSettings.GetParametersForExternalOperation(operationId);
        }

      public virtual void SetParametersForExternalOperation(string operationId, string operationParameters)
        {
         mExternalDataOperationSettings.SetParametersForExternalOperation(operationId, operationParameters);
        }

     /// <summary>
     /// Writes the base data, then the external operation settings, then the fluidics settings.
     /// Deserialize reads them back in that order.
     /// </summary>
     public override void Serialize(ISectionWriter sectionWriter)
      {
         base.Serialize(sectionWriter);
         SerializableObjectUtilities.WriteItem(sectionWriter, mExternalDataOperationSettings,
               ExternalDataOperationSettingsName);
         SerializableObjectUtilities.WriteItem(sectionWriter, mFluidicsSettings,
               "FluidicsSettings");
         
      }

      public override bool Deserialize(ISectionReader sectionReader)
      {
         // External operation data is optional, so data without that section keeps the base
         // result. When the section exists, the element read depends on whether the base
         // deserialization succeeded, and the method then returns true.
         bool result = base.Deserialize(sectionReader);

         long nextSectionPosition;
         IElement element = sectionReader.GetElement(ExternalDataOperationSettingsName, 0, out nextSectionPosition);
         // The section is used only when its element type value is 5120. Otherwise the base result
         // is returned unchanged.
         if (element == null || (int)element.Type != 5120)
         {
            // if not existing return the base result for backward compability
            return result;
         }

         IElement elementToDeserialize = result ? sectionReader.GetNext() : sectionReader.GetFirst();
         mExternalDataOperationSettings.Deserialize(elementToDeserialize.ReadSection());

         // Fluidics settings are read only when the section object's version is above 60501.
         // Lower-version data keeps the current fluidics settings.
         if (sectionReader.GetSectionObject().Version > 60501)
         {
             mFluidicsSettings = SerializableObjectUtilities.ReadItem<FluidicsSettings>(sectionReader.GetNext());
         }

         return true;
      }

   }
}
