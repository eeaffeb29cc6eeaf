namespace SoftMaxProApp
{
    using System.Windows;
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;

    /// <summary>
    /// Interaction logic for RegionalSettingsWarningDialog.xaml
    /// </summary>
    public partial class RegionalSettingsWarningDialog : CustomizableWindow
    {
        #region Members

        private bool mDoNotShowAgain;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the RegionalSettingsWarningDialog class.
        /// </summary>
        public RegionalSettingsWarningDialog()
        {
            this.InitializeComponent();

            // The system close is ignored, so the dialog is closed through the OK button.
            ModifyWindow(SystemMenuMode.IgnoreClose);
        }
        #endregion
        #region Properties

        /// <summary>
        /// Gets a value indicating whether dialog should be shown again
        /// </summary>
        public bool DoNotShowAgain
        {
            get
            {
                return mDoNotShowAgain;
            }
        }
        #endregion

        #region Event Handlers

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // The flag is only ever set here and never cleared, so an unchecked box leaves it
            // false.
            if (checkBoxHideDialogOption.IsChecked.Value)
            {
                mDoNotShowAgain = true;
            }
            Close();            
        }
        #endregion
    }
}
