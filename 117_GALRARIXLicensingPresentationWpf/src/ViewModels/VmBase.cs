using System.ComponentModel;

namespace GALRARIX.Licensing.Presentation.Wpf.ViewModels
{
    /// <summary>
    /// Base of the licensing view models: raises PropertyChanged for the named property.
    /// </summary>
    public abstract class VmBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
