/*
 * Builds the statements window. The constructor adds a row of header-bar buttons, each bound to a
 * command of the StatementsViewModel, and registers the window as the view model's dialog manager
 * and UI manager, so the view model can close it, scroll its list and ask for confirmation.
 * Buttons are added left to right by inserting grid columns just before the header bar's last
 * column, which holds the window buttons, with a spacing column after each button. In print mode
 * the window is shown off screen and closed by a one-second timer instead of being shown through
 * CommonView, and CloseUI clears both view-model references.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Infragistics.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxProGxP.Interfaces;
using GALRARIX.SoftMaxProGxP.Properties;
using GALRARIX.SoftMaxProGxP.ViewModel;

namespace GALRARIX.SoftMaxProGxP.View
{
    /// <summary>
    /// Interaction logic for StatementsDialog.xaml
    /// </summary>
    public sealed partial class StatementsDialog : CustomizableWindow, IDialogManager, IUiManager
    {
        private readonly CommonView mCommonView;
        /// <summary>
        /// Timer used only in print mode; its tick stops it and closes the window.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();

        private Button mAddStatementsButton;
        private Button mEditStatementsButton;
        private Button mDeleteStatementsButton;
        private Button mCopyStatementsButton;
        private Button mPasteStatementsButton;
        private Button mSignStatementsButton;
        private Button mRemoveSignatureStatementsButton;
        private StatementsViewModel mStatementsViewModel;
        private int mGroupSpacing;

        /// <summary>
        /// Instantiates a new instance of the StatementsDialog view
        /// </summary>
        /// <param name="statementsViewModel">StatementsViewModel backing the view</param>
        public StatementsDialog(StatementsViewModel statementsViewModel) : base(new IntPtr(0))
        {
            // The view model is stored before the header buttons are built because each button
            // reads its command from it.
            mStatementsViewModel = statementsViewModel;
            InitializeComponent();
            AddHeaderButtons();
            mCommonView = CommonView.NewInstance(this, statementsViewModel);
            mCommonView.TopicId = Properties.Resources.StatementsDialogHelpId;
            statementsViewModel.DialogManagerUI = this;
            statementsViewModel.UiManager = this;
        }
        /// <summary>
        /// Header grid from the window template; it receives the added buttons and spacing columns.
        /// </summary>
        private Grid headerBarGrid
        {
            get
            {
                return PART_HeaderBarGrid;
            }
        }
        public void ShowUI()
        {
            if (mStatementsViewModel.IsPrint)
            {
                // In print mode the window is placed a million pixels left of and above the
                // origin, off any screen, and CloseUI runs from the timer one second after
                // showing.
                timer.Interval = TimeSpan.FromSeconds(1);
                timer.Tick += new EventHandler(timer_Tick);
                timer.Start();
                WindowStartupLocation = WindowStartupLocation.Manual;
                Left = -1000000;
                Top = -1000000;
                Show();
            }
            else
            {
                mCommonView.ShowUI();
            }
        }
        private void timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            CloseUI();
        }
        public void CloseUI()
        {
            mCommonView.CloseUI();
            // Clearing both references means the view model no longer reaches this window after it
            // closes.
            mStatementsViewModel.DialogManagerUI = null;
            mStatementsViewModel.UiManager = null;
        }
        private void AddHeaderButtons()
        {
            AddStatementButton();
            EditStatementButton();
            DeleteStatementButton();
            CopyStatementButton();
            PasteStatementButton();
            SignButton();
            RemoveSignatureButton();
            PrintLockButton();
            StatementLockButton();
        }
        public void AddStatementButton()
        {
            // With zero group spacing the gap after this button is the base 5 pixels.
            mGroupSpacing = 0;
            BitmapImage bitmapImage = new BitmapImage(new Uri("pack://application:,,,/GALRARIX.SoftMaxProGxP;component/Resources/add.png"));

            mAddStatementsButton = AddCompositeHeaderButton(bitmapImage);
            mAddStatementsButton.ToolTip = Properties.Resources.AddStatementToolTip;
            // Setting IsEnabled undoes the false set in AddHeaderItem; after this the bound
            // command's CanExecute decides whether the button can be clicked.
            mAddStatementsButton.IsEnabled = true;
            mAddStatementsButton.Command = mStatementsViewModel.AddCommand;
        }
        public void EditStatementButton()
        {
            mGroupSpacing = 0;
            BitmapImage bitmapImage = new BitmapImage(new Uri("pack://application:,,,/GALRARIX.SoftMaxProGxP;component/Resources/Edit.png"));

            mEditStatementsButton = AddCompositeHeaderButton(bitmapImage);
            mEditStatementsButton.ToolTip = Properties.Resources.EditStatementToolTip;
            mEditStatementsButton.IsEnabled = true;
            mEditStatementsButton.Command = mStatementsViewModel.EditCommand;
        }
        public void DeleteStatementButton()
        {
            // Five extra pixels make the gap after Delete 10 pixels, setting the add, edit and
            // delete buttons apart from the next group.
            mGroupSpacing = 5;
            BitmapImage bitmapImage = new BitmapImage(new Uri("pack://application:,,,/GALRARIX.SoftMaxProGxP;component/Resources/DeleteStatements.png"));

            mDeleteStatementsButton = AddCompositeHeaderButton(bitmapImage);
            mDeleteStatementsButton.ToolTip = Properties.Resources.DeleteStatementsToolTip;
            mDeleteStatementsButton.IsEnabled = true;
            mDeleteStatementsButton.Command = mStatementsViewModel.DeleteCommand;
        }
        public void CopyStatementButton()
        {
            mGroupSpacing = 0;
            BitmapImage bitmapImage = new BitmapImage(new Uri("pack://application:,,,/GALRARIX.SoftMaxProGxP;component/Resources/Copy.png"));

            mCopyStatementsButton = AddCompositeHeaderButton(bitmapImage);
            mCopyStatementsButton.ToolTip = Properties.Resources.CopyStatementToolTip;
            mCopyStatementsButton.IsEnabled = true;
            mCopyStatementsButton.Command = mStatementsViewModel.CopyCommand;
        }
        public void PasteStatementButton()
        {
            // The gap after Paste is also 10 pixels, setting the copy and paste pair apart from
            // the signing buttons.
            mGroupSpacing = 5;
            BitmapImage bitmapImage = new BitmapImage(new Uri("pack://application:,,,/GALRARIX.SoftMaxProGxP;component/Resources/Paste.png"));

            mPasteStatementsButton = AddCompositeHeaderButton(bitmapImage);
            mPasteStatementsButton.ToolTip = Properties.Resources.PasteStatementToolTip;
            mPasteStatementsButton.IsEnabled = true;
            mPasteStatementsButton.Command = mStatementsViewModel.PasteCommand;
        }
        public void SignButton()
        {
            mGroupSpacing = 0;
            BitmapImage bitmapImage = new BitmapImage(new Uri("pack://application:,,,/GALRARIX.SoftMaxProGxP;component/Resources/Sign.png"));

            mSignStatementsButton = AddCompositeHeaderButton(bitmapImage);
            mSignStatementsButton.ToolTip = Properties.Resources.SignStatementToolTip;
            mSignStatementsButton.IsEnabled = true;
            mSignStatementsButton.Command = mStatementsViewModel.SignCommand;
        }
        public void RemoveSignatureButton()
        {
            mGroupSpacing = 0;
            BitmapImage bitmapImage = new BitmapImage(new Uri("pack://application:,,,/GALRARIX.SoftMaxProGxP;component/Resources/RemoveSign.png"));

            mRemoveSignatureStatementsButton = AddCompositeHeaderButton(bitmapImage);
            mRemoveSignatureStatementsButton.ToolTip = Properties.Resources.RemoveSignaturesStatementToolTip;
            mRemoveSignatureStatementsButton.IsEnabled = true;
            mRemoveSignatureStatementsButton.Command = mStatementsViewModel.RemoveSignCommand;
        }
        public void RemoveUserSignatureButton()
        {
            mGroupSpacing = 0;
            BitmapImage bitmapImage = new BitmapImage(new Uri("pack://application:,,,/GALRARIX.SoftMaxProGxP;component/Resources/RemoveUserSign.png"));

            mRemoveSignatureStatementsButton = AddCompositeHeaderButton(bitmapImage);
            mRemoveSignatureStatementsButton.ToolTip = Properties.Resources.RemoveUserSignaturesStatementToolTip;
            mRemoveSignatureStatementsButton.IsEnabled = true;
            mRemoveSignatureStatementsButton.Command = mStatementsViewModel.RemoveUserSignCommand;
        }

        public void PrintLockButton()
        {
            mGroupSpacing = 0;
            // Unlike the image buttons, this button gets its content and look entirely from the
            // named style resource.
            mSignStatementsButton = AddStatementPrintLockHeaderButton();
            mSignStatementsButton.IsEnabled = true;
            mSignStatementsButton.Command = mStatementsViewModel.PrintLockCommand;
        }

        public void StatementLockButton()
        {
            mGroupSpacing = 0;
            mRemoveSignatureStatementsButton = AddStatementLockHeaderButton();
            mRemoveSignatureStatementsButton.IsEnabled = true;
            mRemoveSignatureStatementsButton.Command = mStatementsViewModel.StatementLockCommand;
        }

        private Button AddCompositeHeaderButton(System.Windows.Media.ImageSource bitmapImage)
        {
            // The icon sits in an AutoDisabledImage as the button content; every image button is
            // 30 by 22 and styled from HeaderButtonStyle, and FindResource throws if that key is
            // not found.
            AutoDisabledImage bitmapContainer = new AutoDisabledImage();
            bitmapContainer.Source = bitmapImage;
            Button compositeHeaderButton = new Button();
            compositeHeaderButton.Content = bitmapContainer;
            compositeHeaderButton.Height = 22;
            compositeHeaderButton.Width = 30;
            compositeHeaderButton.Style = (Style)FindResource("HeaderButtonStyle");
            AddHeaderItem(compositeHeaderButton);
            return compositeHeaderButton;
        }

        private Button AddStatementLockHeaderButton()
        {
            Button compositeHeaderButton = new Button();
            compositeHeaderButton.Height = 22;
            compositeHeaderButton.Width = 30;
            compositeHeaderButton.Style = (Style)FindResource("StatementLockHeaderButtonStyle");
            AddHeaderItem(compositeHeaderButton);
            return compositeHeaderButton;
        }

        private Button AddStatementPrintLockHeaderButton()
        {
            Button compositeHeaderButton = new Button();
            compositeHeaderButton.Height = 22;
            compositeHeaderButton.Width = 30;
            compositeHeaderButton.Style = (Style)FindResource("StatementPrintLockHeaderButtonStyle");
            AddHeaderItem(compositeHeaderButton);
            return compositeHeaderButton;
        }

        private void AddColumnToHeaderBarGrid(GridLength width)
        {
            ColumnDefinition columnDefinition = new ColumnDefinition();
            columnDefinition.Width = width;
            int insertColumnBeforeIndex = (headerBarGrid.ColumnDefinitions.Count - 1); // We do not want to insert the column after the last column where the window buttons are.
            headerBarGrid.ColumnDefinitions.Insert(insertColumnBeforeIndex, columnDefinition);
        }

        private void AddElementToLastColumnInHeaderBarGrid(UIElement uiElement)
        {
            int lastColumn = (headerBarGrid.ColumnDefinitions.Count - 2); // Columns index start from zero so the index of the last column is number of column minus 2
            Grid.SetColumn(uiElement, lastColumn);
            headerBarGrid.Children.Add(uiElement);
        }

        /// <summary>
        /// Example with a header grid of 3 columns, the last holding the window buttons: the Auto
        /// column is inserted at index 2 (count 4), the element goes into column 4 - 2 = 2, then
        /// the spacing column is inserted at index 3 (count 5), leaving the window buttons at index
        /// 4; the next item then lands in column 4.
        /// </summary>
        private void AddHeaderItem(UIElement uiElement)
        {
            // Items start disabled; the button methods re-enable them after attaching their
            // commands.
            uiElement.IsEnabled = false;
            AddColumnToHeaderBarGrid(GridLength.Auto);
            AddElementToLastColumnInHeaderBarGrid(uiElement);
            // The gap is 5 pixels plus the mGroupSpacing value the caller set just before adding
            // this item.
            int spaceWidth = 5 + mGroupSpacing;
            AddSpaceAfterLastHeaderBarItem(spaceWidth);
        }

        private void AddSpaceAfterLastHeaderBarItem(int spaceWidth)
        {
            AddColumnToHeaderBarGrid(new GridLength(spaceWidth));
        }

        /// <summary>
        /// Handles the KeyDown event of the StatementsDialog View
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">KeyEventArgs containing information about the event</param>
        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape goes through CloseUI, so the view model references are cleared as well.
                CloseUI();
            }
        }
        /// <summary>
        /// Handles the MouseDoubleClick event of the mStatements ListBox
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">MouseButtonEventArgs containing information about the event</param>
        private void mStatements_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click opens the editor only while the document is unsigned and the user has
            // add or edit permission.
            if (!mStatementsViewModel.IsDocumentSigned && mStatementsViewModel.AddEditPermission)
            {
                mStatementsViewModel.EditCommand.Execute(null);
            }
        }

        public void ScrollIntoView(int statementIndex)
        {
            // Dispatcher.FromThread returns null on a thread that has no dispatcher, so the scroll
            // is queued only when this is called from a dispatcher thread. The queued call runs on
            // this window's dispatcher after work already queued there, and statementIndex must be
            // a valid index into the list's items.
            if ((Dispatcher.FromThread(Thread.CurrentThread)) != null)
            {
                Dispatcher.BeginInvoke(() =>
                {
                    mStatements.ScrollIntoView(mStatements.Items[statementIndex]);
                });
            }
        }

        public bool ConfirmationDialog(string confirmationText, string confirmationTitle)
        {
            // Returns true only when the user picks OK; Cancel or closing the message box gives
            // false.
            if (MessageBox.Show(this, confirmationText, confirmationTitle, MessageBoxButton.OKCancel, MessageBoxImage.Question) ==
                    MessageBoxResult.OK)
            {
                return true;
            }
            return false;
        }
    }
}
