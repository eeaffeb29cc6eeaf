using System.ComponentModel;

namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// What every reader command and separator shown on the ribbon shares: its name, its place
    /// and group, and change notification for the ribbon's bindings.
    /// </summary>
    public abstract class InternalReaderCommandBase : IInternalReaderCommandBase, INotifyPropertyChanged
    {
        public string Name { get; protected set; }

        public virtual bool IsSeparator
        {
            get { return false; }
        }

        public int CommandPosition { get; set; }

        public CommandGroup Group { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
