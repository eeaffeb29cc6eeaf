using System;

using Infragistics.Windows.DockManager;

using GALRARIX.Licensing;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.Utilities;

using SoftMaxPro.ApplicationController;
using SoftMaxPro.ApplicationController.Licensing.Access;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.Logger;
using System.Windows;

namespace SoftMaxProApp
{
    /// <summary>
    ///   The dialog which launches new instances of SoftMaxPro.  Lists the installed versions
    ///   of the software.
    /// </summary>
    public sealed partial class SoftMaxProLauncher : CustomizableWindow
    {
        public SoftMaxProLauncher()
        {
            InitializeComponent();
            // Leaves only the close button in the window's system menu.
            ModifyWindow(SystemMenuMode.CloseButtonOnly);
        }

        /// <summary>
        ///   Delegate for when a user clicks "ok" to close the dialog and launch a new application.
        ///   Closes the dialog.
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e"> unused </param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A true result tells the caller the user confirmed the launch. The dialog closes
            // before control returns.
            DialogResult = true;
            Close();
        }
    }
}
