using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.Utilities;
using SoftMaxProApp.Instrument;
using Application = System.Windows.Application;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for AboutSoftMaxPro.xaml
    /// </summary>
    public partial class AboutSoftMaxPro : CustomizableWindow
    {
        #region Constructor

        public AboutSoftMaxPro(string buildNumber)
        {
            InitializeComponent();
            InitializeWindowProperties();
            Buildnumber.Text = buildNumber;
            DataContext = this;
        }


        #region Properties

        private void InitializeWindowProperties()
        {
            // Skips setting Owner when this window is the main window, since a window cannot own
            // itself.
            if (Application.Current != null && this != Application.Current.MainWindow)
            {
                Owner = Application.Current.MainWindow;
            }

            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// SMP Application Name
        /// </summary>
        public static string ApplicationName
        {
            // Static so the XAML can bind to it through x:Static.
            get { return ApplicationSettingsHelper.GetSmpApplicationName(); }
        }

        #endregion  //Properties
        #endregion  //Constructor


        #region Methods



        /// <summary>
        /// Opens Advanced control menu when the Advanced button is clicked in the AboutSoftMaxPro dialog.
        /// </summary>
        /// <param name="sender">The object sending this event</param>
        /// <param name="e">The event parms</param>
        private void Advanced_Click(object sender, RoutedEventArgs e)
        {
            // The Advanced window is modal and owned by this dialog, so it centres on it and
            // closes before control returns here.
            AdvancedPlugin advancedWindow = new AdvancedPlugin();
            advancedWindow.Owner = this;
            advancedWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            advancedWindow.ShowDialog();
        }


        #endregion


    }
}
