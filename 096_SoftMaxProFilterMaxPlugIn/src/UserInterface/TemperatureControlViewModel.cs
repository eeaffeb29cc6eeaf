namespace SoftMaxPro.FilterMaxPlugIn.UserInterface
{
    using System;
    using Nordanix.Utilities;
    using SoftMaxPro.ReaderInterface;
    using System.Globalization;
    /// <summary>
    /// Provides properties and methods needed to realize the <see cref="TemperatureControlViewModel"/>.
    /// </summary>
    public class TemperatureControlViewModel : InstrumentViewModelBase
    {
        private bool mIsTemperatureControlOn;
        private bool mIsValidTemperature;
        private double mMaximumTemperature;
        private double mMinimumTemperature;
        private double mTargetTemperature = 0;

        public TemperatureControlViewModel(FilterMaxReaderModel reader)
            : base(reader)
        {
            RefreshMaximumAndMinimumTemperaturesFromReader();
            mTargetTemperature = reader.FilterMax.GetTargetTemperature();
            // The reader reports a target of 0 or less when control is off, so the on/off state is
            // inferred from it.
            if (mTargetTemperature > 0)
                mIsTemperatureControlOn = true;
            else
                mIsTemperatureControlOn = false;
        }

        /// <summary>
        /// Gets a value indicating whether the temperature buttons are enabled.
        /// </summary>
        public bool IsTemperatureButtonEnabled
        {
            get { return Reader.Status == ReaderStatus.Idle; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the specified target temperature is valid.
        /// </summary>
        public bool IsTargetTemperatureValid
        {
            get
            {
                // When control is off, OK is always allowed whatever the stored validity.
                if (!IsTemperatureControlOn)
                    return true;
                else
                    return mIsValidTemperature;
            }

            set
            {
                mIsValidTemperature = value;
                OnPropertyChanged("IsTargetTemperatureValid");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the temperature control is on.
        /// </summary>
        public bool IsTemperatureControlOn
        {
            get { return mIsTemperatureControlOn; }

            set
            {
                mIsTemperatureControlOn = value;
                OnPropertyChanged("IsTemperatureControlOn");
                // Validity depends on the on/off state, so both properties are raised together.
                OnPropertyChanged("IsTargetTemperatureValid");
            }
        }

        /// <summary>
        /// Gets or sets the target temperature.
        /// </summary>
        public double TargetTemperature
        {
            get { return mTargetTemperature; }
            set
            {
                mTargetTemperature = value;
                // The text round-trip goes through invariant culture, so Parse in
                // IsValidTemperature matches the format.
                IsTargetTemperatureValid = IsValidTemperature(mTargetTemperature.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Gets or sets the minimum target temperature.
        /// </summary>
        public double MinimumTemperature
        {
            get { return mMinimumTemperature; }
            set
            {
                mMinimumTemperature = value;
                OnPropertyChanged("MinimumTemperature");
            }
        }

        /// <summary>
        /// Gets or sets the maximum target temperature.
        /// </summary>
        public double MaximumTemperature
        {
            get { return mMaximumTemperature; }
            set
            {
                mMaximumTemperature = value;
                OnPropertyChanged("MaximumTemperature");
            }
        }

        private bool IsValidTemperature(string temperature)
        {
            double targetTemperature = Double.Parse(temperature, CultureInfo.InvariantCulture);

            if (IsTemperatureControlOn)
            {
                return ((targetTemperature >= mMinimumTemperature) && (targetTemperature <= mMaximumTemperature));
            }
            else
                return (targetTemperature == 0);
        }

        /// <summary>
        /// Sets the described values for the plate temperature.
        /// </summary>
        public void SetTemperature()
        {
            // Turning control off is sent as a target of 0.
            if (!IsTemperatureControlOn)
                mTargetTemperature = 0;
            if (Reader.ValidateSetTemperatureParameters(mTargetTemperature))
            {
                // Spaces are removed from the reader name to form the setting key, for example
                // "FilterMax F5" gives "FilterMaxSetTemperatureFilterMaxF5". The target and the on
                // flag are stored before the device is told to apply them.
                string name = Reader.GetName().Replace(" ", "");
                AppSetting.All.Instrument["FilterMaxSetTemperature" + name] = mTargetTemperature;
                AppSetting.All.Instrument["FilterMaxSetTemperature" + name + "On"] = IsTemperatureControlOn;
                Reader.FilterMax.SetTargetTemperature();
            }
        }

        private void RefreshMaximumAndMinimumTemperaturesFromReader()
        {
            mMinimumTemperature = Reader.GetMinimumTemperature();
            mMaximumTemperature = Reader.GetMaximumTemperature();
        }
    }
}
