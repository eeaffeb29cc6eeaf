/*
 * Shows a window bound to an auto log-off view model and centred on the main window. Its Yes
 * button closes it with a true dialog result.
 */
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxProApp
{    
    /// <summary>
    /// Interaction logic for AutoLogOffDialog.xaml
    /// </summary>
    public sealed partial class AutoLogOffDialog : CustomizableWindow
    {
        public AutoLogOffDialog(AutoLogOffDialogViewModel autoLogOffDialogViewModel)
        {
            InitializeComponent();
            InitializeWindowProperties();
            DataContext = autoLogOffDialogViewModel;
        }

        private void InitializeWindowProperties()
        {
            // Ownership is skipped when there is no application or this dialog is itself the main
            // window, since a window cannot own itself; CenterOwner then has no owner to centre
            // on.
            if (Application.Current != null && this != Application.Current.MainWindow)
            {
                Owner = Application.Current.MainWindow;
            }
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        void Yes_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
