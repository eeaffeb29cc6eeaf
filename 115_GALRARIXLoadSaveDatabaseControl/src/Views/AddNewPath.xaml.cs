namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;

    using GALRARIX.SoftMaxPro.CommonWpfLibrary;

    /// <summary>
    ///     Interaction logic for AddNewPath.xaml
    /// </summary>
    public partial class AddNewPath : INotifyPropertyChanged
    {
        #region Fields

        private string mNewPathEntered;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewPath"/> class.
        /// </summary>
        public AddNewPath()
        {
            // DataContext is set before InitializeComponent, so both text boxes bind to this
            // window when they are created.
            this.DataContext = this;
            this.InitializeComponent();

            // Move the focus to the filename box.
            this.Loaded += (sender, e) => this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the new path entered.
        /// </summary>
        public string NewPathEntered
        {
            get
            {
                return this.mNewPathEntered;
            }
            set
            {
                this.mNewPathEntered = value;
                // This raises PropertyChanged on every assignment, including unchanged values, so
                // a path assigned from code shows in the box.
                this.OnPropertyChanged("NewPathEntered");
            }
        }

        /// <summary>
        /// Gets or sets the description entered.
        /// </summary>
        public string DescriptionEntered { get; set; }

        #endregion

        #region Public Events

        /// <summary>
        /// The property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Methods

        /// <summary>
        /// The button_ click 1.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Esc also reaches this handler through IsCancel. The caller sees false and should
            // ignore both entered values.
            this.DialogResult = false;
            this.Close();
        }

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
        /// The button_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Enter also reaches this handler through IsDefault. A true result is the caller's cue
            // to read NewPathEntered and DescriptionEntered.
            this.DialogResult = true;
            this.Close();
        }

        #endregion
    }
}
