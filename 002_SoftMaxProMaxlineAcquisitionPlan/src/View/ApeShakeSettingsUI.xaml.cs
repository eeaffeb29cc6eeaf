/*
 * Binds one text box to a shake duration on the shared automix settings and checks the entry
 * against that mode's integer range. The constructor uses the shake mode to pick both the bound
 * property and its limits. IsUserControlInErrorState then reports the box's validation state.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.View
{
    /// <summary>
    /// Edits the shake duration of one shake mode: before the first read, or between kinetic reads.
    /// </summary>
    public sealed partial class ApeShakeSettingsUI : ISettingsUserControl
    {
        public ApeShakeSettingsUI(IMaxlineSettingsEditorViewModel settingsModel, ShakeMode shakeMode)
        {
            InitializeComponent();

            // Any mode other than BetweenRead uses the before-first-read property and limits.
            var isBetweenRead = shakeMode == ShakeMode.BetweenRead;
            var validator = new IntegerRangeValidationRule
            {
                MinimumValue = (isBetweenRead ? KineticAutomixSettings.BetweenReadsMinimum : AutomixSettings.BeforeFirstReadMinimum).ToString(CultureInfo.CurrentCulture),
                MaximumValue = (isBetweenRead ? KineticAutomixSettings.BetweenReadsMaximum : AutomixSettings.BeforeFirstReadMaximum).ToString(CultureInfo.CurrentCulture)
            };
            // PropertyChanged pushes each keystroke to the settings, so validation runs as the
            // user types rather than when focus leaves.
            var binding = new Binding(isBetweenRead ? "BetweenReadsDuration" : "BeforeFirstReadDuration")
            {
                Source = settingsModel.Settings.AutomixSettings,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            binding.ValidationRules.Add(validator);
            mTextDuration.SetBinding(TextBox.TextProperty, binding);
        }

        public bool IsUserControlInErrorState(out string errorString)
        {
            // No message is supplied, so callers receive only the flag.
            errorString = string.Empty;
            return Validation.GetHasError(mTextDuration);
        }

        public void Dispose()
        {
        }
    }
}
