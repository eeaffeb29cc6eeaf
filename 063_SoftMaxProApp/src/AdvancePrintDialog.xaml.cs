/*
 * Dialog that lets the user choose document sections from a project tree and then print or preview
 * them. The view model drives both the tree and the checks that enable the commands. The print
 * manager passed in does the actual printing. Print and preview each send a PrintRequest of the
 * matching type that carries the view model, then close the dialog. Select all and deselect all
 * change the sections' selection state through the view model. F1 or the help command opens the
 * dialog's help topic.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Windows.Markup;
using GALRARIX.Printing;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxPro.Constants;
using SoftMaxPro.DynamicHelp;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;
using Point = System.Windows.Point;
using UserControl = System.Windows.Controls.UserControl;


namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for AdvancePrintDialog.xaml
    /// </summary>
    public sealed partial class AdvancePrintDialog : CustomizableWindow
    {

        #region Fields
        /// <summary>
        /// Shared by the DataContext, the project tree and every command handler.
        /// </summary>
        private readonly AdvancePrintViewModel mAdvancePrintViewModel;
        /// <summary>
        /// Receives the print and preview requests; this dialog does not print itself.
        /// </summary>
        private SoftMaxProPrintManager mSnapshotManagerUI;

        #endregion //Fields



        #region Commands

        /// <summary>
        /// Static routed command that the XAML can bind to AdvancePrintHelp_Executed.
        /// </summary>
        public static RoutedCommand AdvancePrintDialogHelpCommand = new RoutedCommand();

        #endregion //Commands

        #region Constructor

        public AdvancePrintDialog(AdvancePrintViewModel printViewModel, SoftMaxProPrintManager smpPrintManager)
        {
            InitializeComponent();
            InitializeWindowProperties();

            // Set AdvancePrintViewModel, store locally and set as DataContext
            mAdvancePrintViewModel = printViewModel;
            // Set before the tree is given its root so bindings resolve against this view model.
            DataContext = mAdvancePrintViewModel;

            // The tree shows the view model's document tree, so tree selections and the print
            // checks read the same data.
            projectTree.RootNodeModel = mAdvancePrintViewModel.DocumentTreeView;
            mSnapshotManagerUI = smpPrintManager;
        }


        #endregion //Constructor


        #region Event Handlers

        #region AdvancePrintDialogCreation

        /// <summary>
        /// Load handler with no work.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }


        #endregion  //AdvancePrintDialogCreation



        #region PrintAll

        private void CommandBinding_PrintAllExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The request holds the whole view model, so the print manager reads the selected
            // sections itself.
            mSnapshotManagerUI.DoPrintOperation(new PrintRequest() { RequestType = PrintRequestType.Print, AdvancedPrintingViewModel = mAdvancePrintViewModel});
            Close();
        }

        /// <summary>
        /// CanExecute starts false and is only set to true here, so printing stays disabled until
        /// at least one section is selected.
        /// </summary>
        private void CommandBinding_PrintAllCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if(mAdvancePrintViewModel != null && mAdvancePrintViewModel.CheckIfSectionsSelectedForPrint())
            {
                e.CanExecute = true;
            }
        }


        #endregion  //Print All



        #region PrintPreviewAll

        /// <summary>
        /// Same flow as print, but with the Preview request type.
        /// </summary>
        private void CommandBinding_PrintPreviewAllExecuted(object sender, ExecutedRoutedEventArgs e)
        {
                mSnapshotManagerUI.DoPrintOperation(new PrintRequest() {RequestType = PrintRequestType.Preview,AdvancedPrintingViewModel = mAdvancePrintViewModel});
                Close();
        }


        /// <summary>
        /// Enabled under the same selection rule as print.
        /// </summary>
        private void CommandBinding_PrintPreviewAllCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if(mAdvancePrintViewModel != null && mAdvancePrintViewModel.CheckIfSectionsSelectedForPrint())
            {
                e.CanExecute = true;
            }
        }


        #endregion  //Print Preview All

        #region MyAdvancedPrintingHelp

        private void AdvancePrintHelp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToHelpFile();
        }


        #endregion  //MyAdvancedPrintingHelp

        #region Window_KeyDown

        /// <summary>
        /// Tests the keyboard device's current state rather than e.Key, so any key event while F1
        /// is held opens help.
        /// </summary>
        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToHelpFile();
            }
        }

        #endregion //Window_KeyDown

        #endregion  //Event Handlers

        #region Private Methods

        /// <summary>
        /// Opens the help topic from the resource file with no owner argument.
        /// </summary>
        private static void NavigateToHelpFile()
        {
            string helpTopic = Properties.Resources.TopicIdAdvancedPrintDialog;
            DynamicHelp.ShowHelpTopic(null, helpTopic);
        }

        /// <summary>
        /// Skips setting the owner when this window is the main window, because a window cannot own
        /// itself, and when there is no Application.
        /// </summary>
        private void InitializeWindowProperties()
        {
            if (Application.Current != null && this != Application.Current.MainWindow)
            {
                Owner = Application.Current.MainWindow;
            }

            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        #endregion //Private Methods

        #region DeSelect All

        private void CommandBinding_DeSelectAllExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            mAdvancePrintViewModel.ChangeStateOfSections(false);
        }


        /// <summary>
        /// Deselect all is enabled only while something is selected.
        /// </summary>
        private void CommandBinding_DeSelectAllCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (mAdvancePrintViewModel != null && mAdvancePrintViewModel.CheckIfSectionsSelectedForPrint())
            {
                e.CanExecute = true;
            }
        }


        #endregion   //DeSelect All

        #region Select All

        private void CommandBinding_SelectAllExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            mAdvancePrintViewModel.ChangeStateOfSections(true);
        }

        /// <summary>
        /// Select all uses the view model's own flag rather than the selection check.
        /// </summary>
        private void CommandBinding_SelectAllCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (mAdvancePrintViewModel != null && mAdvancePrintViewModel.IsSelectedAllEnable)
            {
                e.CanExecute = true;
            }
        }

        #endregion  //Select All

        #region IDisposable

        /// <summary>
        /// handling the diposable process of the Project tree here
        /// </summary>
        public override void Dispose()
        {
            // The project tree is disposed before the base window cleanup.
            projectTree.Dispose();
            base.Dispose();
        } 

        #endregion

    }
}
