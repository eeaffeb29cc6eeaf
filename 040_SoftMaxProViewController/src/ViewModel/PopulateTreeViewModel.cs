using System.Collections.ObjectModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;


namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// View model class that holds collection of document section for Treeview hierarchy.
    /// It also handles the item checked state change logic.
    /// </summary>
    public class PopulateTreeViewModel : NodeModel
    {

        #region constructor
        /// <summary>
        /// default constructor
        /// </summary>
        public PopulateTreeViewModel()
        {
        }
        #endregion

        #region protected methods
        /// <summary>
        /// This method subscribe to event that triggers when collection gets changed
        /// </summary>
        public override void SubscribeToItemsCollectionChanged()
        {
            // Subscribing twice without unsubscribing would run ItemsCollectionChanged twice for
            // each change.
            mDocumentContentViewModel.CollectionChanged += ItemsCollectionChanged;
        }

        /// <summary>
        /// This method unsubscribe to event that triggers when collection gets changed
        /// </summary>
        public override void UnsubscribeToItemsCollectionChanged()
        {
            mDocumentContentViewModel.CollectionChanged -= ItemsCollectionChanged;
        }
        #endregion

        #region readonly private member variable
        private readonly ObservableCollection<TreeViewSection> mDocumentContentViewModel = new ObservableCollection<TreeViewSection>();
        #endregion
        
        #region public properties
        /// <summary>
        /// Sections shown in the tree view.
        /// </summary>
        public ObservableCollection<TreeViewSection> DocumentContent
        {
            get
            {
                return mDocumentContentViewModel;
            }
        }

        /// <summary>
        /// Implements abstract property; the name is fixed.
        /// </summary>
        public override string Name 
        {
            get
            {
                return "PopulateTreeViewModel";
            }
            // Assignments are ignored, and the name is always "PopulateTreeViewModel".
            set
            {
            }
        }
        #endregion
    }
}
