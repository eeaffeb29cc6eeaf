using System.Globalization;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.ReaderUI
{
    /// <summary>
    /// View model of the incubator dialog. The reader's set point is read from the second field of
    /// its temperature reply; a set point of 0 means temperature control is off.
    /// </summary>
    public class TemperatureControlViewModel : InstrumentViewModelBase
    {
        private bool mIsTemperatureControlOn;
        private double mTargetTemperature;

        public TemperatureControlViewModel(ReaderModelBase reader)
            : base(reader)
        {
            MinimumTemperature = reader.GetMinimumTemperature();
            MaximumTemperature = reader.GetMaximumTemperature();

            var fields = StringFormatter.RemoveFormattingCharactersFromResponseString(
                reader.ExecuteCommand(DeviceCommand.GetTemperature, null).Response as string);
            if (fields.Length >= 2)
            {
                mTargetTemperature = double.Parse(fields[1], CultureInfo.InvariantCulture);
            }
            mIsTemperatureControlOn = mTargetTemperature != 0;
        }

        public double MinimumTemperature { get; }

        public double MaximumTemperature { get; }

        public bool IsTemperatureControlOn
        {
            get { return mIsTemperatureControlOn; }
            set
            {
                mIsTemperatureControlOn = value;
                OnPropertyChanged("IsTemperatureControlOn");
                OnPropertyChanged("IsTargetTemperatureValid");
            }
        }

        public double TargetTemperature
        {
            get { return mTargetTemperature; }
            set
            {
                mTargetTemperature = value;
                OnPropertyChanged("TargetTemperature");
                OnPropertyChanged("IsTargetTemperatureValid");
            }
        }

        /// <summary>
        /// With control on, the target must lie within the reader's limits, both included.
        /// </summary>
        public bool IsTargetTemperatureValid
        {
            get { return !mIsTemperatureControlOn || (mTargetTemperature >= MinimumTemperature && mTargetTemperature <= MaximumTemperature); }
        }

        /// <summary>
        /// Sends the target, or 0 when control is off.
        /// </summary>
        public CommandResponse SetTemperature()
        {
            return Reader.ExecuteCommand(DeviceCommand.SetTemperature, mIsTemperatureControlOn ? mTargetTemperature : 0.0);
        }
    }
}
