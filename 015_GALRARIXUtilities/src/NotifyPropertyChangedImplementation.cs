/*
 * Base class whose OnPropertyChanged raises PropertyChanged with the given name, or does nothing
 * when no handler is attached.
 */
using System.ComponentModel;

namespace GALRARIX.Utilities
{
    public class NotifyPropertyChangedImplementation : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
