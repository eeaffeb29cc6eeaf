/*
 * Builds shake steps for an acquisition plan. GetShakeSettings picks the settings that apply: a
 * post-inject shake for the injector at the stored index, the interval shake for kinetic steps, or
 * the shake before the first read. CreateStep wraps those settings in a view model, UI, summary
 * and plan-step settings, then returns the step. No settings, an InvalidOperationException or an
 * ArgumentNullException yields null instead. The last built plan-step settings and shake settings
 * are kept so the delete handler can reset that shake.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Apex.Extensibility.Interfaces;
using LmbAcquisitionPlanManager.Settings;
using LmbAcquisitionPlanManager.SettingsUI;
using LmbAcquisitionPlanManager.SettingsViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.Readers;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Readers.SettingsUI;
using LmbAcquisitionPlanManager.Properties;
using AcquisitionPlanLib;
using System.ComponentModel;

namespace LmbAcquisitionPlanManager
{
    internal class ShakeStepCreator : IStepCreator
    {
        private readonly ISettingsPaneViewModelWrapper mPaneViewModel;
        private LmbAcquisitionPlanStepSettings mPlanStepSettings;
        private const string ShakeName = "Shake";
        private IShakeSettings mShakeSettings;
        /// <summary>
        /// Position in the paradigm's fluidics settings list used for post-inject shakes; it must
        /// be in range when a post-inject step is requested.
        /// </summary>
        private readonly int mIndex;
        private readonly bool mKineticShake;

        internal static IStepCreator Generate(ISettingsPaneViewModelWrapper paneViewModel, int index, bool kineticShake = false)
        {
            if (paneViewModel == null)
            {
                throw new ArgumentNullException("paneViewModel");
            }                
            return new ShakeStepCreator(paneViewModel, index, kineticShake);
        }

        private ShakeStepCreator(ISettingsPaneViewModelWrapper paneViewModel, int index, bool kineticShake)
        {
            mPaneViewModel = paneViewModel;
            mIndex = index;
            mKineticShake = kineticShake;
        }

        public IAcquisitionPlanStep CreateStep(IParadigmSettings paradigmSettings, bool viewOnly, AcquisitionPlanStepCreateArgs properties)
        {
            try
            {
                string displayName;
                var shakeSettings = GetShakeSettings(paradigmSettings, viewOnly, mKineticShake, properties, out displayName);
                // No settings means no shake applies, so no UI or step is built.
                if (shakeSettings == null)
                {
                    return null;
                }
                var settingsUi = new ParadigmShakeSettingsUi(new ShakeSettingsViewModel(shakeSettings, mPaneViewModel));
                var bitmap = IconProvider.GetOtherThanAcqIcon(Resources.Icon_Shake);
                // Only kinetic shakes get step help text; other shakes pass null to the help
                // provider.
                var stepHelp = mKineticShake ? Resources.StepHelp_KineticShake : null;
                var helpProvider = new ReaderSettingsHelpProvider(ReaderSettingsTabType.Automix, paradigmSettings, stepHelp);
                IStepSummary stepSummary = DisplayableSettingsStepSummary.Generate(shakeSettings as IDisplayableSetting, settingsUi, mPaneViewModel.NotifyPropertyChanged, string.Empty, helpProvider);
                mPlanStepSettings = new LmbAcquisitionPlanStepSettings(settingsUi, stepSummary, shakeSettings as IDisplayableSetting, mPaneViewModel.NotifyPropertyChanged, false);
                HookEvents();               
               
                mShakeSettings = shakeSettings;
                mPlanStepSettings.OnDeleted += PlanStepSettingsOnDeleted;
                // The navigation object's display name is both the step name and its tooltip.
                var name = displayName;
                return StepUtility.CreateAcquisitionPlanStep(bitmap, name, name, mPlanStepSettings);
            }
            catch (InvalidOperationException err) // this might happen when we're creating the step2. In that case we don't want to create any steps
            {
                Trace.WriteLine(err.Message);
            }
            catch (ArgumentNullException err)     // this might happen when we're creating the step2. In that case we don't want to create any steps
            {
                Trace.WriteLine(err.Message);
            }
            return null;
        }

        /// <summary>
        /// Detaches itself and resets the shared shake to duration 5 and unselected, so the removed
        /// step's shake is switched off in the paradigm settings.
        /// </summary>
        private void PlanStepSettingsOnDeleted(object sender, StepAddedDeleteEventArgs e)
        {
            mPlanStepSettings.OnDeleted -= PlanStepSettingsOnDeleted;
            mShakeSettings.Duration = 5;
            mShakeSettings.IsSelected = false;
        }

        /// <summary>
        /// Placeholder step named "Shake" with the delay icon, no settings UI, an empty summary and
        /// no displayable setting; the read mode arguments are unused.
        /// </summary>
        public IAcquisitionPlanStep CreateDummyStep(string readModeName, MeasureTech readMode, string readType,
            CartridgeTypeObject cartridge)
        {
            return StepUtility.CreateAcquisitionPlanStep(IconProvider.GetOtherThanAcqIcon(Resources.Icon_Delay), ShakeName, ShakeName,
                 new LmbAcquisitionPlanStepSettings(null, NonDisplayableStepSummary.Generate(string.Empty), null, null, false));
        }

        private void HookEvents()
        {
            mPlanStepSettings.OnDeleted += PlanStepSettingsOnDeleted;
        }

        /// <summary>
        /// Precedence runs in this order: no "Shake" navigation object returns null with an empty
        /// name; then a post-inject match from the properties; then the interval shake for kinetic
        /// requests; then the before-first-read shake, returned only if it is selected.
        /// </summary>
        private IShakeSettings GetShakeSettings(IParadigmSettings paradigmSettings, bool viewOnly, bool isKinetic, AcquisitionPlanStepCreateArgs stepProperties, out string displayName)
        {
            displayName = string.Empty;
            NavigationObject navigationObject = mPaneViewModel.GetNavigationObject(ShakeName);
            if (navigationObject == null) //No shake available for readMode.
            {
                return null;
            }
            displayName = navigationObject.DisplayName;

            if (stepProperties != null)
            {
                var fromProperties = GetSettingsFromProperties(paradigmSettings, stepProperties.Properties);
                if (fromProperties != null)
                {
                    // An editable step turns the post-inject shake on; in view-only mode, its
                    // stored selection decides whether the step exists at all.
                    if (!viewOnly)
                    {
                        fromProperties.IsSelected = true;
                    }

                    return fromProperties.IsSelected ? fromProperties : null; // so the shake itself doesn't exist if nothing is selected
                }
            }

            if (isKinetic)
            {
                return ShakeSettingsWrapper.ShakeSettingsHelper.GetIntervalShakeSettingsFromSettings(paradigmSettings);
            }
            else if (!viewOnly)
            {
                // An editable non-kinetic step switches the before-first-read shake on and raises
                // any duration below 1 to 5: 0 or 0.5 become 5, while 2 stays 2.
                paradigmSettings.AutomixSettings.BeforeFirstReadSelected = true;
                if (paradigmSettings.AutomixSettings.BeforeFirstReadDuration < 1)
                {
                    paradigmSettings.AutomixSettings.BeforeFirstReadDuration = 5;
                }
            }

            // A request of type PostInject never falls through to the before-first-read shake.
            if (stepProperties != null &&
                    stepProperties.Properties.Any(p => p.Name == "ShakeType" && p.ObjectValue.ToString() == "PostInject"))
            {
                return null;
            }

            return paradigmSettings.AutomixSettings.BeforeFirstReadSelected ? ShakeSettingsWrapper.ShakeSettingsHelper.GetPreShakeSettingsFromSettings(paradigmSettings) : null;
        }

        private IShakeSettings GetSettingsFromProperties(IParadigmSettings paradigmSettings,
            IEnumerable<IAcquisitionPlanStepProperty> properties)
        {
            if (properties == null)
            {
                return null;
            }
            // Any ShakeType other than "PostInject" returns null, so the caller tries the other
            // shake sources.
            var type = properties.GetPropertyByName("ShakeType").ObjectValue.ToString();
            if (type == "PostInject")
            {                
                var shakeSettings =
                    paradigmSettings.Fluidics.Settings.ElementAt(mIndex).Shake;    
                // Settings without modes are replaced by a new unselected wrapper with zero
                // duration, built over fresh automix settings and not written back to the fluidics
                // list.
                if (shakeSettings.Modes == null)
                {
                    shakeSettings =
                        new ShakeSettingsWrapper(new ParadigmAutomixSettings())
                        {
                            Duration = 0,
                            IsSelected = false
                        };
                }

                ShakeSettingsWrapper.ShakeSettingsHelper.CheckShakeMode(paradigmSettings, shakeSettings as ShakeSettingsWrapper);

                // Defaults apply unless SetDefaults reads exactly "False", so "True" or even
                // "false" apply them. The defaults are: selected, duration 3, Linear mode when
                // offered (else Orbital), and Medium intensity.
                if (!properties.GetPropertyByName("SetDefaults").ObjectValue.ToString().Equals("False"))
                {                    
                    shakeSettings.IsSelected = true;
                    shakeSettings.Duration = 3;
                    shakeSettings.SelectedMode = shakeSettings.Modes.Contains(Mode.Linear) ? Mode.Linear : Mode.Orbital;
                    shakeSettings.SelectedIntensity = Intensity.Medium;                    
                }
                return shakeSettings;
            }
            else
            {
                return null;
            }
        }
    }
}
