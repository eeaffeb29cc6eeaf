using System.Globalization;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;

namespace SoftMaxPro.ReadersFlex3.MaxlineUI
{
    /// <summary>
    /// Mediates between the temperature dialog and an ITemperatureControl reader. The constructor
    /// reads the allowed range first and then the current setpoint, and that setpoint also decides
    /// whether control starts on. Each TargetTemperature assignment rechecks
    /// IsTargetTemperatureValid against the range. SetTemperature sends the target, or 0 when
    /// control is off, but only if the reader accepts the parameters.
    /// </summary>
    public class MaxlineTemperatureControlViewModel : NotifyPropertyChanged
    {
        private readonly ITemperatureControl mReader;
        private bool mIsTemperatureControlOn;
        private double mTargetTemperature;
        private bool mIsValidTemperature;
        private double mMaximumTemperature;
        private double mMinimumTemperature;

        public MaxlineTemperatureControlViewModel(ITemperatureControl reader)
        {
            mReader = reader;
            RefreshMaximumAndMinimumTemperaturesFromReader();
            // The value is assigned to the field rather than the property, so
            // IsTargetTemperatureValid stays false until the first TargetTemperature assignment.
            mTargetTemperature = GetTargetTemperatureFromReader();
        }

        public bool IsTemperatureButtonEnabled
        {
            get { return mReader.CanSetTemperature(); }
        }

        public bool IsTargetTemperatureValid
        {
            get { return mIsValidTemperature; }
            set
            {
                mIsValidTemperature = value;
                OnPropertyChanged("IsTargetTemperatureValid");
            }
        }

        public bool IsTemperatureControlOn
        {
            get { return mIsTemperatureControlOn; }
            set
            {
                mIsTemperatureControlOn = value;
                OnPropertyChanged("IsTemperatureControlOn");
            }
        }

        public double TargetTemperature
        {
            get { return mTargetTemperature; }
            set
            {
                mTargetTemperature = value;
                // Only IsTargetTemperatureValid raises a change notification here; the value is
                // formatted and reparsed with the current culture in order to check it.
                IsTargetTemperatureValid = IsValidTemperature(mTargetTemperature.ToString(CultureInfo.CurrentCulture));
            }
        }

        public double MinimumTemperature
        {
            get { return mMinimumTemperature; }
            set
            {
                mMinimumTemperature = value;
                OnPropertyChanged("MinimumTemperature");
            }
        }

        public double MaximumTemperature
        {
            get { return mMaximumTemperature; }
            set
            {
                mMaximumTemperature = value;
                OnPropertyChanged("MaximumTemperature");
            }
        }

        public void SetTemperature()
        {
            var temperature = mTargetTemperature;
            if (!IsTemperatureControlOn)
            {
                // With control off, 0 is the value sent.
                temperature = 0.0;
            }

            // If the reader rejects the parameters, nothing is sent and no result is reported.
            if (mReader.ValidateSetTemperatureParameters(temperature))
            {
                mReader.SetTemperature(temperature);
            }
        }

        private double GetTargetTemperatureFromReader()
        {
            var response = mReader.GetTemperature(null).Response as string;
            var responseString = StringFormatter.RemoveFormattingCharactersFromResponseString(response);

            // Fewer than two fields returns 0 and leaves IsTemperatureControlOn unchanged.
            if (responseString.Length < 2)
            {
                return 0.0;
            }

            // The second field is parsed with the invariant culture. A nonzero value such as 37
            // turns control on; 0 turns it off.
            var currentTemperature = double.Parse(responseString[1], CultureInfo.InvariantCulture);

            IsTemperatureControlOn = currentTemperature != 0;
            return currentTemperature;
        }

        private bool IsValidTemperature(string temperature)
        {
            var value = double.Parse(temperature, CultureInfo.CurrentCulture);
            // The range is inclusive: with bounds of 15 and 45, 45 is valid and 45.1 is not. With
            // control off, only 0 is valid.
            return IsTemperatureControlOn
                       ? value >= mMinimumTemperature && value <= mMaximumTemperature
                       : value == 0;
        }

        private void RefreshMaximumAndMinimumTemperaturesFromReader()
        {
            mMinimumTemperature = mReader.GetMinimumTemperature();
            mMaximumTemperature = mReader.GetMaximumTemperature();
        }
    }
}
