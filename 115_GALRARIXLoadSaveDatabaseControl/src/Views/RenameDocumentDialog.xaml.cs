namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;

    using GALRARIX.LoadSaveDatabaseControl.Properties;
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;

    /// <summary>
    ///     Interaction logic for RenameDocumentDialog.xaml
    /// </summary>
    public partial class RenameDocumentDialog : INotifyPropertyChanged
    {
        private string mNewNameEntered;

        #region Constructors and Destructors

        /// <summary>
        ///     The constructor.
        /// </summary>
        public RenameDocumentDialog()
        {
            // DataContext is set before InitializeComponent, so the XAML bindings resolve against
            // this window as soon as they are created.
            this.DataContext = this;
            this.InitializeComponent();

            // Move the focus to the filename box.
            this.Loaded += (sender, e) => this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        #endregion

        #region Methods

        /// <summary>
        /// The button_ ok.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Button_OK(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult works only when the window was opened with ShowDialog.
            // Otherwise it throws InvalidOperationException. Enter also reaches this handler
            // through IsDefault.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// The button_ cancel.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Button_Cancel(object sender, RoutedEventArgs e)
        {
            // Esc also reaches this handler through IsCancel.
            this.DialogResult = false;
            this.Close();
        }

        #endregion

        /// <summary>
        /// The property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The on property changed.
        /// </summary>
        /// <param name="v">
        /// The v.
        /// </param>
        private void OnPropertyChanged(string v)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(v));
        }

        /// <summary>
        /// Gets or sets the new name entered.
        /// </summary>
        public string NewNameEntered
        {
            get
            {
                return this.mNewNameEntered;
            }
            set
            {
                // There is no equality check, so every assignment raises PropertyChanged, even
                // with an unchanged value.
                this.mNewNameEntered = value;
                this.OnPropertyChanged("NewNameEntered");
            }
        }
    }
}
