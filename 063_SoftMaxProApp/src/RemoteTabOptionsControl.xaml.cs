namespace SoftMaxProApp
{
    using System;
    using System.Globalization;
    using System.Windows.Controls;
    using System.Windows.Input;
    using SoftMaxPro.ViewController.OptionsModel;
    using SoftMaxPro.ViewController.ViewModel;

    /// <summary>
    /// Interaction logic for RemoteTabOptionsControl.xaml
    /// </summary>
    public partial class RemoteTabOptionsControl : UserControl
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the RemoteTabOptionsControl class.
        /// </summary>
        public RemoteTabOptionsControl(RemoteTabOptionsViewModel browserTabOptionsViewModel)
        {
            InitializeComponent();

            DataContext = browserTabOptionsViewModel;
        }
        #endregion

        /// <summary>
        /// Called to dispose control before closing dialog.
        /// </summary>
        public static void Dispose()
        {
        }

        private void portTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                int val;

                // Input is accepted only when the typed text parses as a non-negative integer,
                // which blocks signs and letters; a pasted text bypasses this event, and the 65535
                // upper limit is not enforced here.
                e.Handled = !(Int32.TryParse(e.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out val) && val >= 0);
            }
            catch (ArgumentException)
            {
                // If parsing throws an argument exception, the input is let through rather than
                // blocked.
                e.Handled = false;
            }
        }
    }
}
