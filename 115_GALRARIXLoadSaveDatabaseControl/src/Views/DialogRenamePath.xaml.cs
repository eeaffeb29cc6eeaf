using System.ComponentModel;

namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    using System.Windows;
    using System.Windows.Input;

    using GALRARIX.LoadSaveDatabaseControl.Properties;
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;

    /// <summary>
    ///     Interaction logic for DialogRenamePath.xaml
    /// </summary>
    public partial class DialogRenamePath : INotifyPropertyChanged
    {
        private string mNewPathHeader;

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogRenamePath"/> class.
        /// </summary>
        public DialogRenamePath()
        {
            // Unlike the other dialogs, InitializeComponent runs first here. The bindings resolve
            // only when the DataContext is assigned below.
            this.InitializeComponent();

            this.DataContext = this;

            // Move the focus to the filename box.
            this.Loaded += (sender, e) => this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// The button_ click.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult requires ShowDialog. A true result means NewPathHeader and
            // DescriptionEntered hold the user's input.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// The button_ click 1.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Esc also reaches this handler through IsCancel.
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// The property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The on property changed.
        /// </summary>
        /// <param name="v"> The v. </param>
        private void OnPropertyChanged(string v)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(v));
        }

        /// <summary>
        /// Gets the old path name.
        /// </summary>
        public string OldPathName => string.Format(Properties.Resources.RenamePathContent, this.OldPathHeader);

        /// <summary>
        /// Gets or sets the old path header.
        /// </summary>
        public string OldPathHeader { get; set; }

        /// <summary>
        /// Gets or sets the new path header.
        /// </summary>
        public string NewPathHeader
        {
            get
            {
                return this.mNewPathHeader;
            }
            set
            {
                this.mNewPathHeader = value;
                // OldPathHeader and OldPathName raise no notification. Only this property and its
                // box stay in sync both ways.
                this.OnPropertyChanged("NewPathHeader");
            }
        }

        /// <summary>
        /// Gets or sets the description entered.
        /// </summary>
        public string DescriptionEntered { get; set; }
    }
}
