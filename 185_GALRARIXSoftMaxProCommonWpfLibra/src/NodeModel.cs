using System.Drawing;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System.Xml.Serialization;
using System.Globalization;


namespace GALRARIX.SoftMaxPro.CommonWpfLibraryModel
{
   

    /// <summary>
    /// Base class for Section view on the DockableResult pane
    /// NodeModel is a hierarchical structure. Each node/NodeModel can have parent.
    /// </summary>
    public abstract class NodeModel : NotifyPropertyChanged
    {
        #region Data Members

        /// <summary>
        /// Parent node of the current node.
        /// </summary>
        private NodeModel mParentNode;

        /// <summary>
        /// Child nodes of the current node.
        /// Child node of the node is also type of NodeModel.
        /// </summary>
        protected ObservableCollection<NodeModel> mLeaves;

        /// <summary>
        /// To verify the section is expanded.
        /// </summary>
        private bool isExpanded = true;
        /// <summary>
        /// To verify the current node is selected.
        /// </summary>
        protected bool isNodeSelected;
        /// <summary>
        /// To verify the current node is enabled.
        /// </summary>
        private bool isNodeEnabled = true;
        /// <summary>
        /// To verify whether the sections are multiple sections are selected or not.
        /// </summary>
        private bool isNodePartOfMultipleSelection = false;
        /// <summary>
        /// Section selection change.
        /// </summary>
        protected EventHandler SelectionChanged;


        /// <summary>
        /// Selection reset change.
        /// </summary>
        protected EventHandler SelectionResetChanged;

        /// <summary>
        /// To verify the selected section should be exported.
        /// </summary>
        private bool mIsSelectedSectionToBeExported = false;

        /// <summary>
        /// Section ID will start with the SectionIDPrefix. 
        /// SectionID will be unique for every section.
        /// </summary>
        private string _sectionID;

        /// <summary>
        /// Whether the current node has been disposed.
        /// </summary>
        private bool mIsDisposed = false;
        #endregion

        /// <summary>
        /// Leaves collection has been changed event.
        /// </summary>
        public event EventHandler LeavesModifiedEvent;

        #region Abstract Properties

        /// <summary>
        /// Section Name
        /// Not ignoring the name on serialization.
        /// This would help to set the proper section history name.
        /// </summary>
        [XmlAttribute]
        public abstract string Name { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The leaves collection exists before the derived subscription runs, because
        /// SubscribeToItemsCollectionChanged is a virtual call made from this base constructor,
        /// before derived constructors have run.
        /// </summary>
        protected NodeModel()
        {
            mLeaves = new ObservableCollection<NodeModel>();
            SubscribeToItemsCollectionChanged();
        }

        #endregion

        #region Virtual Properties

        [XmlAttribute]
        public virtual string UniqueID
        {
            get
            {
                // The ID is made once on first read and kept; a node whose UniqueSectionName is
                // empty gets no ID until a setter supplies one.
                if (string.IsNullOrEmpty(_sectionID) && !string.IsNullOrEmpty(UniqueSectionName))
                {
                    // The ID is the section name, an underscore and a new GUID, so two nodes with
                    // the same name still get different IDs.
                    _sectionID = GenerateID(UniqueSectionName);
                }
                return _sectionID;
            }
            set
            {
                _sectionID = value;
            }
        }

        public virtual string UniqueSectionName { get { return string.Empty; } }

        public virtual string IconPath
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual string SectionIconBackground
        {
            get
            {
                return Color.Transparent.Name;
            }
        }

        /// <summary>
        /// To verify whether the child nodes are enabled.
        /// </summary>
        [XmlIgnore]
        public virtual Boolean IsEnabled
        {
            get
            {
                return isNodeEnabled;
            }
            set
            {
                // The change check keeps repeated writes of the same value from raising
                // PropertyChanged.
                if (isNodeEnabled != value)
                {
                    isNodeEnabled = value;
                    OnPropertyChanged<bool>(() => IsEnabled);
                }
            }
        }

        /// <summary>
        /// To verify whether the child nodes are selected .
        /// </summary>
        [XmlIgnore]
        public virtual bool IsSelected
        {
            get
            {
                return isNodeSelected;
            }
            set
            {
                if (isNodeSelected != value)
                {
                    isNodeSelected = value;
                    // Selecting or deselecting a node also sets its multiple-selection flag to the
                    // same value, and that setter raises SelectionChanged.
                    IsPartOfMultipleSelection = value;
                    OnPropertyChanged<Boolean>(() => IsSelected);
                }
            }
        }

        /// <summary>
        /// To verify whether the sections are multiple sections are selected or not.
        /// </summary>
        [XmlIgnore]
        public virtual bool IsPartOfMultipleSelection
        {
            get
            {
                return isNodePartOfMultipleSelection;
            }
            // This setter has no change check, so SelectionChanged and PropertyChanged fire on
            // every write, even when the value is unchanged.
            set
            {
                isNodePartOfMultipleSelection = value;

                if (SelectionChanged != null)
                {
                    SelectionChanged(this, null);
                }

                OnPropertyChanged<Boolean>(() => IsPartOfMultipleSelection);
            }
        }

        /// <summary>
        /// To verify whether the child nodes are expanded.
        /// </summary>
        [XmlIgnore]
        public virtual Boolean IsExpanded
        {
            get
            {
                return isExpanded;
            }
            // There is no change check here, so every assignment raises PropertyChanged.
            set
            {
                isExpanded = value;
                OnPropertyChanged<bool>(() => IsExpanded);
            }
        }

        /// <summary>
        /// To verify the selected section should be exported.
        /// </summary>
        [XmlIgnore]
        public virtual Boolean IsSelectedSectionToBeExported
        {
            get
            {
                return mIsSelectedSectionToBeExported;
            }
            set
            {
                mIsSelectedSectionToBeExported = value;
                OnPropertyChanged<bool>(() => IsSelectedSectionToBeExported);
            }
        }

        /// <summary>
        /// If child leaves are not available for the particular node
        /// then that node is considered as leaf node.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<NodeModel> Leaves
        {
            get
            {
                return mLeaves;
            }
        }

        /// <summary>
        /// Parent node for the current node.
        /// </summary>
        [XmlIgnore]
        public NodeModel ParentNode
        {
            get
            {
                return mParentNode;
            }
            set
            {
                mParentNode = value;
            }
        }

        /// <summary>
        /// To force the expansion of the collapsed sections
        /// while selection changes.
        /// </summary>
        [XmlIgnore]
        public Boolean ForceExpansion { get; set; }
        #endregion

        /// <summary>
        /// To verify the current node is disposed.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return mIsDisposed;
            }
        }

