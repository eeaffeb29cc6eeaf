namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;

    using Infragistics.Windows.Ribbon;

    using GALRARIX.LoadSaveDatabaseControl.ViewModels;

    using global::SoftMaxPro.DynamicHelp;

    using Application = System.Windows.Application;

    /// <summary>
    ///     Interaction logic for OpenDialog.xaml
    /// </summary>
    public partial class OpenDialog : XamRibbonWindow
    {
        #region Fields

        /// <summary>
        /// The mViewModel.
        /// </summary>
        private OpenSaveDialogViewModel mViewModel;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenDialog"/> class.
        /// </summary>
        /// <param name="viewModel"> The view Model. </param>
        /// <param name="owner">The owner.</param>
        public OpenDialog(OpenSaveDialogViewModel viewModel, Window owner)
        {
            // InitializeComponent must run first, because the named controls and Ribbon used below
            // are created by it.
            this.InitializeComponent();
            this.Owner = owner;
            // This name is the key SaveWindowLocation stores the position under. Renaming it loses
            // previously saved positions.
            this.Name = "OpenDialog";

            this.mViewModel = viewModel;
            this.mViewModel.SubDialogOwner = this;

            this.DataContext = viewModel;

            // mViewModel must already expose non-null PathTreeViewModel and ListViewViewModel.
            // Each control gets its model here, and each model gets this window as SubDialogOwner.
            this.PathViewControlObject.ViewModel = this.mViewModel.PathTreeViewModel;
            this.mViewModel.PathTreeViewModel.SubDialogOwner = this;
            this.ListViewControlObject.ViewModel = this.mViewModel.ListViewViewModel;
            this.mViewModel.ListViewViewModel.SubDialogOwner = this;

            // The value returned by the Persistence call becomes the ribbon's minimized state. It
            // pairs with ribbonIsMinimized saved on closing.
            this.Ribbon.IsMinimized = Persistence.GetWindowLocation(this);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The save window location.
        /// </summary>
        private void SaveWindowLocation()
        {
            // The casts truncate, so a Top of 100.7 is stored as 100.
            Persistence.SetLocationAndSize(
                this.Name,
                (int)this.Top,
                (int)this.Left,
                (int)this.Height,
                (int)this.Width,
                autohide: this.Ribbon.IsMinimized);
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
            // Esc also reaches this handler through IsCancel.
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// The button_ ok click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Button_OpenClick(object sender, RoutedEventArgs e)
        {
            this.CloseControl();
        }

        /// <summary>
        /// The close control.
        /// </summary>
        private void CloseControl()
        {
            // Both the Open button and a double-click in the list come here. A disabled Open
            // button therefore also blocks opening by double-click.
            if (this.mViewModel == null || !this.btnOpen.IsEnabled)
            {
                return;
            }

            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// The path view control object_ on selected path changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void PathViewControlObject_OnSelectedPathChanged(object sender, PathOnEventArgs e)
        {
            this.mViewModel.OnSelectedPathChanged(e.SelectedPathItem);
        }

        /// <summary>
        /// The on list view changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnListViewChanged(object sender, PropertyChangedEventArgs e)
        {
            this.mViewModel.UpdateItemView(null);
        }

        /// <summary>
        /// The on paste item changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnPasteItem(object sender, PropertyChangedEventArgs e)
        {
            this.mViewModel.PasteSelectedItem(null);
        }

        /// <summary>
        /// The list view control object_ on item cut.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ListViewControlObject_OnItemCut(object sender, ItemCutEventArgs e)
        {
            // The cut item is parked on the tree view model, so a later paste in the tree can
            // place it.
            this.mViewModel.PathTreeViewModel.CopyPasteItem = e.SelectedItem;
        }

        /// <summary>
        /// The list view control object_ on mouse double click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ListViewControlObject_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.CloseControl();
        }

        /// <summary>
        /// The path view control object_ on paste item.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void PathViewControlObject_OnPasteItem(object sender, PathOnEventArgs e)
        {
            this.mViewModel.PasteSelectedItem(e.SelectedPathItem);
        }

        /// <summary>
        /// The on selected item changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ListViewControlObject_OnSelectedItemChanged(object sender, PropertyChangedEventArgs e)
        {
            this.mViewModel.SelectedItemChanged();
        }

        /// <summary>
        /// The XamRibbonWindow_ closing.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void XamRibbonWindow_Closing(object sender, CancelEventArgs e)
        {
            // Closing fires for every way the window closes, whether Open, Cancel or the title
            // bar. Nothing here cancels the close.
            this.SaveWindowLocation();
        }

        #endregion

        /// <summary>
        /// The dialog help.
        /// </summary>
        public static RoutedCommand DialogHelp = new RoutedCommand();

        /// <summary>
        /// The dialog help execute.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void DialogHelpExecute(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        /// <summary>
        /// The navigate to topic id in help file.
        /// </summary>
        private static void NavigateToTopicIdInHelpFile()
        {
            var topicId = Properties.Resources.TopicIdOpenDialog;
            // The cast selects the overload taking a Windows Forms Control. No owner control is
            // passed.
            DynamicHelp.ShowHelpTopic(null, topicId);
        }

        /// <summary>
        /// The xam ribbon window_ key down.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void XamRibbonWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // This checks the keyboard state, not e.Key. Any key pressed while F1 is held also
            // opens help. e.Handled is left unset, so the key keeps routing.
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        /// <summary>
        /// The is f 1 key down.
        /// </summary>
        /// <param name="keyboardDevice">
        /// The keyboard device.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(System.Windows.Input.Key.F1);
        }
    }
}
