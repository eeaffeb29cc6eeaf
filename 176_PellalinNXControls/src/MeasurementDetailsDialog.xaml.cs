namespace Pellalin.NX.Controls
{
    using System.Windows;
    using Pellalin.NX.ViewModels;

    /// <summary>
    /// Dialog displaying the details about selected measurements.
    /// </summary>
    internal partial class MeasurementDetailsDialog : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementDetailsDialog"/> class.
        /// </summary>
        public MeasurementDetailsDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Handles the unloaded event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void _HandleUnloaded(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as WellZoomFacadeViewModel;
            if (viewModel != null)
            {
                viewModel.Close();
            }
        }
    }
}
