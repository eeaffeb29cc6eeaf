/*
 * Backs a temperature dialog. It reads the reader's allowed range and current set point on
 * construction, checks user entries against that range, and sends the set point back. A target of
 * 0 means temperature control is off, both when reading from the reader and when writing to it.
 * Validation depends on IsTemperatureControlOn at the moment TargetTemperature is set.
 */
using System;
using System.Globalization;
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.ReaderUI;

namespace SoftMaxPro.Readers.CommonReadersControls.ControlsUI
{
    public class TemperatureControlViewModel : InstrumentViewModelBase
    {
        
        /// <summary>
        /// The limits are read first. The target is stored in the field directly, so
        /// IsTargetTemperatureValid stays false until the setter is used.
        /// </summary>
        public TemperatureControlViewModel(ReaderModelBase reader) : base(reader)
        {
            RefreshMaximumAndMinimumTemperaturesFromReader();

            mTargetTemperature = GetTargetTemperatureFromReader();
        }

        bool mIsTemperatureControlOn = false;

        /// <summary>
        /// Computed on each read; this class raises no notification for it when the reader status
        /// changes.
        /// </summary>
        public bool IsTemperatureButtonEnabled
        {
            get
            {
                    // If SoftMax Pro is actively busy, this control is disabled
                return Reader.Status == ReaderStatus.Idle;
            }
        }

        bool mIsValidTemperature = false;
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
            get { return mIsTemperatureControlOn;}
            set
            {
                mIsTemperatureControlOn = value;
                OnPropertyChanged("IsTemperatureControlOn");
            }
        }

        double mTargetTemperature;
        public double TargetTemperature
        {
            get { return mTargetTemperature; }
            set
            {
                mTargetTemperature = value;
                // Round-trips through a current-culture string, which IsValidTemperature parses
                // back with the same culture. TargetTemperature itself raises no notification.
                IsTargetTemperatureValid = IsValidTemperature(mTargetTemperature.ToString(CultureInfo.CurrentCulture));
            }
        }

        double mMinimumTemperature = 0.0;
        public double MinimumTemperature
        {
            get
            {
                return (mMinimumTemperature);
            }
            set
            {
                mMinimumTemperature = value;
                OnPropertyChanged("MinimumTemperature");
            }
        }

        double mMaximumTemperature = 0.0;
        public double MaximumTemperature
        {
            get
            {
                return (mMaximumTemperature);
            }
            set
            {
                mMaximumTemperature = value;
                OnPropertyChanged("MaximumTemperature");
            }
        }

        public void SetTemperature()
        {
            // Turning control off overwrites the stored target with 0 before sending, so the field
            // reads 0 afterwards.
            if(!IsTemperatureControlOn)
            {
                // Since temperature control is off, just set temperature to 0.
                mTargetTemperature = 0.0;
            }

            var response = (Reader as Interface.IReaderOperationsControl)?.SetTemperature(mTargetTemperature);
            // A reader without the interface yields null, and nothing is sent or shown. On
            // failure, the response text is shown.
            if (response == null || response.Result == CommandResult.Success)
                return;

            MessageBox.Show( response.Response as string );
        }

        private double GetTargetTemperatureFromReader()
        {
            double targetTemperature = 0.0;

            CommandResponse response = (Reader as Interface.IReaderOperationsControl)?.GetTemperature(null);
            if (response == null)
            {
                // NaN marks that the reader could not be asked at all. That differs from 0, which
                // is also returned when the reply has fewer than two parts.
                return double.NaN;
            }

            string[] removedFormattingCharacters = StringFormatter.RemoveFormattingCharactersFromResponseString(response.Response as string);

            if (removedFormattingCharacters.Length < 2)
                return 0.0;

            // The second part of the cleaned reply is the set point, parsed with invariant
            // culture. A non-zero value switches the control flag on; zero switches it off.
            targetTemperature = Double.Parse(removedFormattingCharacters[1], CultureInfo.InvariantCulture);

            IsTemperatureControlOn = (targetTemperature != 0.0);

            return (targetTemperature);

        }

        /// <summary>
        /// With control on, the range is inclusive, so limits 15 and 45 accept 15, 37 and 45 and
        /// reject 50. With control off, only 0 is valid.
        /// </summary>
        private bool IsValidTemperature(string temperature)
        {
            double requestTemperature = Double.Parse(temperature, CultureInfo.CurrentCulture);

            if (IsTemperatureControlOn)
            {
                return (requestTemperature >= mMinimumTemperature && requestTemperature <= mMaximumTemperature);
            }

            return requestTemperature == 0;
        }

        private void RefreshMaximumAndMinimumTemperaturesFromReader()
        {
            mMinimumTemperature = Reader.GetMinimumTemperature();
            mMaximumTemperature = Reader.GetMaximumTemperature();
        }
    }
}
