/*
 * A tree node for one folder path in the database, carrying identifiers and state flags that XAML
 * can bind to. GetFullPathName walks up the logical Parent chain and joins each node's header,
 * each followed by a slash. IsDeleteEnabled combines three conditions: the node has no child
 * items, is not the root, and holds no documents. The document count is set by callers and starts
 * at 1, not 0.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    /// <summary>
    /// Interaction logic for PathTreeViewItem.xaml
    /// </summary>
    [Serializable]
    public partial class PathTreeViewItem : TreeViewItem
    {
        public PathTreeViewItem()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty ParentGuidProperty =
            DependencyProperty.Register("ParentGuid", typeof (Guid), typeof (PathTreeViewItem), new FrameworkPropertyMetadata());

        public static readonly DependencyProperty ProjectGuidProperty =
            DependencyProperty.Register("ProjectGuid", typeof (Guid), typeof (PathTreeViewItem), new FrameworkPropertyMetadata());

        /// <summary>
        /// PathGuid is a plain CLR property, not a dependency property, so it cannot be a binding
        /// target and raises no change notification.
        /// </summary>
        public Guid PathGuid { get; set; }

        [Bindable(true)]
        public Guid ParentGuid
        {
            get { return (Guid) GetValue(ParentGuidProperty); }
            set { SetValue(ParentGuidProperty, value); }
        }

        [Bindable(true)]
        public Guid ProjectGuid
        {
            get { return (Guid) GetValue(ProjectGuidProperty); }
            set { SetValue(ProjectGuidProperty, value); }
        }

        public static readonly DependencyProperty IsRootNodeProperty =
            DependencyProperty.Register("IsRootNode", typeof(bool), typeof(PathTreeViewItem), new FrameworkPropertyMetadata());

        [Bindable(true)]
        public bool IsRootNode
        {
            get { return (bool)GetValue(IsRootNodeProperty); }
            set { SetValue(IsRootNodeProperty, value); }
        }

        public string Description { get; set; }

        public static readonly DependencyProperty IsDeletedProperty =
            DependencyProperty.Register("IsDeleted", typeof(bool), typeof(PathTreeViewItem), new FrameworkPropertyMetadata());

        [Bindable(true)]
        public bool IsDeleted
        {
            get { return (bool)GetValue(IsDeletedProperty); }
            set { SetValue(IsDeletedProperty, value);}
        }

        public static readonly DependencyProperty InactiveProperty =
            DependencyProperty.Register("Inactive", typeof(bool), typeof(PathTreeViewItem), new FrameworkPropertyMetadata());

        [Bindable(true)]
        public bool Inactive
        {
            get { return (bool)GetValue(InactiveProperty); }
            set { SetValue(InactiveProperty, value); }
        }


        public string GetFullPathName()
        {
            return GetFullPathHelper(this);
        }

        /// <summary>
        /// Starting at 1 makes a new node count as non-empty, so IsDeleteEnabled stays false until
        /// a caller sets the count to 0.
        /// </summary>
        private int mNumberOfDocumentsInPath = 1;

        public int NumberOfDocumentsInPath
        {
            get { return mNumberOfDocumentsInPath; }
            set { mNumberOfDocumentsInPath = value; }
        }

        /// <summary>
        /// All three conditions must hold at once; a root node can never be deleted, even when
        /// empty.
        /// </summary>
        public bool IsDeleteEnabled { get {return Items.IsEmpty && !IsRootNode && NumberOfDocumentsInPath == 0; }  }

        private readonly char mSlash = '/';
        
        /// <summary>
        /// Recursion ends at a null item or a node with no logical parent. If the parent is not a
        /// PathTreeViewItem, such as the TreeView itself, the "as" cast gives null and adds
        /// nothing. Example: node "B" under "A", which sits directly in a TreeView, yields "A/" +
        /// "B/" = "A/B/".
        /// </summary>
        private string GetFullPathHelper(PathTreeViewItem item)
        {
            if (item == null)
            {
                return string.Empty;
            }

            // Every segment gets a trailing slash, so a non-empty result always ends with '/'.
            var nameOfItem = item.Header.ToString() + mSlash.ToString();
            if (item.Parent == null)
            {
                return nameOfItem;
            }

            return GetFullPathHelper(item.Parent as PathTreeViewItem) + nameOfItem;
        }

    }
}
