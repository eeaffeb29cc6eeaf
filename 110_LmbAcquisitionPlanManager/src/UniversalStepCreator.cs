/*
 * Base for step creators whose step is built from one navigation object of the settings pane and
 * one displayable setting. CreateStepWithDisplayableSummary creates the pane's user control, a
 * summary and the step settings. It subscribes to their change and delete events, then keeps the
 * resulting step and setting for subclasses. Each call replaces whatever an earlier call stored.
 */
using System;
using System.Text;
using System.Windows.Controls;
using AcquisitionPlanLib;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;

namespace LmbAcquisitionPlanManager
{
  /// <summary>
  /// Helps create steps
  /// </summary>
  internal abstract class UniversalStepCreator
  {
    #region Fields
    protected readonly ISettingsPaneViewModelWrapper PaneViewModel;
    /// <summary>
    /// Null until a step has been built; subclasses check it before touching the step's button.
    /// </summary>
    protected AcquisitionPlanStep mStepWithDisplayableSummary;
    private IStepSettings mStepSettings;
    private IDisplayableSetting mDisplayableSetting;
    #endregion

    #region Methods
    /// <summary>
    /// Constructor
    /// </summary>
    protected UniversalStepCreator(ISettingsPaneViewModelWrapper paneViewModel)
    {
      PaneViewModel = paneViewModel;
    }
    /// <summary>
    /// Common method for creating a step
    /// </summary>
    /// <param name="displayName">Name to display</param>
    /// <param name="displayableSetting">Displayable setting</param>
    /// <param name="iconName">Icon</param>
    /// <param name="addToSummaryAction">Action to take when generating summary string</param>
    protected IAcquisitionPlanStep CreateStepWithDisplayableSummary(string displayName, IDisplayableSetting displayableSetting,
        string iconName, Action<IDisplayableSetting, StringBuilder> addToSummaryAction = null)
    {
      // With no navigation object under this display name, no step, settings or subscription is
      // created and null is returned.
      var navigationObject = PaneViewModel.GetNavigationObject(displayName);
      if (navigationObject == null)
      {
        return null;
      }

      // The navigation object's Tag gives the control type, which is built with the pane's wrapped
      // object as its constructor argument.
      var displayControl = StepUtility.CreateUserControlInstance(navigationObject.Tag, PaneViewModel.WrappedObject);

      var stepSummary = DisplayableSettingsStepSummary.Generate(
          displayableSetting, displayControl as ISettingsUserControl,
          PaneViewModel.NotifyPropertyChanged, string.Empty, GetHelpProvider(), addToSummaryAction);

      // Display names containing "PMT" set the final flag of the step settings.
      mStepSettings = new LmbAcquisitionPlanStepSettings(displayControl, stepSummary, displayableSetting,PaneViewModel.NotifyPropertyChanged, 
          displayName.Contains("PMT"));

      mStepSettings.OnChanged += StepSettingsOnChanged;
      // Only OnDeleted is detached again, in StepSettingsOnDeleted; OnChanged stays subscribed
      // after deletion.
      mStepSettings.OnDeleted += StepSettingsOnDeleted;
      mDisplayableSetting = displayableSetting;

      mStepWithDisplayableSummary = StepUtility.CreateAcquisitionPlanStep(
          iconName, navigationObject.DisplayName,
          navigationObject.DisplayName, mStepSettings, null);
      return mStepWithDisplayableSummary;
    }

    protected abstract IStepHelpProvider GetHelpProvider();

    protected virtual void  StepSettingsOnDeleted(object sender, StepAddedDeleteEventArgs stepAddedChangedEventArgs)
    {
      if (mStepSettings != null)
      {
        mStepSettings.OnDeleted -= StepSettingsOnDeleted;
      }
    }

    protected virtual void StepSettingsOnChanged(object sender, EventArgs eventArgs)
    {
    }

    protected IDisplayableSetting DisplayableSetting { get { return mDisplayableSetting; } }
    #endregion
  }
}
