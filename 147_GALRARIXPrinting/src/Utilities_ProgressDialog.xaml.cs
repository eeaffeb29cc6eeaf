using System.Windows;

namespace GALRARIX.Printing
{
    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog : Window
	{
		/// <summary>
		/// Initializes the component and hides the dialog from the taskbar.
		/// </summary>
		public ProgressDialog()
		{
			InitializeComponent();
			ShowInTaskbar = false;
		}

        /// <summary>
        /// Only sets the flag on the PrintUtility held as DataContext; the running print loop has
        /// to poll it to stop. Casts directly, so the DataContext must be a PrintUtility.
        /// </summary>
        private void CancelPrint_Click(object sender, RoutedEventArgs e)
        {
            var locPrintUtility = (PrintUtility)this.DataContext;
            locPrintUtility.IsPrintOperationCanceled = true;
        }
    }
}
