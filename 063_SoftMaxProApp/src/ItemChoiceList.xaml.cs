using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ViewController.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for ItemChoiceList.xaml
    /// </summary>
    public sealed partial class ItemChoiceList : CustomizableWindow
    {
        /// <summary>
        /// The view model is only reached through DataContext, so the handlers below do nothing if
        /// it is replaced by another type.
        /// </summary>
        public ItemChoiceList(ItemChoiceViewModel itemChoiceViewModel)
        {
            InitializeComponent();
            InitializeWindow();
            this.DataContext = itemChoiceViewModel;
        }

        private void InitializeWindow()
        {
            // set the owner of this dialog to the main window, this makes
            // the window top most [SMP-1569]
            if (Application.Current != null &&
                this != Application.Current.MainWindow)
            {
                this.Owner = Application.Current.MainWindow;
            }

            // Give the location of the dialog as the starting point
            // Will be positioned over the specified owner
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        #region Event Handlers

        /// <summary>
        /// Setting DialogResult closes the window when it was opened with ShowDialog; shown any
        /// other way this throws.
        /// </summary>
        void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// The as-cast with a null check keeps Show All from throwing when DataContext is not an
        /// ItemChoiceViewModel.
        /// </summary>
        void ShowAllButton_Click(object sender, RoutedEventArgs e)
        {
            ItemChoiceViewModel viewModel = this.DataContext as ItemChoiceViewModel;
            if (viewModel != null)
            {
                viewModel.SetSelectionState(true);
            }
        }

        /// <summary>
        /// Hide All applies false to every item via the same view model call as Show All.
        /// </summary>
        void HideAllButton_Click(object sender, RoutedEventArgs e)
        {
            ItemChoiceViewModel viewModel = this.DataContext as ItemChoiceViewModel;
            if (viewModel != null)
            {
                viewModel.SetSelectionState(false);
            }
        }

        #endregion
    }
}
