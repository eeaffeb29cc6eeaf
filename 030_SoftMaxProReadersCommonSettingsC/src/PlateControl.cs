/*
 * Shows a plate of wells as an ItemsControl whose items are wells laid out in row-major order. The
 * row header, column header and grid come from the template. A nested selection controller listens
 * to preview mouse events and hit-tests the headers and the grid. It turns clicks and drags into
 * cell, row, column or select-all selections, writes the shared SelectedItems list and pushes
 * IsSelected onto the wells through OnSelectionChanged. Wells that share a group are gathered into
 * clusters on a background dispatcher pass and stored in Clusters, and a nested adorner draws each
 * group's name over its clusters. The controller and adorner are built on Loaded and torn down on
 * Unloaded, and the scrolling members forward to the grid part.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GALRARIX.PlateControl;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.Readers.CommonSettingsComponents.PlateControl2
{
    /// <summary>
    /// Items map to cells by index: index = row * Columns + column, so with the default 12 columns
    /// the cell at row 2, column 3 is item 27. The three template parts are looked up in
    /// OnApplyTemplate. When the grid part is missing, the scrolling members do nothing or report
    /// zero.
    /// </summary>
    [TemplatePart(Name = "PART_RowHeader", Type = typeof(PlateHeader))]
    [TemplatePart(Name = "PART_ColumnHeader", Type = typeof(PlateHeader))]
    [TemplatePart(Name = "PART_Grid", Type = typeof(PlateGrid))]
    public class PlateControl : ItemsControl, IScrollInfo
    {
        #region private fields

        /// <summary>
        /// Template grid that lays out the wells; the controller hit-tests it, the scrolling
        /// members forward to it, and the group-label adorner is attached to it.
        /// </summary>
        private PlateGrid mGrid;
        /// <summary>
        /// Header parts whose Length follows Rows and Columns; DoHitTest asks them before the grid,
        /// so a press on a header wins over the grid.
        /// </summary>
        private PlateHeader mRowHeader;
        private PlateHeader mColHeader;
        /// <summary>
        /// Set only while group labels are attached to an adorner layer; OnClustersChanged uses it
        /// to redraw the labels when the cluster map is replaced.
        /// </summary>
        private PlateControlAdorner mAdorner;
        /// <summary>
        /// Built in PlateControl_Loaded and disposed in PlateControl_Unloaded, so mouse selection
        /// only works while the control is loaded.
        /// </summary>
        private PlateControlSelectionController mSelectionController;
        /// <summary>
        /// Kept through the ScrollOwner property and handed to the grid part in OnApplyTemplate.
        /// </summary>
        private ScrollViewer _scrollOwner;
        private AdornerLayer mAdornerLayer;
        /// <summary>
        /// The selection list shared with the nested controller. The same well can appear twice,
        /// because UpdateSelection appends both the Ctrl-held original selection and the new
        /// gesture's wells without dropping repeats; CheckToToggleOffSingleItem relies on this.
        /// </summary>
        private readonly List<WellControlViewModel> mSelectedItems = new List<WellControlViewModel>();
        /// <summary>
        /// Pending background regroup. It stays non-null from queueing until the operation
        /// completes or aborts, and while it is set no second regroup is queued.
        /// </summary>
        private DispatcherOperation mRecalcOperation;

        #endregion

        #region ctor

        public PlateControl()
        {
            // The adorner layer is found by searching the grid's ancestors, and the controller
            // needs the headers and grid from the template, so both are built only once the
            // control is loaded.
            Loaded += PlateControl_Loaded;
            Unloaded += PlateControl_Unloaded;
        }

        private void PlateControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A fresh controller per load; the Unloaded handler disposes the previous one, which
            // removes its mouse and well handlers.
            mSelectionController = new PlateControlSelectionController(this);
            if (IsShowingGroupLabels)
            {
                InititializeAdorner();
                // Queued rather than run, so the labels appear after the next Background-priority
                // dispatcher pass.
                InvokeRecalculateAllGroups();
            }
            // Raised once at load so SelectionCompleted listeners can read the selection that was
            // present before any mouse input.
            RaiseSelectionCompleted();
        }

        protected override void OnIsMouseCapturedChanged(DependencyPropertyChangedEventArgs e)
        {
            //do not do this, we already get absolute mouse capture inside of selection controller
        }

        /// <summary>
        /// When no adorner layer exists above the grid, nothing is attached and mAdorner stays
        /// null; OnIsShowingGroupLabelsChanged later reads a null mAdorner as labels not yet built.
        /// </summary>
        private void InititializeAdorner()
        {
            mAdornerLayer = AdornerLayer.GetAdornerLayer(mGrid);
            if (mAdornerLayer != null)
            {
                mAdorner = new PlateControlAdorner(mGrid, this);
                // Lets the adorner come off the layer if the layer unloads before this control
                // does.
                mAdornerLayer.Unloaded += myAdornerLayer_Unloaded;
                mAdornerLayer.Add(mAdorner);
                mAdorner.InvalidateVisual();
            }
        }

        /// <summary>
        /// Clears mAdorner so that turning IsShowingGroupLabels back on builds a new adorner;
        /// mAdornerLayer keeps its value.
        /// </summary>
        private void RemoveAdorner()
        {
            if (mAdornerLayer != null && mAdorner != null)
            {
                mAdornerLayer.Remove(mAdorner);
                mAdorner = null;
            }
        }

        /// <summary>
        /// Takes the adorner off a layer that is unloading; mAdorner keeps its value here.
        /// </summary>
        private void myAdornerLayer_Unloaded(object sender, RoutedEventArgs e)
        {
            if (mAdornerLayer != null && mAdorner != null)
            {
                mAdornerLayer.Remove(mAdorner);
            }
        }

        /// <summary>
        /// Removes the labels and disposes the controller, which unhooks its mouse handlers and its
        /// IsSelected listeners on the wells; both are rebuilt on the next Loaded.
        /// </summary>
        private void PlateControl_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveAdorner();
            if (mSelectionController != null)
            {
                mSelectionController.Dispose();
                mSelectionController = null;
            }
        }

        #endregion

        #region Selection

        /// <summary>
        /// Raised when a mouse gesture ends in HandleMouseButtonUp and once on Loaded.
        /// SelectionChanged, by contrast, fires on every step of a drag.
        /// </summary>
        public event EventHandler SelectionCompleted;

        protected void RaiseSelectionCompleted()
        {
            if (SelectionCompleted != null)
            {
                SelectionCompleted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Deselects the removed wells before selecting the added ones, then raises the routed
        /// event, so handlers see wells whose IsSelected already matches. Items that are not
        /// WellControlViewModel are skipped by OfType. The controller sets mNowUpdatingWells around
        /// this call so the IsSelected notifications it triggers do not edit SelectedItems a second
        /// time.
        /// </summary>
        protected void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            foreach (var well in e.RemovedItems.OfType<WellControlViewModel>())
            {
                well.IsSelected = false;
            }

            foreach (var well in e.AddedItems.OfType<WellControlViewModel>())
            {
                well.IsSelected = true;
            }

            RaiseEvent(e);
        }

        ///<summary>Identifies the SelectionChanged routed event.</summary>
        public static readonly RoutedEvent SelectionChangedEvent =
            EventManager.RegisterRoutedEvent(
                "SelectionChanged", RoutingStrategy.Bubble,
                typeof(SelectionChangedEventHandler),
                typeof(PlateControl));


        /// <summary>
        /// CLR wrapper over the routed event; because the event bubbles, handlers attached to
        /// ancestors also receive it.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged
        {
            add
            {
                AddHandler(SelectionChangedEvent, value);
            }
            remove
            {
                RemoveHandler(SelectionChangedEvent, value);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy; the controller changes the selection by editing it in
        /// place.
        /// </summary>
        protected List<WellControlViewModel> SelectedItems
        {
            get { return mSelectedItems; }
        }

        #endregion

        #region Grouping

        /// <summary>
        /// Moves the Completed and Aborted handlers from the old operation to the new one, so only
        /// the operation currently stored can clear the field.
        /// </summary>
        private DispatcherOperation RecalcOperation
        {
            get { return mRecalcOperation; }
            set
            {
                if (mRecalcOperation != value)
                {
                    if (mRecalcOperation != null)
                    {
                        mRecalcOperation.Completed -= mRecalcOperation_Done;
                        mRecalcOperation.Aborted -= mRecalcOperation_Done;
                    }
                    mRecalcOperation = value;
                    if (mRecalcOperation != null)
                    {
                        mRecalcOperation.Completed += mRecalcOperation_Done;
                        mRecalcOperation.Aborted += mRecalcOperation_Done;
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the operation finishes either way. Clearing the field lets the next
        /// InvokeRecalculateAllGroups queue a new pass.
        /// </summary>
        private void mRecalcOperation_Done(object sender, EventArgs e)
        {
            RecalcOperation = null;
        }

        internal void NotifyGroupChanged()
        {
            InvokeRecalculateAllGroups();
        }

        /// <summary>
        /// At most one RecalcAllGroups is queued at Background priority. Calls made while one is
        /// pending are absorbed, so five NotifyGroupChanged calls in one burst cause a single
        /// regroup that sees all five changes.
        /// </summary>
        private void InvokeRecalculateAllGroups()
        {
            if (RecalcOperation == null)
            {
                RecalcOperation = Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(RecalcAllGroups));
            }
        }

        /// <summary>
        /// Regroups in two phases. First, each grouped well is placed into a cluster of its group.
        /// Second, each group's clusters are merged until no more combine. The result, or null when
        /// no well has a Group, is assigned to Clusters, which redraws the labels.
        /// </summary>
        private void RecalcAllGroups()
        {
            Dictionary<PlateControlGroup, List<Cluster>> clusters = null;
            if (HasItems)
            {
                // A cell's position comes from the item's index, not from the well's own RowNumber
                // or ColumnNumber, and items that are not wells still advance it. With 12 columns,
                // the 13th item wraps column to 0 and row to 1, so the 14th item lands at row 1,
                // column 1. Row also wraps modulo Rows, so items past Rows * Columns start again
                // at row 0. Columns must be non-zero or the modulo throws.
                int row = 0;
                int column = 0;
                foreach (var item in Items)
                {
                    WellControlViewModel vm = item as WellControlViewModel;
                    if (vm != null)
                    {
                        clusters = RecalcWell(vm, clusters, row, column);
                    }
                    column = (column + 1) % Columns;
                    if (column == 0)
                    {
                        row = (row + 1) % Rows;
                    }
                }
            }

            // Each cell joined only the first adjacent cluster FirstOrDefault found, so clusters
            // that touch can still be separate after the first phase. Each pass offers every
            // cluster to those already kept: a cluster that Merge accepts is dropped and the
            // others are appended. Any merge sets doCheckAgain to false and forces another pass,
            // so the loop stops after a pass with no merges. Every group's list holds at least one
            // cluster, because RecalcWell creates a list only while adding a cell to it.
            if (clusters != null)
            {
                foreach (var group in clusters.Keys)
                {
                    List<Cluster> newClusters = null;
                    List<Cluster> oldClusters = clusters[group];

                    List<Cluster> tempClusters = oldClusters;
                    bool doCheckAgain = false;
                    while (!doCheckAgain)
                    {
                        doCheckAgain = true;
                        foreach (var cl in tempClusters)
                        {
                            if (newClusters == null)
                            {
                                newClusters = new List<Cluster> {cl};
                            }
                            else
                            {
                                bool didAdd = false;
                                foreach (var cl2 in newClusters)
                                {
                                    if (cl2.Merge(cl))
                                    {
                                        didAdd = true;
                                        doCheckAgain = false;
                                        break;
                                    }
                                }
                                if (!didAdd)
                                {
                                    newClusters.Add(cl);
                                }
                            }
                        }
                        tempClusters = newClusters;
                        newClusters = null;
                    }
                    // Writes the merged result back into the list object already stored in the
                    // dictionary, so the dictionary entry needs no reassignment.
                    oldClusters.Clear();
                    oldClusters.AddRange(tempClusters);
                }
            }
            Clusters = clusters;
        }

        /// <summary>
        /// Creates the dictionary lazily on the first grouped well, so it stays null when no well
        /// has a Group; it is returned because this call may have created it. A cell joins the
        /// first cluster of its group that reports it adjacent, or otherwise starts a new cluster.
        /// </summary>
        private Dictionary<PlateControlGroup, List<Cluster>> RecalcWell(WellControlViewModel well, Dictionary<PlateControlGroup, List<Cluster>> clusters, int row, int col)
        {
            PlateControlGroup group = well.Group;
            if (group != null)
            {
                List<Cluster> gclusters = null;
                if (clusters == null)
                {
                    clusters = new Dictionary<PlateControlGroup, List<Cluster>>();
                }
                if (!clusters.ContainsKey(group))
                {
                    gclusters = new List<Cluster>();
                    clusters[group] = gclusters;
                }
                else
                {
                    gclusters = clusters[group];
                }

                int row1 = row;
                int col1 = col;
                Cluster cluster = gclusters.FirstOrDefault(cl => cl.HasSameGroupAdjacentToCell(group, row1, col1));
                if (cluster == null)
                {
                    cluster = new Cluster();
                    gclusters.Add(cluster);
                }

                cluster.AddItem(new Cluster.ClusterTuple() { Row = row, Column = col, Group = group });
            }

            return clusters;
        }

        ///<summary>Identifies the Clusters dependency property.</summary>
        public static readonly DependencyProperty ClustersProperty =
            DependencyProperty.Register(
                "Clusters", typeof(Dictionary<PlateControlGroup, List<Cluster>>),
                typeof(PlateControl),
                new FrameworkPropertyMetadata(
                    new Dictionary<PlateControlGroup, List<Cluster>>(),
                    OnClustersChanged));

        /// <summary>
        /// Group-to-clusters map read by the adorner at render time. It is null after a regroup
        /// that finds no grouped wells. The empty dictionary given as the metadata default is one
        /// instance shared by every PlateControl that has not been assigned a value.
        /// </summary>
        public Dictionary<PlateControlGroup, List<Cluster>> Clusters
        {
            get { return (Dictionary<PlateControlGroup, List<Cluster>>)GetValue(ClustersProperty); }
            set { SetValue(ClustersProperty, value); }
        }

        private static void OnClustersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Dictionary<PlateControlGroup, List<Cluster>> oldValue = (Dictionary<PlateControlGroup, List<Cluster>>)e.OldValue;
            Dictionary<PlateControlGroup, List<Cluster>> newValue = ((PlateControl)d).Clusters;
            ((PlateControl)d).OnClustersChanged(oldValue, newValue);
        }

        /// <summary>
        /// RecalcAllGroups always assigns either a newly built dictionary or null, so this runs
        /// after every regroup that finds groups. Edits made inside an existing dictionary would
        /// not reach it.
        /// </summary>
        protected virtual void OnClustersChanged(Dictionary<PlateControlGroup, List<Cluster>> oldClusters, Dictionary<PlateControlGroup, List<Cluster>> newClusters)
        {
            if (mAdorner != null)
            {
                mAdorner.InvalidateVisual();
            }

        }

        #endregion

        #region Dependency Properies
        /// <summary>
        /// The header parts are only available here, while Rows and Columns may have been set
        /// earlier. Calling the change hooks with the current values gives the newly found headers
        /// their Length.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            mGrid = Template.FindName("PART_Grid", this) as PlateGrid;
            if (mGrid != null)
            {
                // Passes on the scroll owner stored before the template was applied.
                mGrid.ScrollOwner = _scrollOwner;
            }

            mRowHeader = Template.FindName("PART_RowHeader", this) as PlateHeader;
            OnRowsChanged(Rows, Rows);
            mColHeader = Template.FindName("PART_ColumnHeader", this) as PlateHeader;
            OnColumnsChanged(Columns, Columns);
        }

        /// <summary>
        /// Rebuilds SelectedItems from each well's IsSelected flag, because entries from the
        /// previous items source no longer belong to the shown items.
        /// </summary>
        private void SynchronizeSelection()
        {
            SelectedItems.Clear();
            foreach (var item in Items)
            {
                var well = item as WellControlViewModel;
                if (well != null && well.IsSelected)
                {
                    SelectedItems.Add(well);
                }
            }
        }

        /// <summary>
        /// The order matters. The selection list is rebuilt first, groups are recomputed at once
        /// rather than queued, and then the controller moves its IsSelected listeners from the old
        /// items to the new ones. When the control is not loaded there is no controller, and the
        /// next Loaded subscribes to Items from the controller's constructor.
        /// </summary>
        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            SynchronizeSelection();
            RecalcAllGroups();
            if (mSelectionController != null)
            {
                mSelectionController.OnItemsSourceChanged(oldValue, newValue);
            }
        }

        /// <summary>Identifies the Rows dependency property.</summary>
        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register(
                "Rows",
                typeof(int),
                typeof(PlateControl),
                new FrameworkPropertyMetadata(8, OnRowsChanged));

        /// <summary>
        /// Default 8. Besides sizing the row header, it bounds row loops in selection and divides
        /// the grid height when labels are placed.
        /// </summary>
        public int Rows
        {
            get { return (int)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        private static void OnRowsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            int oldRows = (int)e.OldValue;
            int newRows = ((PlateControl)d).Rows;
            ((PlateControl)d).OnRowsChanged(oldRows, newRows);
        }

        /// <summary>
        /// Only the header follows the new count here; clusters are not recomputed by this hook.
        /// </summary>
        protected virtual void OnRowsChanged(int oldRows, int newRows)
        {
            if (mRowHeader != null)
            {
                mRowHeader.Length = newRows;
            }
        }




        /// <summary>Identifies the Columns dependency property.</summary>
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register(
                "Columns",
                typeof(int),
                typeof(PlateControl),
                new FrameworkPropertyMetadata(12, OnColumnsChanged));

        /// <summary>
        /// Default 12. It is the stride in every index = row * Columns + column calculation, so
        /// changing it remaps which item sits in which cell.
        /// </summary>
        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        private static void OnColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            int oldColumns = (int)e.OldValue;
            int newColumns = ((PlateControl)d).Columns;
            ((PlateControl)d).OnColumnsChanged(oldColumns, newColumns);
        }

        protected virtual void OnColumnsChanged(int oldColumns, int newColumns)
        {
            if (mColHeader != null)
            {
                mColHeader.Length = newColumns;
            }
        }



        /// <summary>Identifies the IsShowingCurrentSelectionOnly dependency property.</summary>
        public static readonly DependencyProperty IsShowingCurrentSelectionOnlyProperty =
            DependencyProperty.Register(
                "IsShowingCurrentSelectionOnly",
                typeof(bool),
                typeof(PlateControl),
                new FrameworkPropertyMetadata(false, OnIsShowingCurrentSelectionOnlyChanged));

        /// <summary>
        /// Stored for bindings and derived classes; the hook below takes no action.
        /// </summary>
        public bool IsShowingCurrentSelectionOnly
        {
            get { return (bool)GetValue(IsShowingCurrentSelectionOnlyProperty); }
            set { SetValue(IsShowingCurrentSelectionOnlyProperty, value); }
        }

        private static void OnIsShowingCurrentSelectionOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool oldIsShowingCurrentSelectionOnly = (bool)e.OldValue;
            bool newIsShowingCurrentSelectionOnly = ((PlateControl)d).IsShowingCurrentSelectionOnly;
            ((PlateControl)d).OnIsShowingCurrentSelectionOnlyChanged(oldIsShowingCurrentSelectionOnly, newIsShowingCurrentSelectionOnly);
        }

        protected virtual void OnIsShowingCurrentSelectionOnlyChanged(bool oldIsShowingCurrentSelectionOnly, bool newIsShowingCurrentSelectionOnly)
        {
        }

        /// <summary>Identifies the IsShowingColumnLabels dependency property.</summary>
        public static readonly DependencyProperty IsShowingColumnLabelsProperty =
            DependencyProperty.Register(
                "IsShowingColumnLabels",
                typeof(bool),
                typeof(PlateControl),
                new FrameworkPropertyMetadata(false, OnIsShowingColumnLabelsChanged));

        public bool IsShowingColumnLabels
        {
            get { return (bool)GetValue(IsShowingColumnLabelsProperty); }
            set { SetValue(IsShowingColumnLabelsProperty, value); }
        }

        private static void OnIsShowingColumnLabelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool oldIsShowingColumnLabels = (bool)e.OldValue;
            bool newIsShowingColumnLabels = ((PlateControl)d).IsShowingColumnLabels;
            ((PlateControl)d).OnIsShowingColumnLabelsChanged(oldIsShowingColumnLabels, newIsShowingColumnLabels);
        }

        protected virtual void OnIsShowingColumnLabelsChanged(bool oldIsShowingColumnLabels, bool newIsShowingColumnLabels)
        {
        }

        /// <summary>Identifies the IsShowingRowLabels dependency property.</summary>
        public static readonly DependencyProperty IsShowingRowLabelsProperty =
            DependencyProperty.Register(
                "IsShowingRowLabels",
                typeof(bool),
                typeof(PlateControl),
                new FrameworkPropertyMetadata(false, OnIsShowingRowLabelsChanged));

        public bool IsShowingRowLabels
        {
            get { return (bool)GetValue(IsShowingRowLabelsProperty); }
            set { SetValue(IsShowingRowLabelsProperty, value); }
        }

        private static void OnIsShowingRowLabelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool oldIsShowingRowLabels = (bool)e.OldValue;
            bool newIsShowingRowLabels = ((PlateControl)d).IsShowingRowLabels;
            ((PlateControl)d).OnIsShowingRowLabelsChanged(oldIsShowingRowLabels, newIsShowingRowLabels);
        }

        protected virtual void OnIsShowingRowLabelsChanged(bool oldIsShowingRowLabels, bool newIsShowingRowLabels)
        {
        }

        /// <summary>Identifies the IsShowingGroupLabels dependency property.</summary>
        public static readonly DependencyProperty IsShowingGroupLabelsProperty =
            DependencyProperty.Register(
                "IsShowingGroupLabels",
                typeof(bool),
                typeof(PlateControl),
                new FrameworkPropertyMetadata(false, OnIsShowingGroupLabelsChanged));

        public bool IsShowingGroupLabels
        {
            get { return (bool)GetValue(IsShowingGroupLabelsProperty); }
            set { SetValue(IsShowingGroupLabelsProperty, value); }
        }

        private static void OnIsShowingGroupLabelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool oldIsShowingGroupLabels = (bool)e.OldValue;
            bool newIsShowingGroupLabels = ((PlateControl)d).IsShowingGroupLabels;
            ((PlateControl)d).OnIsShowingGroupLabelsChanged(oldIsShowingGroupLabels, newIsShowingGroupLabels);
        }

        /// <summary>
        /// Builds the adorner only when the grid part exists and no adorner is attached yet, then
        /// queues a regroup so Clusters is current. Before the template is applied, mGrid is null
        /// and nothing happens here. Turning the flag off removes the adorner but keeps Clusters.
        /// </summary>
        protected virtual void OnIsShowingGroupLabelsChanged(bool oldIsShowingGroupLabels, bool newIsShowingGroupLabels)
        {
            if (newIsShowingGroupLabels)
            {
                if (mGrid != null && (mAdornerLayer == null || mAdorner == null))
                {
                    InititializeAdorner();
                    InvokeRecalculateAllGroups();
                }
            }
            else
            {
                RemoveAdorner();
            }

        }

        /// <summary>Identifies the ToggleModeOn dependency property.</summary>
        public static readonly DependencyProperty ToggleModeOnProperty =
            DependencyProperty.Register(
                "ToggleModeOn",
                typeof(bool),
                typeof(PlateControl),
                new FrameworkPropertyMetadata(false, OnToggleModeOnChanged));

        /// <summary>
        /// Read only in HandleMouseButtonUp. When true, a gesture that ends with one new well which
        /// already appears more than once in SelectedItems deselects that well.
        /// </summary>
        public bool ToggleModeOn
        {
            get { return (bool)GetValue(ToggleModeOnProperty); }
            set { SetValue(ToggleModeOnProperty, value); }
        }

        private static void OnToggleModeOnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool oldToggleModeOn = (bool)e.OldValue;
            bool newToggleModeOn = ((PlateControl)d).ToggleModeOn;
            ((PlateControl)d).OnToggleModeOnChanged(oldToggleModeOn, newToggleModeOn);
        }

        protected virtual void OnToggleModeOnChanged(bool oldToggleModeOn, bool newToggleModeOn)
        {
        }

        /// <summary>Identifies the SelectionBehavior dependency property.</summary>
        public static readonly DependencyProperty SelectionBehaviorProperty =
            DependencyProperty.Register(
                "SelectionBehavior",
                typeof(SelectionBehavior),
                typeof(PlateControl),
                new FrameworkPropertyMetadata(SelectionBehavior.Extended, OnSelectionBehaviorChanged));

        /// <summary>
        /// Only Extended is checked, in DoNormalSelection. With Extended and either Ctrl key held,
        /// a new gesture adds to the earlier selection; otherwise it replaces it.
        /// </summary>
        public SelectionBehavior SelectionBehavior
        {
            get { return (SelectionBehavior)GetValue(SelectionBehaviorProperty); }
            set { SetValue(SelectionBehaviorProperty, value); }
        }

        private static void OnSelectionBehaviorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var oldSelectionBehavior = (SelectionBehavior)e.OldValue;
            var newSelectionBehavior = ((PlateControl)d).SelectionBehavior;
            ((PlateControl)d).OnSelectionBehaviorChanged(oldSelectionBehavior, newSelectionBehavior);
        }

        protected virtual void OnSelectionBehaviorChanged(SelectionBehavior oldSelectionBehavior, SelectionBehavior newSelectionBehavior)
        {
        }
        #endregion

        #region IDisposable Implementation
        /// <summary>
        /// Clears SelectionCompleted subscribers and the DataContext, unhooks the load,
        /// adorner-layer and regroup handlers, and disposes the controller. A regroup already
        /// queued can still run; mRecalcOperation stays set, so InvokeRecalculateAllGroups queues
        /// nothing further afterwards.
        /// </summary>
        public void Dispose()
        {
            SelectionCompleted = null;
            DataContext = null;
            Loaded -= PlateControl_Loaded;
            Unloaded -= PlateControl_Unloaded;
            if (mAdornerLayer != null)
            {
                mAdornerLayer.Unloaded -= myAdornerLayer_Unloaded;
            }
            if (mRecalcOperation != null)
            {
                mRecalcOperation.Completed -= mRecalcOperation_Done;
                mRecalcOperation.Aborted -= mRecalcOperation_Done;
            }

            if (mSelectionController != null)
            {
                mSelectionController.Dispose();
            }
        }
        #endregion

        #region IScrollInfo interface
        /// <summary>
        /// Each scroll member forwards to the grid part. Without a grid, commands do nothing, sizes
        /// and offsets read 0 and the scroll flags read false.
        /// </summary>
        public void LineUp()
        {
            if (mGrid != null)
            {
                mGrid.LineUp();
            }
        }

        public void LineDown()
        {
            if (mGrid != null)
            {
                mGrid.LineDown();
            }
        }

        public void LineLeft()
        {
            if (mGrid != null)
            {
                mGrid.LineLeft();
            }
        }

        public void LineRight()
        {
            if (mGrid != null)
            {
                mGrid.LineRight();
            }
        }

        public void PageUp()
        {
            if (mGrid != null)
            {
                mGrid.PageUp();
            }
        }

        public void PageDown()
        {
            if (mGrid != null)
            {
                mGrid.PageDown();
            }
        }

        public void PageLeft()
        {
            if (mGrid != null)
            {
                mGrid.PageLeft();
            }
        }

        public void PageRight()
        {
            if (mGrid != null)
            {
                mGrid.PageRight();
            }
        }

        public void MouseWheelUp()
        {
            if (mGrid != null)
            {
                mGrid.MouseWheelUp();
            }
        }

        public void MouseWheelDown()
        {
            if (mGrid != null)
            {
                mGrid.MouseWheelDown();
            }
        }

        public void MouseWheelLeft()
        {
            if (mGrid != null)
            {
                mGrid.MouseWheelLeft();
            }
        }

        public void MouseWheelRight()
        {
            if (mGrid != null)
            {
                mGrid.MouseWheelRight();
            }
        }

        public void SetHorizontalOffset(double offset)
        {
            if (mGrid != null)
            {
                mGrid.SetHorizontalOffset(offset);
            }
        }

        public void SetVerticalOffset(double offset)
        {
            if (mGrid != null)
            {
                mGrid.SetVerticalOffset(offset);
            }
        }

        /// <summary>
        /// Returns an empty rectangle when there is no grid to scroll.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            if (mGrid != null)
            {
                return mGrid.MakeVisible(visual, rectangle);
            }
            return new Rect(0, 0, 0, 0);
        }

        public bool CanVerticallyScroll
        {
            get { return mGrid == null ? false : mGrid.CanVerticallyScroll; }
            set { if (mGrid != null) mGrid.CanVerticallyScroll = value; }
        }

        public bool CanHorizontallyScroll
        {
            get { return mGrid == null ? false : mGrid.CanHorizontallyScroll; }
            set { if (mGrid != null) mGrid.CanHorizontallyScroll = value; }
        }

        public double ExtentWidth
        {
            get { return mGrid == null ? 0 : mGrid.ExtentWidth; }
        }

        public double ExtentHeight
        {
            get { return mGrid == null ? 0 : mGrid.ExtentHeight; }
        }

        public double ViewportWidth
        {
            get { return mGrid == null ? 0 : mGrid.ViewportWidth; }
        }

        public double ViewportHeight
        {
            get { return mGrid == null ? 0 : mGrid.ViewportHeight; }
        }

        public double HorizontalOffset
        {
            get { return mGrid == null ? 0 : mGrid.HorizontalOffset; }
        }

        public double VerticalOffset
        {
            get { return mGrid == null ? 0 : mGrid.VerticalOffset; }
        }

        /// <summary>
        /// Stored only; the grid receives the value in OnApplyTemplate.
        /// </summary>
        public ScrollViewer ScrollOwner
        {
            get { return _scrollOwner; }
            set { _scrollOwner = value; }
        }
        #endregion

        /// <summary>
        /// Brings SelectedItems in line with one well's IsSelected. It adds the well if selected
        /// and absent, and removes one occurrence if deselected and present. Null and non-well
        /// objects are ignored, and no SelectionChanged is raised.
        /// </summary>
        public void UpdateSelection(object obj)
        {
            var well = obj as WellControlViewModel;
            if (well != null)
            {
                if (well.IsSelected && !SelectedItems.Contains(well))
                {
                    SelectedItems.Add(well);
                }
                else if (!well.IsSelected && SelectedItems.Contains(well))
                {
                    SelectedItems.Remove(well);
                }
            }
        }

        #region adorner class
        /// <summary>
        /// Draws each group's name in bold, centred over the top row of each of its clusters, on a
        /// half-transparent white box. It reads Clusters from the owning control at render time and
        /// is excluded from hit testing, so clicks fall through to the grid.
        /// </summary>
        private class PlateControlAdorner : Adorner
        {
            private const double ADORNER_PADDING = 5;
            private PlateControl mPlateControl;

            /// <summary>
            /// Frozen once and shared by every instance; a frozen brush cannot change and needs no
            /// change tracking.
            /// </summary>
            private static readonly SolidColorBrush BackgroundBrush;

            static PlateControlAdorner()
            {
                BackgroundBrush = new SolidColorBrush(Colors.White) { Opacity = .5 };
                BackgroundBrush.Freeze();
            }

            public PlateControlAdorner(UIElement adornedElement, PlateControl plateControl) : base(adornedElement)
            {
                IsHitTestVisible = false;
                mPlateControl = plateControl;
            }

            /// <summary>
            /// Label positions are derived from the grid's extent, so a redraw is requested on
            /// every measure to follow size changes.
            /// </summary>
            protected override Size MeasureOverride(Size constraint)
            {
                Size size = base.MeasureOverride(constraint);
                InvalidateVisual();
                return size;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                base.OnRender(drawingContext);

                var vc = mPlateControl;
                var control = AdornedElement as PlateGrid;
                if (vc != null && vc.Clusters != null && control != null)
                {
                    var fontFamily = new FontFamily("Calibri");
                    var typeface = fontFamily.GetTypefaces().FirstOrDefault();

                    foreach (PlateControlGroup group in vc.Clusters.Keys)
                    {
                        // One FormattedText per group is reused for all of that group's clusters.
                        // MaxTextWidth is reset per cluster, and the ellipsis trimming shortens
                        // names wider than the cluster's top span.
                        var ft = new FormattedText(group.Name,
                                              System.Globalization.CultureInfo.CurrentCulture,
                                              FlowDirection.LeftToRight,
                                              typeface,
                                              12,
                                              BrushCache.GetSolidColorBrush(Colors.Black));
                        ft.Trimming = TextTrimming.CharacterEllipsis;
                        ft.SetFontWeight(FontWeights.Bold);
                        foreach (Cluster cl in vc.Clusters[group])
                        {
                            // Example: ExtentWidth 600 with 12 columns gives colWidth 50. A
                            // cluster whose top row spans columns 2 to 4 runs from x 100 to (4 +
                            // 1) * 50 = 250, so the text may be 150 wide.
                            var colWidth = control.ExtentWidth / control.Columns;
                            var rowHeight = control.ExtentHeight / control.Rows;

                            var topLeft = new Point(cl.TopColLeft * colWidth, cl.TopRow * rowHeight);
                            var topRight = new Point((cl.TopColRight + 1) * colWidth, cl.TopRow * rowHeight);

                            ft.MaxTextWidth = topRight.X - topLeft.X;

                            // Centres the text over the span: with the span 100 to 250 and text 60
                            // wide, x = (250 + 100 - 60) / 2 = 145. Clamped at 0 so text near the
                            // left edge is not pushed off the grid.
                            var x = Math.Max(0, (topRight.X + topLeft.X - ft.Width) / 2);
                            var y = topLeft.Y;
                            var point = new Point(x, y);

                            {
                                // The text's highlight bounds are widened by ADORNER_PADDING on
                                // each side, 10 in total, and the height is left as is; the box is
                                // drawn before the text so it sits underneath.
                                var geo = ft.BuildHighlightGeometry(point);
                                if (geo != null)
                                {
                                    Rect bounds = geo.Bounds;
                                    bounds.X -= ADORNER_PADDING;
                                    bounds.Width += (2 * ADORNER_PADDING);
                                    drawingContext.DrawRectangle(BackgroundBrush, null, bounds);
                                }
                            }

                            drawingContext.DrawText(ft, point);
                        }
                    }
                }
            }
        }
        #endregion





        #region selection controller
        /// <summary>
        /// Turns preview mouse input on the control into selections. A left press starts a gesture
        /// and sets Mode, moves extend it from the anchor mInitialHtr, and button release ends it.
        /// Each step rebuilds mNewSelection and calls UpdateSelection, which rewrites SelectedItems
        /// and raises SelectionChanged. The controller also follows IsSelected changes made on the
        /// wells elsewhere.
        /// </summary>
        private class PlateControlSelectionController : IDisposable
        {
            /// <summary>
            /// Kind of gesture in progress; None means moves are ignored, which is the state after
            /// release and after a corner select-all.
            /// </summary>
            private enum SelectionMode
            {
                None,
                Cells,
                Rows,
                Columns
            }

            /// <summary>
            /// Anchor of the current gesture; each move selects the rectangle between this and the
            /// pointer.
            /// </summary>
            private PlateControlHitTestResult mInitialHtr;
            /// <summary>
            /// Snapshot of SelectedItems taken when Ctrl extends the selection; null otherwise.
            /// </summary>
            private List<WellControlViewModel> mOriginalSelection;
            /// <summary>
            /// Wells covered by the current gesture, rebuilt from scratch on each move.
            /// </summary>
            private List<WellControlViewModel> mNewSelection;
            private PlateControl mControl;
            /// <summary>
            /// Delays a press on an already-selected item so that a double-click can be told apart
            /// from a new selection.
            /// </summary>
            private DispatcherTimer mDoubleClickTimer;
            /// <summary>
            /// True while this controller pushes IsSelected changes itself, so
            /// HandleWellPropertyChanged does not edit SelectedItems a second time.
            /// </summary>
            private bool mNowUpdatingWells;
            /// <summary>
            /// Windows API returning the system double-click interval in milliseconds.
            /// </summary>
            [System.Runtime.InteropServices.DllImportAttribute("User32", EntryPoint = "GetDoubleClickTime")]
            public static extern int GetDoubleClickTime();

            /// <summary>
            /// Attaches the mouse handlers through the Control setter and starts tracking
            /// IsSelected on the current items. Every item must be a WellControlViewModel, since
            /// Cast throws on any other type.
            /// </summary>
            public PlateControlSelectionController(PlateControl control)
            {
                Control = control;
                OnItemsSourceChanged(null, Control.Items);
            }

            /// <summary>
            /// Moves the five preview mouse handlers from the old control to the new one; setting
            /// null only detaches them.
            /// </summary>
            private PlateControl Control
            {
                get { return mControl; }
                set
                {
                    if (mControl != value)
                    {
                        if (mControl != null)
                        {
                            mControl.PreviewMouseLeftButtonDown -= Control_PreviewMouseLeftButtonDown;
                            mControl.PreviewMouseMove -= Control_PreviewMouseMove;
                            mControl.PreviewMouseLeftButtonUp -= Control_PreviewMouseLeftButtonUp;
                            mControl.PreviewMouseRightButtonUp -= Control_PreviewMouseRightButtonUp;
                            mControl.PreviewMouseRightButtonDown -= Control_PreviewMouseRightButtonDown;
                        }
                        mControl = value;
                        if (mControl != null)
                        {
                            mControl.PreviewMouseLeftButtonDown += Control_PreviewMouseLeftButtonDown;
                            mControl.PreviewMouseMove += Control_PreviewMouseMove;
                            mControl.PreviewMouseLeftButtonUp += Control_PreviewMouseLeftButtonUp;
                            mControl.PreviewMouseRightButtonUp += Control_PreviewMouseRightButtonUp;
                            mControl.PreviewMouseRightButtonDown += Control_PreviewMouseRightButtonDown;
                        }
                    }
                }
            }

            private SelectionMode Mode { get; set; }

            /// <summary>
            /// A right press on a hidden well is marked handled, which stops its routing. The index
            /// check keeps the Items lookup in range; for example, row 2, column 3 with 12 columns
            /// is index 27.
            /// </summary>
            private void Control_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
            {
                var htr = DoHitTest(e);
                if (htr == null)
                {
                    return;
                }
                var index = htr.Row * mControl.Columns + htr.Column;
                if (index >= 0 && index < mControl.Items.Count && !IsItemVisible(htr.Row, htr.Column))
                {
                    e.Handled = true;
                }
            }

            /// <summary>
            /// While the double-click timer runs, the delayed selection has not happened yet, so
            /// ending the gesture now would release capture and raise SelectionCompleted before it.
            /// The timer's tick calls DoNormalSelection, which ends the gesture itself once the
            /// button is up.
            /// </summary>
            private void Control_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
            {
                if (IsDoubleClickTimerEnabled())
                {
                    return;
                }

                HandleMouseButtonUp();
            }

            private void Control_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
            {
                HandleMouseButtonUp();
            }

            /// <summary>
            /// Ends a gesture. It applies the optional toggle-off, sets Mode to None so later moves
            /// are ignored, drops the gesture lists, releases the capture taken on left press and
            /// raises SelectionCompleted. It also runs on right release, though only a left press
            /// starts a gesture.
            /// </summary>
            private void HandleMouseButtonUp()
            {
                if (Control.ToggleModeOn)
                {
                    if (mNewSelection?.Count == 1)
                    {
                        CheckToToggleOffSingleItem();
                    }
                }
                Mode = SelectionMode.None;
                mOriginalSelection = null;
                mNewSelection = null;
                Control.ReleaseMouseCapture();
                Control.RaiseSelectionCompleted();
            }

            /// <summary>
            /// Example: with Ctrl held, a click on an already-selected well leaves it in both
            /// mOriginalSelection and mNewSelection, so UpdateSelection lists it twice and the
            /// count reaches 2. The well is then deselected and every entry at its row and column
            /// is removed. Without Ctrl the original list is null, the count stays 1 and nothing is
            /// toggled. Counting stops at 2 because only "more than one" matters.
            /// </summary>
            private void CheckToToggleOffSingleItem()
            {
                int selectedItemCount = 0;
                WellControlViewModel singleItem = mNewSelection[0];
                foreach (WellControlViewModel oi in Control.SelectedItems)
                {
                    if (oi.RowNumber == singleItem.RowNumber && oi.ColumnNumber == singleItem.ColumnNumber)
                    {
                        selectedItemCount++;
                    }
                    if (selectedItemCount > 1)
                    {
                        break;
                    }
                }
                if (selectedItemCount > 1)
                {
                    singleItem.IsSelected = false;

                    for (int i = Control.SelectedItems.Count - 1; i >= 0; i--)
                    {
                        WellControlViewModel oi = Control.SelectedItems[i];
                        if (oi.RowNumber == singleItem.RowNumber && oi.ColumnNumber == singleItem.ColumnNumber)
                        {
                            Control.SelectedItems.RemoveAt(i);
                        }
                    }
                    // Reports the well as removed with nothing added; mNowUpdatingWells keeps the
                    // IsSelected change from being fed back into SelectedItems.
                    var evt = new SelectionChangedEventArgs(SelectionChangedEvent,
                        new List<WellControlViewModel>() { mNewSelection[0] },
                        new List<WellControlViewModel>());
                    mNowUpdatingWells = true;
                    Control.OnSelectionChanged(evt);
                    mNowUpdatingWells = false;
                }
            }


            /// <summary>
            /// Every move is marked handled, even outside a gesture. A row drag continues only
            /// while the pointer is over the row header (Column below 0), and a column drag only
            /// over the column header. A cell drag ignores positions over either header.
            /// </summary>
            private void Control_PreviewMouseMove(object sender, MouseEventArgs e)
            {
                e.Handled = true;
                PlateControlHitTestResult htr = DoHitTest(e);
                if (htr == null)
                {
                    return;
                }

                switch (Mode)
                {
                    case SelectionMode.None:
                        return;
                    case SelectionMode.Rows:
                        if (htr.Column >= 0)
                        {
                            return;            // don't let snake across the grid across a row change
                        }
                        break;
                    case SelectionMode.Columns:
                        if (htr.Row >= 0)
                        {
                            return;            // don't let snake across the grid across a column change
                        }
                        break;
                    case SelectionMode.Cells:
                        if (htr.Row < 0 || htr.Column < 0)
                        {
                            return;
                        }
                        break;
                }
                // The rectangle is rebuilt from the anchor each time, so dragging back shrinks the
                // selection. Example: anchor at row 5, column 7 and pointer at row 2, column 3
                // normalise to rows 2 to 5 and columns 3 to 7, which is 20 SelectItem calls.
                mNewSelection = null;
                int startRow = mInitialHtr.Row;
                int endRow = htr.Row;
                if (startRow > endRow)
                {
                    int temp = startRow;
                    startRow = endRow;
                    endRow = temp;
                }
                int startColumn = mInitialHtr.Column;
                int endColumn = htr.Column;
                if (startColumn > endColumn)
                {
                    int temp = startColumn;
                    startColumn = endColumn;
                    endColumn = temp;
                }


                switch (Mode)
                {
                    case SelectionMode.Cells:
                        for (int row = startRow; row <= endRow; row++)
                        {
                            for (int col = startColumn; col <= endColumn; col++)
                            {
                                SelectItem(row, col);
                            }
                        }
                        break;
                    case SelectionMode.Rows:
                        for (int row = startRow; row <= endRow; row++)
                        {
                            SelectRow(row);
                        }
                        break;
                    case SelectionMode.Columns:
                        for (int col = startColumn; col <= endColumn; col++)
                        {
                            SelectColumn(col);
                        }
                        break;
                }
                UpdateSelection();
            }

            /// <summary>
            /// The mouse is captured on every hit, so moves and the release keep arriving while the
            /// pointer leaves the control. A press on an item that is not yet selected selects at
            /// once. A single press on an already-selected item is deferred by half the system
            /// double-click time. If a second press arrives first, ClickCount is 2, the timer is
            /// stopped and the existing selection is kept; that press is left unhandled.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private void Control_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs args)
            {
                var htr = DoHitTest(args);
                if (htr != null)
                {
                    Control.CaptureMouse();

                    if (!IsHitTestItemSelected(htr))
                    {
                        DoNormalSelection(htr);
                        args.Handled = true;
                    }
                    else
                    {
                        if (args.ClickCount == 1)
                        {
                            StopDoubleClickTimer();
                            mDoubleClickTimer = new DispatcherTimer(DispatcherPriority.Normal)
                            {
                                Interval = TimeSpan.FromMilliseconds(GetDoubleClickTime() / 2)
                            };
                            // Runs only if no second press stopped the timer; the button is
                            // normally up by then, so DoNormalSelection also ends the gesture.
                            mDoubleClickTimer.Tick += (s1, e1) =>
                            {
                                StopDoubleClickTimer();
                                DoNormalSelection(htr);
                            };
                            mDoubleClickTimer.Start();
                            args.Handled = true;
                        }
                        else
                        {
                            StopDoubleClickTimer();
                        }
                    }
                }
            }

            /// <summary>
            /// A -1 coordinate in the hit result is read as a header: both -1 is the corner and
            /// selects every row, Row -1 is a column header, and Column -1 is a row header. Ctrl is
            /// honoured only with Extended behaviour, by keeping a snapshot of the current
            /// selection that UpdateSelection adds back.
            /// </summary>
            private void DoNormalSelection(PlateControlHitTestResult htr)
            {
                bool doingCtrlSelect = ((Control.SelectionBehavior == SelectionBehavior.Extended) &&
                                        (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)));
                mOriginalSelection = doingCtrlSelect ? new List<WellControlViewModel>(Control.SelectedItems) : null;
                mInitialHtr = htr;
                mNewSelection = null;

                if (htr.Row == -1 && htr.Column == -1)
                {
                    SelectAll();
                    Mode = SelectionMode.None;
                }
                else if (htr.Row == -1)
                {
                    Mode = SelectionMode.Columns;
                    SelectColumn(htr.Column);
                }
                else if (htr.Column == -1)
                {
                    Mode = SelectionMode.Rows;
                    SelectRow(htr.Row);
                }
                else
                {
                    Mode = SelectionMode.Cells;
                    SelectItem(htr.Row, htr.Column);
                }
                UpdateSelection();
                // When the gesture started from the deferred timer, the button is already up and
                // no release event will follow, so the gesture is ended here.
                if (Mouse.LeftButton == MouseButtonState.Released)
                {
                    HandleMouseButtonUp();
                }
            }

            private bool IsDoubleClickTimerEnabled()
            {
                return mDoubleClickTimer != null && mDoubleClickTimer.IsEnabled;
            }

            /// <summary>
            /// The timer stays enabled after it ticks until stopped, so the tick handler's call
            /// also reaches Stop and drops the timer.
            /// </summary>
            private void StopDoubleClickTimer()
            {
                if (IsDoubleClickTimerEnabled())
                {
                    mDoubleClickTimer.Stop();
                    mDoubleClickTimer = null;
                }
            }

            /// <summary>
            /// The row header is asked first, then the column header, then the grid; the first
            /// non-null result wins, and a missing part is skipped by the null-conditional calls.
            /// </summary>
            private PlateControlHitTestResult DoHitTest(MouseEventArgs e)
            {
                Point pt = e.GetPosition(Control.mRowHeader);
                PlateControlHitTestResult htr = mControl.mRowHeader?.DoHitTest(pt);
                if (htr == null)
                {
                    pt = e.GetPosition(Control.mColHeader);
                    htr = Control.mColHeader?.DoHitTest(pt);
                }
                if (htr == null)
                {
                    pt = e.GetPosition(Control.mGrid);
                    htr = Control.mGrid?.DoHitTest(pt);
                }

                return htr;
            }

            /// <summary>
            /// Select-all, row and column selection all go through SelectItem, so hidden and
            /// out-of-range wells are skipped the same way as single cells.
            /// </summary>
            private void SelectAll()
            {
                for (int i = 0; i < Control.Rows; i++)
                {
                    SelectRow(i);
                }
            }

            private void SelectRow(int row)
            {
                for (int i = 0; i < Control.Columns; i++)
                {
                    SelectItem(row, i);
                }
            }

            private void SelectColumn(int column)
            {
                for (int i = 0; i < Control.Rows; i++)
                {
                    SelectItem(i, column);
                }
            }

            /// <summary>
            /// The corner case compares counts only; since SelectedItems can hold repeats, it does
            /// not check which wells are listed.
            /// </summary>
            public bool IsHitTestItemSelected(PlateControlHitTestResult htr)
            {
                if (htr.Row == -1 && htr.Column == -1)
                {
                    return Control.SelectedItems.Count == Control.Items.Count;
                }

                if (htr.Row == -1)
                {
                    return IsColSelected(htr.Column);
                }

                if (htr.Column == -1)
                {
                    return IsRowSelected(htr.Row);
                }

                return IsItemSelected(htr.Row, htr.Column);
            }

            /// <summary>
            /// Returns false for out-of-range positions, so header sweeps beyond the item count
            /// count as not selected.
            /// </summary>
            private bool IsItemSelected(int row, int col)
            {
                var index = row * Control.Columns + col;
                if (index < 0 || index >= Control.Items.Count)
                {
                    return false;
                }
                return Control.SelectedItems.Contains(Control.Items[row * Control.Columns + col] as WellControlViewModel);
            }

            /// <summary>
            /// No range check here; every caller in this class checks the index first.
            /// </summary>
            private bool IsItemVisible(int row, int col)
            {
                return (Control.Items[row * Control.Columns + col] as WellControlViewModel).IsVisible;
            }

            private bool IsRowSelected(int row)
            {
                for (int i = 0; i < Control.Columns; i++)
                {
                    if (!IsItemSelected(row, i))
                    {
                        return false;
                    }
                }
                return true;
            }

            private bool IsColSelected(int col)
            {
                for (int i = 0; i < Control.Rows; i++)
                {
                    if (!IsItemSelected(i, col))
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// The list is created even when nothing is added, so a gesture over hidden or
            /// out-of-range cells yields an empty, non-null mNewSelection.
            /// </summary>
            private void SelectItem(int row, int column)
            {
                if (mNewSelection == null)
                {
                    mNewSelection = new List<WellControlViewModel>();
                }

                int index = row * Control.Columns + column;
                if (index >= 0 && index < Control.Items.Count && IsItemVisible(row, column))
                {
                    mNewSelection.Add(Control.Items[index] as WellControlViewModel);
                }
            }

            /// <summary>
            /// Rebuilds SelectedItems as the visible wells of the Ctrl snapshot followed by the
            /// visible wells of the gesture. Removed items are those in the old list but not the
            /// new one. The whole gesture list is reported as added, even wells already selected.
            /// Example: old {A, B}, no Ctrl, gesture {B, C} gives SelectedItems {B, C}, removed {A}
            /// and added {B, C}.
            /// </summary>
            private void UpdateSelection()
            {
                var oldSelectedItems = new List<WellControlViewModel>(Control.SelectedItems);
                Control.SelectedItems.Clear();

                if (mOriginalSelection != null)
                {
                    foreach (WellControlViewModel item in mOriginalSelection)
                    {
                        if (item != null && item.IsVisible)
                        {
                            Control.SelectedItems.Add(item);
                        }
                    }
                }

                if (mNewSelection != null)
                {
                    foreach (WellControlViewModel item in mNewSelection)
                    {
                        if (item != null && item.IsVisible)
                        {
                            Control.SelectedItems.Add(item);
                        }
                    }
                }
                List<WellControlViewModel> removedItems = oldSelectedItems.Except(Control.SelectedItems).ToList();

                var evt = new SelectionChangedEventArgs(SelectionChangedEvent, removedItems, mNewSelection ?? new List<WellControlViewModel>());
                mNowUpdatingWells = true;
                Control.OnSelectionChanged(evt);
                mNowUpdatingWells = false;
            }

            /// <summary>
            /// Stops any pending deferred click, detaches the mouse handlers and the IsSelected
            /// listeners from the current items, then drops the control. Cast requires every item
            /// to be a WellControlViewModel.
            /// </summary>
            public void Dispose()
            {
                StopDoubleClickTimer();
                if (Control != null)
                {
                    Control.PreviewMouseLeftButtonDown -= Control_PreviewMouseLeftButtonDown;
                    Control.PreviewMouseMove -= Control_PreviewMouseMove;
                    Control.PreviewMouseLeftButtonUp -= Control_PreviewMouseLeftButtonUp;
                    Control.PreviewMouseRightButtonUp -= Control_PreviewMouseRightButtonUp;
                    Control.PreviewMouseRightButtonDown -= Control_PreviewMouseRightButtonDown;
                    foreach (var item in Control.Items.Cast<WellControlViewModel>())
                    {
                        item.PropertyChanged -= HandleWellPropertyChanged;
                    }
                }
                Control = null;
            }

            /// <summary>
            /// Moves the IsSelected listeners from the old items to the new ones; a null side is
            /// skipped, and either list must hold only WellControlViewModel items or Cast throws.
            /// </summary>
            public void OnItemsSourceChanged(System.Collections.IEnumerable oldItems, System.Collections.IEnumerable newItems)
            {
                if (oldItems != null)
                {
                    foreach (var item in oldItems.Cast<WellControlViewModel>())
                    {
                        item.PropertyChanged -= HandleWellPropertyChanged;
                    }
                }
                if (newItems != null)
                {
                    foreach (var item in newItems.Cast<WellControlViewModel>())
                    {
                        item.PropertyChanged += HandleWellPropertyChanged;
                    }
                }
            }

            /// <summary>
            /// Keeps SelectedItems in step when a well's IsSelected is changed elsewhere, adding or
            /// removing without duplicates. Changes this controller makes itself are skipped
            /// through mNowUpdatingWells, because SelectedItems was already updated before they
            /// were pushed. No SelectionChanged is raised here.
            /// </summary>
            private void HandleWellPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (!mNowUpdatingWells)
                {
                    if (e.PropertyName == "IsSelected")
                    {
                        var vm = (WellControlViewModel) sender;
                        if (vm.IsSelected)
                        {
                            if (!Control.SelectedItems.Contains(vm))
                            {
                                Control.SelectedItems.Add(vm);                                
                            }
                        }
                        else if (Control.SelectedItems.Contains(vm))
                        {
                            Control.SelectedItems.Remove(vm);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
