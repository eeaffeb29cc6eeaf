/*
 * A wavelength choice for transmitted light. It shows a warning as its error text when it is
 * selected while the reader, as reported by the supplied delegate, does not support transmitted
 * light.
 */
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.LMBPlugIn.Settings;
using System;
using System.Windows.Media;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    public class TransmittedLightChoiceViewModel : WavelengthChoiceViewModel
    {
        public TransmittedLightChoiceViewModel(IWavelengthChoice wavelengthChoice, Func<bool> isTransmittedLightSupportedDelegate)
            :base(wavelengthChoice)
        {
            mIsTransmittedLightSupportedDelegate = isTransmittedLightSupportedDelegate;
        }

        public static string TLDisplayText
        {
            get { return Resources.TransmittedLightText; }
        }

        public static Brush TransmittedLightLabelBrush
        {
            get { return Brushes.Black; }
        }

        protected override void OnIsSelectedChanged()
        {
            base.OnIsSelectedChanged();
            // The label brush is constant, but it is notified again on each selection change so
            // that bindings re-read it.
            OnPropertyChanged(() => TransmittedLightLabelBrush);
        }

        protected override string GetErrorText()
        {
            // The delegate is invoked on every read of ErrorText, so the answer follows the
            // reader's current support.
            var isTransmittedLightSupportedForReader = mIsTransmittedLightSupportedDelegate.Invoke();
            // The warning appears only when this choice is selected and support is false. An
            // unselected choice, or a supported reader, gives empty text.
            if (IsSelected == false || isTransmittedLightSupportedForReader == true)
            {
                return string.Empty;
            }
            return Resources.TransmittedLightSwitchedWarningLabel;
        }

        private readonly Func<bool> mIsTransmittedLightSupportedDelegate;
    }
}
