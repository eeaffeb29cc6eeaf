using System.Windows;

namespace Pellalin.ImageProcessingClientTestApp
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : Window
    {
        /// <summary>
        /// Initializes a new instance of the MainView class.
        /// </summary>
        public MainView()
        {
            InitializeComponent();
            // The view model is created after InitializeComponent, so bindings re-evaluate once
            // the DataContext is assigned.
            DataContext = new MainViewModel();
        }

        /// <summary>
        /// Exp details button click.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments.</param>
        private void _ButtonExpDetailsClick(object sender, RoutedEventArgs e)
        {
            // The dialog edits the shared ExperimentDetails instance, so changes persist even if
            // the dialog is cancelled.
            var dialog = new ExperimentDetailsWindow(((MainViewModel)DataContext).ExperimentDetails);
            dialog.Owner = this;

            // ShowDialog returns a nullable bool, so only an explicit true applies the details.
            if (dialog.ShowDialog() == true)
            {
                ((MainViewModel)DataContext).SetExperimentDetailsCommand.Execute(null);
            }
        }

        /// <summary>
        /// Selected experiment button click.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments.</param>
        private void _ButtonSelectedExperimentClick(object sender, RoutedEventArgs e)
        {
            // This picks the first experiment only when nothing is selected, and an existing
            // selection is left unchanged.
            if (listExperiments.SelectedItem == null && listExperiments.HasItems)
            {
                listExperiments.SelectedItem = listExperiments.Items[0];
            }
        }
    }
}
