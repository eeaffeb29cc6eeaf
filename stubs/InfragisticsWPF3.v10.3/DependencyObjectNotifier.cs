// Stands in for the base class of the outside Infragistics WPF controls library
// (Infragistics.DependencyObjectNotifier in InfragisticsWPF3.v10.3), which is not served here: a
// DependencyObject that reports property changes through INotifyPropertyChanged.
using System.ComponentModel;
using System.Windows;

namespace Infragistics
{
    public class DependencyObjectNotifier : DependencyObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChangedEvent(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
