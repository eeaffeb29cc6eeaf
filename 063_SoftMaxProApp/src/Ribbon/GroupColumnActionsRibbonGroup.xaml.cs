/*
 * Wires the Hide Replicates ribbon command to a group-section view model built from the
 * application's document controller. That view model both decides whether the command is enabled
 * and carries it out, so this control holds no logic of its own.
 */
using System.Windows.Controls;
using System.Windows.Input;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using ApplicationController = SoftMaxPro.ApplicationController;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for GroupColumnActionsRibbonGroup.xaml
    /// </summary>
    public sealed partial class GroupColumnActionsRibbonGroup : UserControl
    {
        #region Fields
        /// <summary>
        /// Created during field initialisation, before InitializeComponent runs, so the view model
        /// exists before any command binding can query it.
        /// </summary>
        private readonly GroupSectionRibbonViewModel mGroupSectionRibbonViewModel
            = new GroupSectionRibbonViewModel(ApplicationController.ApplicationController.DocumentController);
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the GroupColumnActionsRibbonGroup class.
        /// </summary>
        public GroupColumnActionsRibbonGroup()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Event Handlers

        private void HideReplicates_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = mGroupSectionRibbonViewModel.IsHideReplicatesEnabled;
        }

        private void HideReplicates_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            mGroupSectionRibbonViewModel.HideReplicates();

        }
        #endregion
    }
}
