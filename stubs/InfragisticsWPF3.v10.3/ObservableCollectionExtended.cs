// Stands in for Infragistics.Collections.ObservableCollectionExtended<T> of the outside Infragistics
// WPF controls library (InfragisticsWPF3.v10.3), which is not served here: an observable collection;
// here the plain WPF ObservableCollection<T>.
using System.Collections.ObjectModel;

namespace Infragistics.Collections
{
    public class ObservableCollectionExtended<T> : ObservableCollection<T>
    {
    }
}
