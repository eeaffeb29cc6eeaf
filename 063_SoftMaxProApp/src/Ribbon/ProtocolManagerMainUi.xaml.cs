/*
 * Hosts the protocol manager ribbon button and opens its menu. A view model supplies the menu and
 * reports file-open results, which are passed on to the main window. The command is enabled only
 * when the GxP state, permissions or guest mode allow it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Ribbon;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxPro.DocumentExtensions;
using GALRARIX.SoftMaxProGxPInterface;
namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for ProtocolManagerMainUi.xaml
    /// </summary>
    public partial class ProtocolManagerMainUi : UserControl
    {
        private ProtocolManagerViewModel mProtocolManagerViewModel;
        #region Constructors
        public ProtocolManagerMainUi()
        {
            // Created before InitializeComponent so it exists once the XAML elements are built.
            mProtocolManagerViewModel = new ProtocolManagerViewModel(ApplicationController.DocumentController);
            InitializeComponent();
            this.DataContext = this;
           
            // The button's DataContext is the menu the view model builds; Dispose later reads it
            // back as a ContextMenu.
            ProtocolManager.DataContext = mProtocolManagerViewModel.CreateMenuItem();
            mProtocolManagerViewModel.FileOpenResult +=  MProtocolManagerViewModel_FileOpenResult;
        }

        private void MProtocolManagerViewModel_FileOpenResult(object sender, FileSelection args)
        {
              SoftMaxProWindow.ShowOpenFileResult(args);
        }

        /// <summary>
        /// Opens the button's context menu below the button; closing it first makes an open menu
        /// reopen at the new placement.
        /// </summary>
        private void CommandBindingProtocolManagerExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var button = e.OriginalSource as ButtonTool;
            var menu = button.ContextMenu;
            menu.PlacementTarget = button;
            menu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            menu.IsOpen = false;
            menu.IsOpen = true;
        }

        private void CommandBindingProtocolManagerCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled when there is no GxP menu, or when the user has the save-protocol permission
            // and the connection is online, or when guest permission is on.
            var gxpPlugin = ApplicationController.DocumentController.GetGxpPlugin();
            //not logged in
            e.CanExecute = !gxpPlugin.HasGxPMenu ||
                           //gxp logged in
                           (gxpPlugin.HasGxPMenu && gxpPlugin.HasUserPermission(SMPAdminPermissions.SaveProtocolFilesPermission)
                           && ApplicationController.DocumentController.GxPConnectionState.IsOnline())
                           || ApplicationController.DocumentController.CommandController.IsGuestPermissionEnabled;
        }

         internal void Dispose()
        {

         // Passes the menu from the DataContext back to the view model.
         mProtocolManagerViewModel.Dispose((ProtocolManager.DataContext as ContextMenu));
    }

    #endregion
    }
}
