using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

using SoftMaxPro.DynamicHelp;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxProApp
{   
    /// <summary>
    ///   The dialog used if the user has selected the add a section image command from the GxP menu.
    /// </summary>
    public sealed partial class SectionImageDialog : CustomizableWindow
    {
        private readonly SectionImageViewModel mSectionImageViewModel;
        private bool disposed;
        public static RoutedCommand SectionImageDialogHelpCommand = new RoutedCommand();

        /// <summary>
        ///   Initionalizes a new instance of the SectionImageDialog, sets its owner to the main window and centers it.
        /// </summary>
        /// <param name="sectionImageViewModel"> the view model associated with this view </param>
        public SectionImageDialog(SectionImageViewModel sectionImageViewModel)
        {
            // Must run first, because projectTree and the command bindings declared in the markup
            // do not exist until the markup is loaded.
            InitializeComponent();
            InitializeWindowProperties();
            mSectionImageViewModel = sectionImageViewModel;
            DataContext = mSectionImageViewModel;
            // The tree model has to be assigned before ApplyTreeViewTemplate runs, because that
            // method walks the items this assignment produces.
            projectTree.RootNodeModel = mSectionImageViewModel.DocumentTreeView;
            ApplyTreeViewTemplate();
        }

        /// <summary>
        ///   Changes the templates of the TreeView for this view by changing the bound template
        ///   of the treeviewitems found in section taskpanes.
        /// </summary>
        private void ApplyTreeViewTemplate()
        {
            foreach (TreeViewItem item in projectTree.Tree.Items)
            {
                // This is an exact type match, so subclasses of ExperimentSection keep the default
                // template. Every top-level header must be a TreeViewSection, or the cast throws.
                if (((TreeViewSection)item.Header).SelectedBaseSectionVM.GetType() == typeof(ExperimentSection))
                {
                    // Experiment sections get plain text headers and their children get radio
                    // buttons. FindResource throws if either key is missing from the resources.
                    item.HeaderTemplate = (DataTemplate)FindResource("textBlockCategoryTemplate");
                    foreach (TreeViewItem childItem in item.Items)
                        childItem.HeaderTemplate = (DataTemplate)FindResource("radioButtonCategoryTemplate");
                }
            }
        }

        /// <summary>
        ///   Executed when the user has selected the Okay button.  Closes the dialog and sets the dialog result to true.
        /// </summary>
        /// <param name="sender"> unused </param>
        /// <param name="e"> unused </param>
        private void CommandBinding_AddSectionImageExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Relies on CanExecute having already ensured an item is selected. SelectedSection is
            // written before the dialog closes, so the caller can read it once the dialog returns
            // true.
            mSectionImageViewModel.SelectedSection = ((TreeViewSection)((TreeViewItem)projectTree.Tree.SelectedItem).Header).SelectedBaseSectionVM;
            DialogResult = true;
            Close();
        }

        /// <summary>
        ///   Only able to execute if a section that is not an experiment section is selected.
        /// </summary>
        /// <param name="sender"> unused </param>
        /// <param name="e"> used to report whether the command can execute </param>
        private void CommandBinding_AddSectionImageCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command can be queried before the tree is built, hence the null checks. With no
            // selection, CanExecute stays at its default of false.
            if (projectTree != null && projectTree.Tree != null && projectTree.Tree.SelectedItem != null)
            {
                // Uses the same exact-type test as ApplyTreeViewTemplate, so an experiment section
                // itself is never accepted, only the items beneath it.
                if (((TreeViewSection)((TreeViewItem)projectTree.Tree.SelectedItem).Header).SelectedBaseSectionVM.GetType() != typeof(ExperimentSection))
                    e.CanExecute = true;
                else
                    e.CanExecute = false;
            }

        }

        /// <summary>
        ///   Initializes the window's properties like it's startup position.
        /// </summary>
        private void InitializeWindowProperties()
        {
            // Application.Current is null when no WPF Application object exists. The window must
            // never be made its own owner.
            if (Application.Current != null && this != Application.Current.MainWindow)
            {
                Owner = Application.Current.MainWindow;
            }
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        ///   Called when the help command is executed.  Loads the help file then loads the written docuemnt
        ///   relevant to the dialog.
        /// </summary>
        /// <param name="sender"> unused, object that raised the event </param>
        /// <param name="e"> unused </param>
        private void SectionImageHelp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToHelpFile();
        }

        /// <summary>
        ///   Checks to see if the help key, F1, is pushed down, then loads the help file.
        /// </summary>
        /// <param name="sender"> unused, object that raised the event </param>
        /// <param name="e"> contians information about the key that was pushed down </param>
        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Reads the live keyboard state rather than e.Key, so any key-down counts while F1 is
            // held.
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToHelpFile();
            }
        }

        /// <summary>
        ///   Shows the help topic for the current window.
        /// </summary>
        private static void NavigateToHelpFile()
        {
            string info = Properties.Resources.TopicIdSectionImageDialog;
            DynamicHelp.ShowHelpTopic(null, info);
        }

        /// <summary>
        ///   Checks to see if the help key is being pushed, F1.
        /// </summary>
        /// <param name="keyboardDevice"> the device object that contains the information
        ///   about which key is pushed down </param>
        /// <returns> a boolean, true if F1 is pushed down, flase if not </returns>
        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        /// <summary>
        ///   Calls the Dispose(true) method and tells the GarbageCollector to suppress finalization
        ///   for efficiency.
        /// </summary>
        public override sealed void Dispose()
        {
            Dispose(true);
            base.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///   Disposes of the objects in this class.
        /// </summary>
        /// <param name="disposing"> true if called from the Dispose() method, false if called
        ///   from the finalizer method </param>
        private void Dispose(bool disposing)
        {
            // The flag keeps the tree from being disposed a second time when Dispose is called
            // repeatedly.
            if(!disposed)
            {
                if(disposing)
                {
                    this.projectTree.Dispose();
                    base.Dispose();
                }
            }
            disposed = true;
        }
    }
}
