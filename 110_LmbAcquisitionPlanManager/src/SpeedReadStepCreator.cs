/*
 * Builds the Speed Read step from the paradigm's speed-read settings through the shared
 * UniversalStepCreator path, and keeps the step's icon in line with whether speed read is enabled.
 * CreateStep stores the paradigm settings before delegating. This order matters because the base
 * class asks GetHelpProvider for a help provider while building the summary, and that provider
 * needs those settings. Deleting the step turns speed read off; dummy steps are not supported.
 */
using System;
using Apex.Extensibility.Interfaces;
using AcquisitionPlanLib;
using LmbAcquisitionPlanManager.Properties;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using System.Diagnostics.CodeAnalysis;

namespace LmbAcquisitionPlanManager
{
  /// <summary>
  /// Creates a Speed Read step when requested, removes a dependency of
  /// LmbAcquisitionPlanManager on SoftMaxPro
  /// </summary>
  internal class SpeedReadStepCreator : UniversalStepCreator, IStepCreator
  {
    #region Fields
    /// <summary>
    /// Set by CreateStep and read by GetHelpProvider; null until the first CreateStep call.
    /// </summary>
    private ISMPReaderSettings mSettings;
    private const string DisplayName = "Speed Read";
    #endregion

    #region Methods
    /// <summary>
    /// Generates a SpeedReadStepCreator
    /// </summary>
    internal static IStepCreator Generate(ISettingsPaneViewModelWrapper paneViewModel)
    {
      if (paneViewModel == null)
      {
        throw new ArgumentNullException("paneViewModel");
      }
      return new SpeedReadStepCreator(paneViewModel);
    }

    private SpeedReadStepCreator(ISettingsPaneViewModelWrapper paneViewModel)
      : base(paneViewModel)
    {
    }

    /// <summary>
    /// Creates a step
    /// </summary>
    public IAcquisitionPlanStep CreateStep(IParadigmSettings paradigmSettings, bool viewOnly, AcquisitionPlanStepCreateArgs properties = null)
    {
      mSettings = paradigmSettings;

      // Null speed-read settings count as off, so the icon name ends in "_Off" unless the settings
      // exist with SpeedReadEnabled true.
      string suffix = paradigmSettings.SpeedReadSettings == null
                        ? "_Off"
                        : paradigmSettings.SpeedReadSettings.SpeedReadEnabled ? "_On" : "_Off";
      return CreateStepWithDisplayableSummary(DisplayName,
                                       paradigmSettings.SpeedReadSettings, Resources.Icon_SpeedRead + suffix);
    }

    /// <summary>
    /// Creates a dummy step
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1801:AvoidUnusedParameters")]
    public IAcquisitionPlanStep CreateDummyStep(string readModeName, MeasureTech readMode, string readType, CartridgeTypeObject cartridge)
    {
      // Callers asking for a placeholder Speed Read step always get NotSupportedException.
      throw new NotSupportedException();
    }

    #endregion

    protected override IStepHelpProvider GetHelpProvider()
    {
      return new ReaderSettingsHelpProvider(ReaderSettingsTabType.SpeedRead, mSettings);
    }

    protected override void StepSettingsOnDeleted(object sender, StepAddedDeleteEventArgs stepAddedChangedEventArgs)
    {
      // The base call detaches this handler before speed read is switched off on the stored
      // setting.
      base.StepSettingsOnDeleted(sender, stepAddedChangedEventArgs);

      if (DisplayableSetting is SpeedReadSettings)
      {
           (DisplayableSetting as SpeedReadSettings).SpeedReadEnabled = false;
      }
    }

    protected override void StepSettingsOnChanged(object sender, EventArgs stepAddedChangedEventArgs)
    {
      base.StepSettingsOnChanged(sender, stepAddedChangedEventArgs);

      if (DisplayableSetting is SpeedReadSettings)
      {
          // No step has been built yet, for example when the Speed Read navigation object was not
          // found, so there is no icon to update.
          if (mStepWithDisplayableSummary == null)
          {
              return;
          }
          // The icon is picked again on every change, so toggling SpeedReadEnabled swaps the
          // button between the on and off images.
          var resourceIconName = "Icon_SpeedRead_On";

          if(!(DisplayableSetting as SpeedReadSettings).SpeedReadEnabled)
              resourceIconName = "Icon_SpeedRead_Off";

          mStepWithDisplayableSummary.ButtonElement.Icon = IconProvider.GetOtherThanAcqIcon(resourceIconName);
      }
    }

  }

}
