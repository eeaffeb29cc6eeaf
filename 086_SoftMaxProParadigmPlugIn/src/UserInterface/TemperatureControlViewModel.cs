using System;
using System.Globalization;

namespace SoftMaxPro.ParadigmPlugIn.UserInterface
{
    /// <summary>
    /// This holds the dialog state and pushes the target to the reader when the dialog is accepted.
    /// </summary>
    public class TemperatureControlViewModel : InstrumentViewModelBase
    {
        #region Private Members

        private bool mIsTemperatureControlOn;
        private Double mTargetTemperature;
        private bool mIsValidTemperature;
        private double mMaximumTemperature;
        private double mMinimumTemperature;

        #endregion

        #region Constructor

        public TemperatureControlViewModel(IParadigmReaderModel reader) :
            base(reader)
        {
            // The limits are loaded first so the dialog can build its validator from them.
            RefreshMaximumAndMinimumTemperaturesFromReader();
            // Reading the target also sets the on/off flag, since the reader reports "off" as a
            // target of 0.
            TargetTemperature = GetTargetTemperatureFromReader();
        }

        #endregion Constructor

        #region Data Binding section

        //Properties are used by the XAML in a databinding kind of way with the TemperatureControlDialog's TemperatureControl objects

        /// <summary>
        /// This should be called to show/hide the Instrument UI button for temperature control.
        /// </summary>
        public bool IsTemperatureButtonEnabled
        {
            // The button is usable only while the reader reports NotBusy.
            get { return ReaderModel.Status() == SoftMaxPro.ReaderInterface.ReaderStatus.NotBusy; }
        }

        #region TemperatureControl Dialog Members

        public bool IsTargetTemperatureValid
        {
            get { return mIsValidTemperature; }
            set
            {
                mIsValidTemperature = value;
                OnPropertyChanged("IsTargetTemperatureValid");
            }
        }

        public Boolean IsTemperatureControlOn
        {
            get { return mIsTemperatureControlOn; }
            set
            {
                mIsTemperatureControlOn = value;
                OnPropertyChanged("IsTemperatureControlOn");
            }
        }

        public Double TargetTemperature
        {
            get { return mTargetTemperature; }
            set
            {
                mTargetTemperature = value;
                // Validity is recomputed on every change, but it depends on IsTemperatureControlOn
                // as it stands at that moment; changing the on/off flag later does not recompute
                // it.
                IsTargetTemperatureValid =
                    IsValidTemperature(mTargetTemperature.ToString(CultureInfo.InvariantCulture));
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

        #endregion
        #endregion Data Binding section

        #region Private Utility Methods

        /// <summary>
        /// Using the information within the dialog's view model and the reader model, 
        /// causes the reader to set its target temperature.
        /// NOTE - sets the target temperature to 0 if the
        /// TemperatureControl flag is not set.
        /// </summary>
        public void SetTemperature()
        {
            // Off is sent to the reader as a target of 0, which overwrites the stored target.
            if (IsTemperatureControlOn == false)
                mTargetTemperature = 0;

            // The reader's own check has the final say; if it fails, nothing is sent.
            if (ReaderModel.ValidateSetTemperatureParameters(mTargetTemperature))
                ReaderModel.SetTemperature(mTargetTemperature);
        }

        /// <summary>
        /// Uses the active reader to query the current target temperature for the wellplate.  
        /// Temperature control is considered on when the target is not 0.
        /// </summary>
        /// <returns>
        /// The current temperature target for the wellplate as reported by the reader.
        /// </returns>
        private double GetTargetTemperatureFromReader()
        {
            var targetTemp = ReaderModel.GetTargetTemperature();
            IsTemperatureControlOn = targetTemp != 0;
            return targetTemp;
        }

        /// <summary>
        /// check if the temperature is valid if the temperature control is on,
        /// the temperature should between minimum and maximum
        /// if the temperature control is off, the temperature should be 0
        /// </summary>
        /// <param name="temperature"></param>
        /// <returns></returns>
        private bool IsValidTemperature(string temperature)
        {
            // The value comes from Double.ToString with the invariant culture, so parsing it back
            // with the same culture gives the same number.
            var temperatureValue = Double.Parse(temperature, CultureInfo.InvariantCulture);
            if (IsTemperatureControlOn)
            {
                // The range is inclusive at both ends; for example, with limits 15 and 45, both 15
                // and 45 pass.
                return (temperatureValue >= mMinimumTemperature) &&
                       (temperatureValue <= mMaximumTemperature);
            }
            // While off, only exactly 0 is valid.
            return (temperatureValue == 0.0);
        }

        /// <summary>
        /// refresh the maximiumun and minimmun temperature
        /// </summary>
        private void RefreshMaximumAndMinimumTemperaturesFromReader()
        {
            mMinimumTemperature = ReaderModel.GetMinimumTemperature();
            mMaximumTemperature = ReaderModel.GetMaximumTemperature();
        }

        #endregion Private Utility Methods
    }
}