        #region Virtual Methods

        /// <summary>
        /// To release the unmanaged resources and clear the managed resources.
        /// </summary>
        public virtual void Dispose()
        {
            // Disposing twice is harmless: the unsubscribe and clear run only on the first call.
            if(!mIsDisposed)
            {
                // The handler is detached before the leaves are cleared, so clearing does not
                // reach ItemsCollectionChanged.
                UnsubscribeToItemsCollectionChanged();
                mParentNode = null;
                mLeaves.Clear();
            }
            mIsDisposed = true;
        }

        /// <summary>
        /// Uniquely identify the section.
        /// </summary>
        /// <param name="prefix">Section prefix('DataGrid','FDataGrid').</param>
        /// <returns>Section Identifier</returns>
        public virtual string GenerateID(string prefix)
        {
            // The outer string.Format gets no arguments and returns its input unchanged; only the
            // inner call builds the ID.
            return string.Format(string.Format(CultureInfo.InvariantCulture, "{0}_{1}", prefix, Guid.NewGuid()));
        }

        /// <summary>
        /// Fires the leaves modified event handler.
        /// </summary>
        public void FireLeavesModifiedEventHandler()
        {
            if (LeavesModifiedEvent != null)
            {
                LeavesModifiedEvent(this, null);
            }
        }

        /// <summary>
        /// To select the proper section based on the keyboard and mouse modes.
        /// </summary>
        /// <param name="clickedOn">Mouse clicked on.</param>
        /// <param name="keyPressed">Keyboard key pressed.</param>
        /// <param name="clickCount">Mouse click count.</param>
        public virtual void SelectSection(ClickedOn clickedOn, KeyboardKeyPressed keyPressed, ClickCount clickCount)
        {
            // The base class ignores the click target, keys and click count and always selects
            // this node; derived sections may handle them.
            IsSelected = true;            
        }

        public virtual void OpenNode()
        {

        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// For every property change in the leaves "ItemsCollectionChanged" will get raised.
        /// </summary>
        public abstract void SubscribeToItemsCollectionChanged();

        #endregion

        #region Virtual Methods

        /// <summary>
        /// Unsubscribed the proprty changes event
        /// </summary>
        public virtual void UnsubscribeToItemsCollectionChanged()
        {

        }

        /// <summary>
        /// For every property change in the leaves "ItemsCollectionChanged" will get raised
        /// </summary>
        /// <param name="sender">NodeLeaves</param>
        /// <param name="e">Notify collection change event args</param>
        protected void ItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    // New items are inserted one after another from NewStartingIndex, so a batch
                    // keeps its order within the leaves.
                    int startIndex = e.NewStartingIndex;
                    foreach (NodeModel node in e.NewItems)
                    {
                        // Each added child gets this node as its parent, which keeps ParentNode
                        // consistent with Leaves.
                        node.ParentNode = this;
                        mLeaves.Insert(startIndex, node);
                        // LeavesModifiedEvent is raised once for each item, not once for the
                        // batch.
                        FireLeavesModifiedEventHandler();
                        startIndex++;
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (NodeModel node in e.OldItems)
                    {
                        // A removed child's parent is cleared so it no longer refers to this node.
                        node.ParentNode = null;
                        mLeaves.Remove(node);
                        FireLeavesModifiedEventHandler();
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Only the first new item is used, so a Replace of more than one item is
                    // applied only partly.
                    mLeaves[e.OldStartingIndex] = e.NewItems[0] as NodeModel;
                    mLeaves[e.OldStartingIndex].ParentNode = this;
                    FireLeavesModifiedEventHandler();
                    break;
                case NotifyCollectionChangedAction.Move:
                    mLeaves.Move(e.OldStartingIndex, e.NewStartingIndex);
                    FireLeavesModifiedEventHandler();
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A Reset changes nothing here, so the leaves keep their current content after
                    // the source is cleared.
                    break;
            }
        }

        /// <summary>
        /// To move the child nodes in particular node.
        /// </summary>
        /// <param name="sourceItemIndex">source index</param>
        /// <param name="targetItemIndex">target index</param>
        public virtual void Move(int sourceItemIndex, int targetItemIndex)
        {
        }
        #endregion
    }
}
