/*
 * Holds one bar's title, colour, raw value and normalized value. Only Value and NormalizedValue
 * raise PropertyChanged when set, so a bound view refreshes for those two, while changes to Title
 * and BarColor are not announced.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace Pellalin.NX.ViewModels
{
    public class AnalysisOutputBarData : INotifyPropertyChanged
    {
        public string Title { get; set; }
        public Brush BarColor { get; set; }
        private double _value;
        private double _normalizedValue;

        public double Value
        {
            get { return _value; }
            set
            {
                _value = value;
                _OnPropertyChanged("Value");
            }
        }

        public double NormalizedValue
        {
            get { return _normalizedValue; }
            set
            {
                _normalizedValue = value;
                _OnPropertyChanged("NormalizedValue");
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; with no subscriber, setting a
        /// value just stores it.
        /// </summary>
        private void _OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Value and NormalizedValue are assigned through their notifying setters. No handler can
        /// be attached during construction, so no event fires here.
        /// </summary>
        public AnalysisOutputBarData(string title, double value, double normalizedValue, Brush color)
        {
            Title = title;
            Value = value;
            BarColor = color;
            NormalizedValue = normalizedValue;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
