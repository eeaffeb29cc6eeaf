/*
 * A node in a checkable section tree, wrapping one of three sources: an ISection, serialized
 * section data, or a UI element. Selection propagates one level at a time. Changing a child
 * recomputes its parent, and changing a node with no parent pushes the state down to its children.
 * A static flag shared by every instance suppresses further propagation while one of these updates
 * is under way. Deselecting a node raises its SelectedEvent so an owner can react.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.DataPersistence;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class TreeViewSection : NodeModel
    {
        #region Private Members
        private bool mIsSectionSelected;
        private bool mIsSectionEnabled;
        /// <summary>
        /// Only one of the three source fields is set, depending on which constructor ran; the
        /// other two stay null.
        /// </summary>
        private readonly SerializableBaseSectionData mSerializableBaseSection;
        private readonly UIElement mBaseSection;
        private readonly ISection mBaseSectionVM;
        private TreeViewSection mParent;
        private EventHandler mSelectedEvent;
        /// <summary>
        /// Static, so it is one flag for all trees in the process, not one per tree. While it is
        /// true, selection changes on any node stop propagating.
        /// </summary>
        private static bool mSelectionChange;
        /// <summary>
        /// Holds the display name; only the serialized-data constructor assigns it.
        /// </summary>
        public override string Name { get; set; }

        /// <summary>
        /// Attaches the inherited ItemsCollectionChanged handler to Children; Unsubscribe removes
        /// the same handler.
        /// </summary>
        public override void SubscribeToItemsCollectionChanged()
        {
            Children.CollectionChanged += ItemsCollectionChanged;
        }

        public override void UnsubscribeToItemsCollectionChanged()
        {
            Children.CollectionChanged -= ItemsCollectionChanged;
        }

        #endregion

        #region Constructor

        public TreeViewSection()
        {
        }
        /// <summary>
        /// Nodes built from an ISection or a UIElement start selected. Nodes built from serialized
        /// data start unselected.
        /// </summary>
        public TreeViewSection(ISection section)
        {
            mBaseSectionVM = section;
            // The setter already propagates here, but with no parent and no children yet, the
            // update does nothing.
            IsSectionSelected = true;
            IsSectionEnabled = true;
        }

        public TreeViewSection(SerializableBaseSectionData node)
        {
            mSerializableBaseSection = node;
            // Doubling underscores is how WPF access text shows a literal underscore, so "Plate_1"
            // is stored as "Plate__1".
            Name = node.Name.Replace("_","__");
            IsSectionSelected = false;
            IsSectionEnabled = true;
        }

        public TreeViewSection(UIElement node)
        {
            mBaseSection = node;
            IsSectionSelected = true;
            IsSectionEnabled = true;
        }
        #endregion Constructor

        #region Public Properties

        public bool IsSectionSelected
        {
            get
            {
                return mIsSectionSelected;
            }
            set
            {
                // Field write, notification, propagation, then the event, in that order. Handlers
                // of SelectedEvent therefore see the tree already updated.
                mIsSectionSelected = value;
                OnPropertyChanged("IsSectionSelected");
                SetParentChildSelection();
                // Fires only on deselection, passing null as the event arguments.
                if(!mIsSectionSelected && SelectedEvent != null)
                {
                    SelectedEvent(this,null);
                }
            }
        }

        public bool IsSectionEnabled
        {
            get
            {
                return mIsSectionEnabled;
            }
            set
            {
                mIsSectionEnabled = value;
                OnPropertyChanged("IsSectionEnabled");
            }
        }

        private readonly ObservableCollection<TreeViewSection> mChildren = new ObservableCollection<TreeViewSection>();

        public ObservableCollection<TreeViewSection> Children
        {
            get { return mChildren; }
        }

        public SerializableBaseSectionData SelectedSection
        {
            get { return mSerializableBaseSection; }
        }

        public UIElement SelectedBaseSection
        {
            get { return mBaseSection; }
        }

        public ISection SelectedBaseSectionVM
        {
            get { return mBaseSectionVM; }
        }

        public TreeViewSection Parent
        {
            get
            {
                return mParent;
            }
            set
            {
                mParent = value;
            }
        }

        public EventHandler SelectedEvent
        {
            get
            {
                return mSelectedEvent;
            }
            set
            {
                mSelectedEvent = value;
            }
        }
        #endregion Public Properties
        #region Private Events

        private void ChangeParentSettings()
        {
            // A parent stays selected if at least one sibling is both selected and enabled. With
            // children A (now off) and B (on, enabled), the parent stays on; with both off, it
            // turns off.
            bool isChildChecked = false;
            // Set before writing the parent's state so the parent's own setter doesn't push back
            // down to the children or on up to its parent.
            mSelectionChange = true;
            foreach (TreeViewSection child in Parent.Children)
            {
                if (child.IsSectionSelected && child.IsSectionEnabled)
                {
                    isChildChecked = true;
                    break;
                }
            }
            Parent.IsSectionSelected = isChildChecked;
            mSelectionChange = false;
        }

        /// <summary>
        /// Each child takes this node's state only if it is enabled, so disabled children always
        /// end up deselected. Because the flag is set, grandchildren are not updated.
        /// </summary>
        private void ChangeChildSettings()
        {
            if(Children.Count > 0)
            {
                mSelectionChange = true;
                foreach (TreeViewSection child in Children)
                {
                    child.IsSectionSelected = child.IsSectionEnabled && IsSectionSelected;
                }
                mSelectionChange = false;
            }
        }

        private void SetParentChildSelection()
        {
            // A node with a parent only updates upward; only a node without a parent updates its
            // children.
            if (Parent != null && mSelectionChange == false)
            {
                ChangeParentSettings();
            }
            else if (mSelectionChange == false)
            {
                ChangeChildSettings();
            }
        }
        #endregion Private Events

    }
}
