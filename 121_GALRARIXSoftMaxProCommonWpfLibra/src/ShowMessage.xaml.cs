using System;
using System.Windows;
using Properties = GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Interaction logic for ShowMessage.xaml.
    /// A window is displayed to the user to give some feedback to them that the visual layout save ran successfully.
    /// </summary>
    public sealed partial class ShowMessage : CustomizableWindow
    {
        #region constructor
        public ShowMessage()
        {
            InitializeComponent();
            InitializeWindow();
        }
        #endregion

        #region function
        private void InitializeWindow()
        {
            // The owner is set before the window is shown. CenterOwner needs an owner, and the
            // main window cannot own itself.
            if (Application.Current != null && this != Application.Current.MainWindow)
            {
                Owner = Application.Current.MainWindow;
            }
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public void UpdateLabel(String fileLocation)
        {
            // The resource text and the path are joined with a single space.
            lblMessage.Content = Properties.Resources.AutoSaveMessage + " " + fileLocation;
        }
        #endregion
    }
}
