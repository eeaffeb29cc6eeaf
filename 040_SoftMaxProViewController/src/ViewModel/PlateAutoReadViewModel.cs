using System;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System.Windows.Input;
using SoftMaxPro.ViewController.AuditTrail.Messages;
using System.Text;


namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// The class that will hold the data and functionality for spectra auto read for particular experiment.
    /// </summary>
    public class PlateAutoReadViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Command used to apply the auto read settings.
        /// </summary>
        public static RoutedCommand AutoRead;

        #region private member variable
        private readonly PopulateTreeViewModel mPopulateTreeViewModel;
        private IExperimentSection mSelectedExperiment;
        private bool mIsDelayEnabled;
        private int mDelayTime;
        private DocumentController mDocumentController;
        private bool mSettingIsInError = false;
        #endregion

        #region events
        /// <summary>
        /// delegate for closedialog
        /// </summary>
        public delegate void CloseDialogEventHandler();

        /// <summary>
        /// delegate event for closedialog
        /// </summary>
        public event CloseDialogEventHandler CloseAutoReadDialog;
        #endregion

        #region public properties
        
        /// <summary>
        /// public property to enable and disable delaytime textbox
        /// </summary>
        public bool IsDelayEnabled
        {
            get
            {
                return mIsDelayEnabled;
            }
            set
            {
                mIsDelayEnabled = value;
                OnPropertyChanged("IsDelayEnabled");
            }
        }

        /// <summary>
        /// Property used to track wheather SettingIsInError
        /// </summary>
        public bool SettingIsInError
        {
            get { return mSettingIsInError; }
            set { mSettingIsInError = value; }
        }
        /// <summary>
        /// public property to get delaytime in terms of seconds
        /// </summary>
        public int DelayTime
        {
            get
            {
                // Stored in milliseconds and exposed in whole seconds. For example, 2500 ms reads
                // as 2 seconds, and setting 3 stores 3000.
                return (int)TimeSpan.FromMilliseconds(mDelayTime).TotalSeconds;
            }
            set
            {
                mDelayTime = (int)TimeSpan.FromSeconds(value).TotalMilliseconds;
                OnPropertyChanged("DelayTime");
            }
        }
        #endregion

        public PlateAutoReadViewModel(DocumentController documentController)
        {
            mDocumentController = documentController;
            mSelectedExperiment = documentController.SelectedDocument.SelectedExperiment;
            // This replaces the static command each time a dialog model is created, so bindings
            // must pick up the current instance.
            AutoRead = new RoutedCommand();
            mPopulateTreeViewModel = new PopulateTreeViewModel();
            // The delay is loaded from the experiment but only written back when the command runs.
            // Cancelling leaves the experiment unchanged.
            mDelayTime = mSelectedExperiment.PlateSectionAutoReadDelayTime;
        }

        internal bool CheckIfSectionsSelectedForAutoRead()
        {

            if(mPopulateTreeViewModel != null && mPopulateTreeViewModel.DocumentContent != null)
            {
                foreach (TreeViewSection rootNode in mPopulateTreeViewModel.DocumentContent)
                {
                    foreach (TreeViewSection childNode in rootNode.Children)
                    {
                        if(childNode.IsSectionSelected)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private void OnCloseDialog()
        {
            CloseDialogEventHandler handler = CloseAutoReadDialog;
            if (handler != null)
            {
                handler();
            }
        }

        #region public method
        /// <summary>
        /// This method will populate treeview for autoread dialog
        /// </summary>
        /// <returns>PopulateTreeViewModel</returns>
        public PopulateTreeViewModel PopulateTreeViewForAutoRead()
        {
            mPopulateTreeViewModel.DocumentContent.Clear();

            var autoreadingSections = new System.Collections.ObjectModel.Collection<BaseSection>();

            //Creates a top level TreeViewSection node for the experiment
            var rootNode = new TreeViewSection(mSelectedExperiment) { Name = mSelectedExperiment.Name.Replace("_", "__") };
            mPopulateTreeViewModel.DocumentContent.Add(rootNode);

            foreach (BaseSection baseSection in mSelectedExperiment.SectionList)
            {
                //if BaseSection is type of PlateSection 
                if (baseSection.GetType() == typeof(PlateSection))
                {
                    //Create a TreeViewSection node for base section
                    var childNode = new TreeViewSection(baseSection) { Name = baseSection.Name.Replace("_", "__") };
                    rootNode.Children.Add(childNode);
                    //Set the parent of the node
                    childNode.Parent = rootNode;
                    childNode.IsSectionEnabled = baseSection.IsEnabled;
                    childNode.IsSectionSelected = (baseSection as PlateSection).AutoRead;
                    autoreadingSections.Add(baseSection);
                }
            }
            return mPopulateTreeViewModel;
        }
        #endregion

        #region executecommand and cancecommand
        /// <summary>
        /// This method will read value from treeview and process auto read configaration data
        /// from treeview and perform necesssry operation.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">executed event argument</param>
        public void ExecuteAutoReadCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var builder = new StringBuilder();
            if (mPopulateTreeViewModel != null && mPopulateTreeViewModel.DocumentContent != null)
            {
                foreach (TreeViewSection rootNode in mPopulateTreeViewModel.DocumentContent)
                {
                    foreach (TreeViewSection childNode in rootNode.Children)
                    {
                        (childNode.SelectedBaseSectionVM as PlateSection).AutoRead = childNode.IsSectionSelected;
                        string nodestr = childNode.Name + ": " + (childNode.IsSectionSelected ? Properties.Resources.Yes : Properties.Resources.No);
                        builder.Append(nodestr);
                        builder.AppendLine();
                    }
                }
            }
            // Removes the final line break, assuming it is two characters long, so the audit text
            // has no trailing empty line.
            if (builder.Length >= 2)
                builder.Remove(builder.Length - 2, 2);
            // The delay is saved even when no section is selected. The audit message logs the
            // delay in seconds, rounded down.
            mSelectedExperiment.PlateSectionAutoReadDelayTime = mDelayTime;
            mDocumentController.AuditLog.Audit(new AutoReadAuditMessage(mDocumentController.SelectedDocument, mSelectedExperiment, builder.ToString(), this.DelayTime));
            OnCloseDialog();     
        }

        /// <summary>
        /// This method will enable the delay setting if atleast one section is selected for spectra autoread.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">execute event argument</param>
        public void CanExecuteAutoReadCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            IsDelayEnabled = CheckIfSectionsSelectedForAutoRead();
            // Runs on every re-query. It refreshes whether the delay box is enabled and blocks the
            // command while the setting is flagged as in error.
            e.CanExecute = !mSettingIsInError;
        }
        #endregion
    }
}
