using System.Windows;

namespace Pellalin.ImageProcessingClientTestApp
{
    /// <summary>
    /// Dialog that edits the experiment details used for the next experiment.
    /// </summary>
    public partial class ExperimentDetailsWindow : Window
    {
        internal ExperimentDetailsWindow(ExperimentDetailsModel details)
        {
            DataContext = details;
            InitializeComponent();
        }

        private void _OkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
