using System.Collections.ObjectModel;

namespace Pellalin.ImageProcessingClientTestApp
{
    /// <summary>
    /// DataTemplate for list of experiments.
    /// </summary>
    internal class Experiments : ObservableCollection<Experiment>
    {
    }
}
