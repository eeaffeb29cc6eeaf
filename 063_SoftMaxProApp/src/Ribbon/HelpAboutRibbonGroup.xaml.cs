/*
 * Shows the About dialog from the help ribbon group, with a build label made from a resource
 * string and a fixed number.
 */
using System.Windows;
using Infragistics.Windows.Ribbon;

using SoftMaxPro.AutomationServer;
using GALRARIX.ExceptionLogging;
using GALRARIX.Licensing;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System.Windows.Interop;
using System.Windows.Threading;
using SoftMaxPro.Logger;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for HelpAboutRibbonGroup.xaml
    /// </summary>
    public partial class HelpAboutRibbonGroup
    {
        //Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public HelpAboutRibbonGroup()
        {
            InitializeComponent();
        }

        private void AboutSmp_Click(object sender, RoutedEventArgs e)
        {
          
            // The fixed number is appended after a space to the localized label.
            AboutSoftMaxPro aboutSoftMaxPro = new AboutSoftMaxPro(ResourceHelper.GetString("HelpBuildNumber") + " 257478");

            // ShowDialog blocks until the user closes the window, so Dispose runs only after that.
            aboutSoftMaxPro.ShowDialog();

            aboutSoftMaxPro.Dispose();
        }
    }
}
