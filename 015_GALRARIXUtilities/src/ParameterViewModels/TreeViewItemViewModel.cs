/*
 * Base for tree nodes, holding a parent link, a child collection and an expansion flag that
 * notifies bound views.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace GALRARIX.Utilities.ParameterViewModels
{
    public class TreeViewItemViewModel : NotifyPropertyChangedImplementation
    {
        private TreeViewItemViewModel mParent;
        private ObservableCollection<TreeViewItemViewModel> mChildren; 
        private bool mIsExpanded;
        
        /// <summary>
        /// The base constructor creates Children before a subclass constructor body runs, so a
        /// subclass can fill it from there.
        /// </summary>
        protected TreeViewItemViewModel(TreeViewItemViewModel parent)
        {
            mParent = parent;
            mChildren = new ObservableCollection<TreeViewItemViewModel>();
        }

        public TreeViewItemViewModel Parent
        {
            get { return mParent; }
        }

        public ObservableCollection<TreeViewItemViewModel> Children
        {
            get { return mChildren; }
        }

        public bool IsExpanded
        {
            get { return mIsExpanded; }
            set
            {
                // PropertyChanged fires only when the value actually changes.
                if (value != mIsExpanded)
                {
                    mIsExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Empty hook; subclasses override it to add their child nodes.
        /// </summary>
        protected virtual void LoadChildren()
        {
        }
    }
}
