/*
 * Provides the tree-node base that group types and groups share: a name kept in a field, a
 * HasChild flag whose setter raises a property-change notice, and an IsGroupType marker that
 * subclasses set.
 */
namespace GALRARIX.PlateMap.ViewModel
{
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

    public class GroupTreeItemViewModel : NodeModel
    {
        private string mName;

        private bool mHasChild;

        public override string Name
        {
            get
            {
                return this.mName;
            }

            set
            {
                this.mName = value;
            }
        }
        
        public bool HasChild
        {
            get
            {
                return this.mHasChild;
            }
            set
            {
                this.mHasChild = value;
                this.OnPropertyChanged("HasChild");
            }
        }

        public bool IsGroupType { get; set; }

        /// <summary>
        /// Does nothing here; GroupTypeViewModel overrides it to watch its group list.
        /// </summary>
        public override void SubscribeToItemsCollectionChanged()
        {
        }
    }
}
