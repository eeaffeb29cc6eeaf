/*
 * Holds three display options as live parameters and keeps them in step with a persisted
 * UiComponentSettings object. The constructor creates the settings and the three parameters, each
 * defaulting to false. Initialize creates a panels parameter suite and loads the stored settings
 * into Settings. ApplyConfiguration copies stored values into the live parameters, publishing a
 * global event only when hardware acceleration changes. UpdateConfiguration copies the other way,
 * and Shutdown destroys the panels suite and marks the component inactive.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using BelleRo.Globals;
using BelleRo.PersistentStorage;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Reviewed. Suppression is OK here.")]
    public class UiComponent : ParameterSuite, ILogicComponent
    {
        #region Fields
        /// <summary>
        /// Null until Initialize creates it; Shutdown passes it by reference to be destroyed.
        /// </summary>
        private ParameterSuite _panelsParameters;
        #endregion

        public string UniqueId
        {
            get
            {
                // A fixed identifier, the same for every instance.
                return "BelleRoComponent.Ui";
            }
        }

        /// <summary>
        /// False until Initialize completes, and set back to false by Shutdown.
        /// </summary>
        public bool IsComponentActive { get; private set; }
        #region ILogicComponent Members

        /// <summary>
        /// Returns the same Settings object that ApplyConfiguration reads and UpdateConfiguration
        /// writes.
        /// </summary>
        public ParameterSuite ConfigurationSettings
        {
            get
            {
                return Settings;
            }
        }

        public string ConfigurationSettingsPropertyName
        {
            get { return "UiConfiguration"; }
        }
        #endregion

        #region Properties
        public ValueParameter<bool> IsImageStatusInformationDisplayed { get; private set; }

        public ValueParameter<bool> IsMemoryUsageInformationDisplayed { get; private set; }

        public ValueParameter<bool> IsHardwareAccelerationEnabled { get; private set; }

        #endregion

        public void Initialize(CompositionContainer container)
        {
            _InitializePanelParameterCollection();

            //// Load stored settings
            UemStorage.LoadAndTrackConfiguration(Settings, true);
            // Called only after the stored values have been loaded into Settings.
            Settings.UpdateDoNotDisplayLicenseOnStartup();

            IsComponentActive = true;
        }

        public void ApplyConfiguration()
        {
            // The two information flags are copied without any change check and raise no event.
            IsImageStatusInformationDisplayed.SetValue(Settings.IsImageStatusInformationDisplayed.GetValue());
            IsMemoryUsageInformationDisplayed.SetValue(Settings.IsMemoryUsageInformationDisplayed.GetValue());

            // The event fires only on a real change. For example, if the live value is false and
            // the stored value is true, the live value becomes true and the event carries true. If
            // they are equal, nothing is published, so repeated applies do not re-publish.
            if (IsHardwareAccelerationEnabled.GetValue() != Settings.IsHardwareAccelerationEnabled.GetValue())
            {
                //// Update value
                IsHardwareAccelerationEnabled.SetValue(Settings.IsHardwareAccelerationEnabled.GetValue());

                // Publish the changed hardware acceleration option
                var newParameters = new ToggleHardwareAccelerationOptionParameters(IsHardwareAccelerationEnabled.GetValue());
                GlobalEvents.Publish<ToggleHardwareAccelerationOption, ToggleHardwareAccelerationOptionParameters>(newParameters);
            }
        }

        public void UpdateConfiguration()
        {
            // This is the reverse of ApplyConfiguration: all three live values are written to
            // Settings unconditionally, and no event is published.
            Settings.IsImageStatusInformationDisplayed.SetValue(IsImageStatusInformationDisplayed.GetValue());
            Settings.IsMemoryUsageInformationDisplayed.SetValue(IsMemoryUsageInformationDisplayed.GetValue());
            Settings.IsHardwareAccelerationEnabled.SetValue(IsHardwareAccelerationEnabled.GetValue());
        }

        #region IApplicationState Members
        public void Shutdown()
        {
            // Tears down the suite created in Initialize; calling this before Initialize passes a
            // null field.
            ApplicationParameterSuite.Destroy(ref _panelsParameters);
            IsComponentActive = false;
        }
        #endregion

        public void PostInitialize()
        {
            // Do nothing
        }

        public void PreShutdown()
        {
        }

        /// <summary>
        /// Settings is created before the parameters so the settings object exists as soon as
        /// construction ends.
        /// </summary>
        public UiComponent()
            : base("UiComponent")
        {
            Settings = new UiComponentSettings();

            // Each parameter is registered on this suite with a name key, display strings and a
            // false default. Because hardware acceleration starts false, the first
            // ApplyConfiguration publishes only if the stored value is true.
            IsImageStatusInformationDisplayed = ValueParameter<bool>.Create(
                this,
                "IsImageStatusInformationDisplayed",
                UserStrings.IsImageStatusInformationDisplayedDisplayName,
                UserStrings.IsImageStatusInformationDisplayedDescription,
                false);

            IsMemoryUsageInformationDisplayed = ValueParameter<bool>.Create(
                this,
                "IsMemoryUsageInformationDisplayed",
                UserStrings.IsMemoryUsageInformationDisplayedDisplayName,
                UserStrings.IsMemoryUsageInformationDisplayedDescription,
                false);

            IsHardwareAccelerationEnabled = ValueParameter<bool>.Create(
                this,
                "IsHardwareAccelerationEnabled",
                UserStrings.IsHardwareAccelerationEnabledDisplayName,
                UserStrings.IsHardwareAccelerationEnabledDescription,
                false);
        }

        public UiComponentSettings Settings { get; private set; }

        /// <summary>
        /// Called only from Initialize.
        /// </summary>
        private void _InitializePanelParameterCollection()
        {
            // Create "Panels" parameters suite
            _panelsParameters = ApplicationParameterSuite.Create("UiPanels");
        }
    }
}
