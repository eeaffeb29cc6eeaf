using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

using Point = System.Windows.Point;
using Vector = System.Windows.Vector;

namespace GALRARIX.PlateControl
{
    /// <summary>
    /// The plate container control.
    /// </summary>
    [SuppressMessage ( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Limited internal use only." ) ]
    [SuppressMessage ( "Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Limited internal use only." ) ]
    [TemplatePart ( Name = "PART_RowHeader",    Type = typeof ( PlateHeader ))]
    [TemplatePart ( Name = "PART_ColumnHeader", Type = typeof ( PlateHeader ))]
    [TemplatePart ( Name = "PART_Grid",         Type = typeof ( PlateGrid ))]
    public class PlateControl : ItemsControl, IScrollInfo 
    {
        /// <summary>
        /// Custom routed event that is invoked when the selection has changed
        /// </summary>
        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent ( 
            name:         "SelectionChanged", 
            routingStrategy: RoutingStrategy.Bubble, 
            handlerType:     typeof ( SelectionChangedEventHandler ), 
            ownerType:       typeof ( PlateControl ) );

        #region Clusters DP

        /// <summary>
        /// Dependency property used to represent the value of the Clusters property
        /// </summary>
        public static readonly DependencyProperty ClustersProperty =
            DependencyProperty.Register ( "Clusters", 
                                          typeof ( Dictionary<PlateControlGroup, List<Cluster>> ),
                                          typeof ( PlateControl ),
                                          new FrameworkPropertyMetadata ( new Dictionary<PlateControlGroup, List<Cluster>>(), OnClustersChanged ));

        /// <summary>
        /// Gets or sets the Clusters property, the map of PlateControlGroups to a list of Clusters for rendering the group block outlines.
        /// </summary>
        public Dictionary<PlateControlGroup, List<Cluster>> Clusters
        {
            get { return ( Dictionary<PlateControlGroup, List<Cluster>> ) GetValue ( ClustersProperty ); }
            set { SetValue ( ClustersProperty,                                 value ); }
        }

        private static void OnClustersChanged ( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var plateControl = ( PlateControl ) d;
            var oldClusters  = ( Dictionary <PlateControlGroup, List<Cluster>>) e.OldValue;
            var newClusters  = plateControl.Clusters;

            plateControl.OnClustersChanged ( oldClusters, newClusters );
        }

        /// <summary>
        /// Raises an event indicating the Clusters property has changed.
        /// </summary>
        /// <param name="oldClusters">The previous Clusters value.</param>
        /// <param name="newClusters">The new Clusters value.</param>
        protected virtual void OnClustersChanged ( Dictionary <PlateControlGroup, List<Cluster>> oldClusters, Dictionary <PlateControlGroup, List<Cluster>> newClusters )
        {
            if ( mAdorner != null )
            {
                mAdorner.InvalidateVisual();
            }
        }

        #endregion

        #region Attributes and Constructors

        /// <summary>
        /// Plate grid object
        /// </summary>
        private PlateGrid            mGrid;

        /// <summary>
        /// Primary row header
        /// </summary>
        private PlateHeader          mRowHeader;

        /// <summary>
        /// Primary column header
        /// </summary>
        private PlateHeader          mColHeader;

        /// <summary>
        /// Items currently selected
        /// </summary>
        private readonly List<WellControlViewModel> mSelectedItems = new List<WellControlViewModel>();
        /// <summary>
        /// Active adorner object - used to render the border box around groups.
        /// </summary>
        private PlateControlAdorner  mAdorner;

        /// <summary>
        /// Selection controller object
        /// </summary>
        private PlateControlSelectionController mSelectionController;

        /// <summary>
        /// Public constructor for the plate control
        /// </summary>
        public PlateControl()
        {
            Loaded   += PlateControl_Loaded;
            Unloaded += PlateControl_Unloaded;
        }

        /// <summary>
        /// Called when the control is fully loaded and ready for the selection controller to do the mouse binding.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void PlateControl_Loaded ( object sender, RoutedEventArgs e )
        {
            // The selection controller is created on Loaded rather than in the constructor. Its
            // constructor hooks the mouse events and subscribes to the wells already present in
            // Items.
            mSelectionController = new PlateControlSelectionController(this);

            // The adorner needs an adorner layer above mGrid, which is only found once the control
            // is in the visual tree. That is why it is set up here and not in OnApplyTemplate.
            if ( IsShowingGroupLabels )
            {
                InititializeAdorner();
                InvokeRecalculateAllGroups();
            }
            // Raised once on load so listeners can read the initial selection.
            RaiseSelectionCompleted();
        }

        /// <summary>
        /// Called when the mouse is captured or released
        /// </summary>
        /// <param name="e">The event args.</param>
        protected override void OnIsMouseCapturedChanged ( DependencyPropertyChangedEventArgs e )
        {
        }

        /// <summary>
        /// Initializes the adorner - hooking it the the adorner layer.
        /// </summary>
        private void InititializeAdorner()
        {
            // GetAdornerLayer returns null when no AdornerLayer exists above the grid, for example
            // outside an AdornerDecorator. In that case no adorner is created and group labels are
            // not drawn.
            mAdornerLayer = AdornerLayer.GetAdornerLayer ( mGrid );

            if ( mAdornerLayer != null  )
            {
                mAdorner                 = new PlateControlAdorner ( mGrid, this );
                // When the layer is unloaded, the adorner is removed from it so it does not stay
                // attached to a layer that has left the tree.
                mAdornerLayer.Unloaded  += myAdornerLayer_Unloaded;
                mAdornerLayer.Add         ( mAdorner );
                mAdorner     .InvalidateVisual();
            }
        }

        /// <summary>
        /// Removes the adorner from the adorner layer.
        /// </summary>
        private void RemoveAdorner()
        {
            if ( mAdornerLayer != null &&
                 mAdorner      != null )
            {
                mAdornerLayer.Remove ( mAdorner );
                // Clearing mAdorner lets OnIsShowingGroupLabelsChanged create a new adorner when
                // labels are turned on again.
                mAdorner = null;
            }
        }

        /// <summary>
        /// Remove the adorner when the adorner layer is unloaded
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void myAdornerLayer_Unloaded ( object sender, RoutedEventArgs e )
        {
            if ( mAdornerLayer != null && mAdorner != null )
            {
                mAdornerLayer.Remove( mAdorner );
            }
        }

        /// <summary>
        /// Remove the adorner and dispose of the selection controller
        /// when the plate is unloaded
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void PlateControl_Unloaded( object sender, RoutedEventArgs e )
        {
            // Unloaded can be followed by another Loaded. The adorner and controller are torn down
            // here and rebuilt by PlateControl_Loaded.
            RemoveAdorner();

            if ( mSelectionController != null )
            {
                mSelectionController.Dispose();
                mSelectionController = null;
            }
        }

        /// <summary>
        /// Custom additional event that may improve the performance of the UI - it should be invoked when the entire selection actually has completed.
        /// </summary>
        public event EventHandler SelectionCompleted;

        /// <summary>
        /// Raises the custom selection completed event.
        /// </summary>
        protected void RaiseSelectionCompleted()
        {
            // Raised when a mouse gesture ends rather than on every selection change. Listeners
            // doing heavy work can wait for this event instead.
            if ( SelectionCompleted != null )
            {
                SelectionCompleted ( this, EventArgs.Empty );
            }
        }

        /// <summary>
        /// Raises the selection completed event.
        /// </summary>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        protected void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // Well IsSelected flags are updated before the routed event is raised, so handlers see
            // the wells already in their new state.
            foreach (object item in e.RemovedItems)
            {
                var well = item as WellControlViewModel;
                if (well != null)
                    well.IsSelected = false;
            }

            foreach (object item in e.AddedItems)
            {
                var well = item as WellControlViewModel;
                if (well != null)
                    well.IsSelected = true;
            }

            // Bubbles SelectionChangedEvent to external SelectionChanged handlers.
            RaiseEvent(e);
        }

        /// <summary>
        /// Occurs when this well collection selection changes. (usually for external consumption)
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged
        {
            add { AddHandler    ( SelectionChangedEvent, value ); }
            remove { RemoveHandler ( SelectionChangedEvent, value ); }
        }

        /// <summary>
        /// Gets the list the currently selected items.
        /// </summary>
        /// <value>The selected items.</value>
        protected List<WellControlViewModel> SelectedItems
        {
            get { return mSelectedItems; }
        }

        #endregion

        #region Clusters

        /// <summary>
        /// The recalc operation
        /// </summary>
        private DispatcherOperation mRecalcOperation;

        /// <summary>
        /// Gets or sets the recalc operation.
        /// </summary>
        /// <value>The recalc operation.</value>
        private DispatcherOperation RecalcOperation
        {
            get { return mRecalcOperation; }
            // Moves the Completed and Aborted handlers from the old operation to the new one. A
            // finished operation can then clear the property, and a replaced one cannot clear it
            // later.
            set
            {
                if ( mRecalcOperation != value )
                {
                    if ( mRecalcOperation != null )
                    {
                        mRecalcOperation.Completed -= mRecalcOperation_Done;
                        mRecalcOperation.Aborted   -= mRecalcOperation_Done;
                    }
                    mRecalcOperation = value;
                    if ( mRecalcOperation != null )
                    {
                        mRecalcOperation.Completed += mRecalcOperation_Done;
                        mRecalcOperation.Aborted   += mRecalcOperation_Done;
                    }
                }
            }
        }

        /// <summary>
        /// Runs for both completion and abort, so a cancelled recalculation does not block later
        /// requests.
        /// </summary>
        void mRecalcOperation_Done ( object sender, EventArgs e )
        {
            RecalcOperation = null;
        }

        /// <summary>
        /// Notifies the group changed.
        /// </summary>
        internal void NotifyGroupChanged()
        {
            InvokeRecalculateAllGroups();
        }

        /// <summary>
        /// Posts at most one recalculation at a time on the dispatcher at Background priority. Many
        /// group changes in a row therefore collapse into one recalculation, which runs after
        /// pending layout and input work.
        /// </summary>
        private void InvokeRecalculateAllGroups ()
        {
            // RecalcOperation is cleared when the queued operation completes or is aborted. A new
            // request is accepted only after that.
            if ( RecalcOperation == null )
            {
                RecalcOperation = Dispatcher.BeginInvoke( DispatcherPriority.Background, new Action ( RecalcAllGroups ));
            }
        }

        /// <summary>
        /// Recalculate the groups and update the clusters.
        /// </summary>
        private void RecalcAllGroups()
        {
            // Starts as null so that a plate with no grouped wells ends with Clusters set to null,
            // which the adorner's OnRender treats as nothing to draw.
            Dictionary<PlateControlGroup, List<Cluster>> outClusters = null;

            if ( HasItems )
            {
                int row = 0, col = 0;

                // Items are taken in row-major order, so the running row and column follow the
                // item index. With 12 columns, item 27 is row 2, column 3.
                foreach ( var item in Items )
                { 
                    var well = item as WellControlViewModel;
                    if ( well != null )
                    {
                        outClusters = RecalcWell( well, outClusters, row, col );
                    }

                    // The column wraps at Columns and the row wraps at Rows. Any items beyond Rows
                    // * Columns reuse positions from the top-left again.
                    col = ( col + 1 ) % Columns;

                    if ( col == 0 )
                    {
                        row = ( row + 1 ) % Rows;
                    }
                }
            }

            // Wells were placed into clusters one at a time, in scan order. Two clusters that each
            // grew separately can end up touching, so they are combined here.
            if ( outClusters != null )
            {
                // next, loop through and detect if we can merge ANY. In particular, 
                // merges may occur in multiple orders. 
                foreach ( var group in outClusters.Keys)
                {
                    List<Cluster> newList = null;

                    var originalList = outClusters[group];
                    var currentList  = originalList;

                    var doneMerging = false;

                    // Each pass folds the current list into a new one, merging every cluster into
                    // the first existing entry that accepts it. Passes repeat until one pass
                    // merges nothing, because one merge can make two other clusters adjacent.
                    while ( doneMerging == false )
                    {
                        doneMerging = true;

                        foreach ( var cluster in currentList )
                        {
                            // The first cluster of each pass seeds the new list without any merge
                            // attempt.
                            if ( newList == null )
                            {
                                newList = new List<Cluster>();

                                newList.Add ( cluster );
                                continue;
                            }

                            var needsToBeAdded = true;

                            foreach ( var check in newList )
                            {
                                // Merge returns true when it has absorbed the argument. The
                                // absorbed cluster is then left out of the new list.
                                if ( check.Merge ( cluster ) )
                                {
                                    // merge occurs
                                    needsToBeAdded = false;

                                    // since we did one merge, we might need further merges to occur
                                    doneMerging    = false;
                                    break;
                                }
                            }

                            if ( needsToBeAdded )
                            {
                                newList.Add ( cluster );
                            }
                        }

                        // The merged list becomes the input for the next pass. newList is reset so
                        // the next pass seeds afresh.
                        currentList = newList;
                        newList     = null;
                    }

                    // now, replace real outClusters's group data by
                    // what we had discovered after a 'final state' was reached.
                    originalList.Clear();
                    originalList.AddRange ( currentList );
                }
            }

            // Assigning the property raises OnClustersChanged, which invalidates the adorner so
            // the labels are redrawn.
            Clusters = outClusters;
        }

        /// <summary>
        /// Recalc the the new list of clusters
        /// </summary>
        /// <param name="well">The well.</param>
        /// <param name="clusters">The clusters.</param>
        /// <param name="row">The row.</param>
        /// <param name="col">The col.</param>
        /// <returns>
        /// Dictionary`2.
        /// </returns>
        private Dictionary<PlateControlGroup, List<Cluster>> RecalcWell(WellControlViewModel well, Dictionary<PlateControlGroup, List<Cluster>> clusters, int row, int col)
        {
            var group = well.Group;

            if ( group != null )
            {
                List<Cluster> available = null;

                if ( clusters == null )
                {
                    clusters = new Dictionary<PlateControlGroup, List<Cluster>>();
                }

                if ( clusters.ContainsKey ( group ) == false ) 
                {
                    available        = new List<Cluster>();
                    clusters[group]  = available;
                }
                else {
                    available        = clusters[group];
                }

                // see if we already have a cluster available
                var cluster = available.FirstOrDefault(cl => cl.HasSameGroupAdjacentToCell(group, row, col));

                // one doesn't exist, create a new one
                if ( cluster == null )
                {
                    cluster  = new Cluster();

                    available.Add ( cluster );
                }

                cluster.AddItem ( new Cluster.ClusterTuple
                {
                        Row    = row,
                        Column = col,
                        Group  = group
                });
            }

            return clusters;
        }

        #endregion
        #region Template and Items

        /// <summary>
        /// Looks up the template parts once the template has been applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The template parts are looked up after the base call. If a part is missing or has
            // the wrong type, its field is null, and every user of that field checks for null.
            base.OnApplyTemplate();

            mGrid = Template.FindName ( "PART_Grid", this ) as PlateGrid;
            if ( mGrid != null )
            {
                // Passes on a ScrollOwner that was assigned before the template was applied.
                mGrid.ScrollOwner = _scrollOwner;
            }

            mRowHeader = Template.FindName ( "PART_RowHeader", this ) as PlateHeader;
            // Calling the change handler with the current value pushes Rows into the newly found
            // header. A value set before the template existed had no header to reach.
            OnRowsChanged ( Rows, Rows );

            mColHeader = Template.FindName ( "PART_ColumnHeader", this ) as PlateHeader;
            // Same as above for Columns and the column header.
            OnColumnsChanged ( Columns, Columns );
        }

        /// <summary>
        /// Rebuilds the list of selected items from the selection state of the wells.
        /// </summary>
        private void SynchronizeSelection()
        {
            // Rebuilds SelectedItems from each well's own IsSelected flag. After a new items
            // source, the selection reflects the new wells only.
            SelectedItems.Clear();

            foreach ( var item in Items )
            {
                var well = item as WellControlViewModel;
                if ( well != null && well.IsSelected )
                {
                    SelectedItems.Add ( well );
                }
            }
        }

        /// <summary>
        /// Called when the items source changes.
        /// </summary>
        /// <param name="oldValue">The old items source.</param>
        /// <param name="newValue">The new items source.</param>
        protected override void OnItemsSourceChanged ( IEnumerable oldValue, IEnumerable newValue )
        {
            // The base call runs first so that Items already holds the new source when the
            // selection and the groups are rebuilt.
            base.OnItemsSourceChanged ( oldValue, newValue );

            SynchronizeSelection();
            // Recalculates directly instead of posting to the dispatcher, so Clusters matches the
            // new items straight away.
            RecalcAllGroups();

            if ( mSelectionController != null )
            {
                // Moves the controller's PropertyChanged subscriptions from the old wells to the
                // new ones. Before Loaded there is no controller, and its constructor subscribes
                // to Items itself.
                mSelectionController.OnItemsSourceChanged ( oldValue, newValue );
            }
        }

        #endregion
        #region Visual Properties

        /// <summary>
        /// Dependency property used to represent the value of the Rows property
        /// </summary>
        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register ( "Rows", typeof ( int ),
                                          typeof ( PlateControl ),
                                          new FrameworkPropertyMetadata ( 8, OnRowsChanged ));

        /// <summary>
        /// Gets or sets the Rows property.
        /// </summary>
        public int Rows
        {
            get { return ( int ) GetValue ( RowsProperty ); }
            set { SetValue ( RowsProperty,                 value ); }
        }

        private static void OnRowsChanged ( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var plateControl = ( PlateControl ) d;
            var oldRows      = ( int ) e.OldValue;
            var newRows      = plateControl.Rows;

            plateControl.OnRowsChanged ( oldRows, newRows );
        }

        /// <summary>
        /// Raises an event indicating the Rows property has changed.
        /// </summary>
        /// <param name="oldRows">The previous Rows value.</param>
        /// <param name="newRows">The new Rows value.</param>
        protected virtual void OnRowsChanged ( int oldRows, int newRows )
        {
            if ( mRowHeader != null )
            {
                // The header shows one entry per row.
                mRowHeader.Length = newRows;
            }
        }

        /// <summary>
        /// Dependency property used to represent the value of the Columns property
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register ( "Columns", typeof ( int ),
                                          typeof ( PlateControl ),
                                          new FrameworkPropertyMetadata ( 12, OnColumnsChanged ));

        /// <summary>
        /// Gets or sets the Columns property.
        /// </summary>
        public int Columns
        {
            get { return ( int ) GetValue ( ColumnsProperty ); }
            set { SetValue ( ColumnsProperty,                 value ); }
        }

        private static void OnColumnsChanged ( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var plateControl = ( PlateControl ) d;
            var oldColumns   = ( int ) e.OldValue;
            var newColumns   = plateControl.Columns;

            plateControl.OnColumnsChanged ( oldColumns, newColumns );
        }

        /// <summary>
        /// Raises an event indicating the Columns property has changed.
        /// </summary>
        /// <param name="oldColumns">The previous Columns value.</param>
        /// <param name="newColumns">The new Columns value.</param>
        protected virtual void OnColumnsChanged ( int oldColumns, int newColumns )
        {
            if ( mColHeader != null )
            {
                mColHeader.Length = newColumns;
            }
        }

        /// <summary>
        /// Dependency property used to represent the value of the IsShowingCurrentSelectionOnly property
        /// </summary>
        public static readonly DependencyProperty IsShowingCurrentSelectionOnlyProperty =
            DependencyProperty.Register ( "IsShowingCurrentSelectionOnly", typeof ( bool ),
                                          typeof ( PlateControl ),
                                          new FrameworkPropertyMetadata ( false, OnIsShowingCurrentSelectionOnlyChanged ));

        /// <summary>
        /// Gets or sets a value indicating whether [show current slection only].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show current slection only]; otherwise, <c>false</c>.
        /// </value>
        public bool IsShowingCurrentSelectionOnly
        {
            get { return ( bool ) GetValue ( IsShowingCurrentSelectionOnlyProperty ); }
            set { SetValue ( IsShowingCurrentSelectionOnlyProperty,                 value ); }
        }

        private static void OnIsShowingCurrentSelectionOnlyChanged ( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var plateControl                 = ( PlateControl ) d;
            var oldIsShowingCurrentSelectionOnly = ( bool ) e.OldValue;
            var newIsShowingCurrentSelectionOnly = plateControl.IsShowingCurrentSelectionOnly;

            plateControl.OnIsShowingCurrentSelectionOnlyChanged ( oldIsShowingCurrentSelectionOnly, newIsShowingCurrentSelectionOnly );
        }

        /// <summary>
        /// Raises the is showing current selection only changed event.
        /// </summary>
        /// <param name="oldIsShowingCurrentSelectionOnly">if set to <c>true</c> [old is showing current selection only].</param>
        /// <param name="newIsShowingCurrentSelectionOnly">if set to <c>true</c> [new is showing current selection only].</param>
        protected virtual void OnIsShowingCurrentSelectionOnlyChanged ( bool oldIsShowingCurrentSelectionOnly, bool newIsShowingCurrentSelectionOnly )
        {
        }

        /// <summary>
        /// Dependency property used to represent the value of the IsShowingColumnLabels property
        /// </summary>
        public static readonly DependencyProperty IsShowingColumnLabelsProperty =
            DependencyProperty.Register ( "IsShowingColumnLabels", typeof ( bool ),
                                          typeof ( PlateControl ),
                                          new FrameworkPropertyMetadata ( false, OnIsShowingColumnLabelsChanged ));

        /// <summary>
        /// Gets or sets a value indicating whether [show column labels].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show column labels]; otherwise, <c>false</c>.
        /// </value>
        public bool IsShowingColumnLabels
        {
            get { return ( bool ) GetValue ( IsShowingColumnLabelsProperty ); }
            set { SetValue ( IsShowingColumnLabelsProperty,                 value ); }
        }

        private static void OnIsShowingColumnLabelsChanged ( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var plateControl            = ( PlateControl ) d;
            var oldIsShowingColumnLabels = ( bool ) e.OldValue;
            var newIsShowingColumnLabels = plateControl.IsShowingColumnLabels;

            plateControl.OnIsShowingColumnLabelsChanged ( oldIsShowingColumnLabels, newIsShowingColumnLabels );
        }

        /// <summary>
        /// Raises the is showing column labels changed event.
        /// </summary>
        /// <param name="oldIsShowingColumnLabels">The old show column labels.</param>
        /// <param name="newIsShowingColumnLabels">The new show column labels.</param>
        protected virtual void OnIsShowingColumnLabelsChanged ( bool oldIsShowingColumnLabels, bool newIsShowingColumnLabels ) 
        {
        }

        /// <summary>
        /// Dependency property used to represent the value of the IsShowingRowLabels property
        /// </summary>
        public static readonly DependencyProperty IsShowingRowLabelsProperty =
            DependencyProperty.Register ( "IsShowingRowLabels", typeof ( bool ),
                                          typeof ( PlateControl ),
                                          new FrameworkPropertyMetadata ( false, OnIsShowingRowLabelsChanged ));

        /// <summary>
        /// Gets or sets a value indicating whether [show row labels].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show row labels]; otherwise, <c>false</c>.
        /// </value>
        public bool IsShowingRowLabels
        {
            get { return ( bool ) GetValue ( IsShowingRowLabelsProperty ); }
            set { SetValue ( IsShowingRowLabelsProperty,                 value ); }
        }

        private static void OnIsShowingRowLabelsChanged ( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var plateControl            = ( PlateControl ) d;
            var oldIsShowingRowLabels    = ( bool ) e.OldValue;
            var newIsShowingRowLabels    = plateControl.IsShowingRowLabels;
            plateControl.OnIsShowingRowLabelsChanged ( oldIsShowingRowLabels, newIsShowingRowLabels );
        }

        /// <summary>
        /// Raises the is showing row labels changed event.
        /// </summary>
        /// <param name="oldIsShowingRowLabels">The old show row labels.</param>
        /// <param name="newIsShowingRowLabels">The new show row labels.</param>
        protected virtual void OnIsShowingRowLabelsChanged ( bool oldIsShowingRowLabels, bool newIsShowingRowLabels )
        {
        }

        /// <summary>
        /// Dependency property used to represent the value of the IsShowingGroupLabels property
        /// </summary>
        public static readonly DependencyProperty IsShowingGroupLabelsProperty =
            DependencyProperty.Register ( "IsShowingGroupLabels", typeof ( bool ),
                                          typeof ( PlateControl ),
                                          new FrameworkPropertyMetadata ( false, OnIsShowingGroupLabelsChanged ));

        /// <summary>
        /// Gets or sets a value indicating whether [show group labels].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show group labels]; otherwise, <c>false</c>.
        /// </value>
        public bool IsShowingGroupLabels
        {
            get { return ( bool ) GetValue ( IsShowingGroupLabelsProperty ); }
            set { SetValue ( IsShowingGroupLabelsProperty,                 value ); }
        }

        private static void OnIsShowingGroupLabelsChanged ( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var plateControl            = ( PlateControl ) d;
            var oldIsShowingGroupLabels = ( bool ) e.OldValue;
            var newIsShowingGroupLabels = plateControl.IsShowingGroupLabels;

            plateControl.OnIsShowingGroupLabelsChanged ( oldIsShowingGroupLabels, newIsShowingGroupLabels );
        }

        /// <summary>
        /// Raises the is showing group labels changed event.
        /// </summary>
        /// <param name="oldIsShowingGroupLabels">if set to <c>true</c> [old show group labels].</param>
        /// <param name="newIsShowingGroupLabels">if set to <c>true</c> [new show group labels].</param>
        protected virtual void OnIsShowingGroupLabelsChanged ( bool oldIsShowingGroupLabels, bool newIsShowingGroupLabels )
        {
            // Turning labels on creates the adorner only if the template has supplied a grid and
            // no adorner exists yet. Before the template is applied, PlateControl_Loaded does this
            // work instead.
            if (newIsShowingGroupLabels)
            {
                if (mGrid != null && (mAdornerLayer == null || mAdorner == null))
                {
                    InititializeAdorner();
                    InvokeRecalculateAllGroups();
                }
            }
            else
                RemoveAdorner();

        }

        /// <summary>
        /// Dependency property used to represent the value of the SelectionBehavior property
        /// </summary>
        public static readonly DependencyProperty SelectionBehaviorProperty =
            DependencyProperty.Register ( "SelectionBehavior", typeof ( SelectionBehavior ),
                                          typeof ( PlateControl ),
                                          new FrameworkPropertyMetadata ( SelectionBehavior.Extended, OnSelectionBehaviorChanged ));

        /// <summary>
        /// Gets or sets the selection behavior.
        /// </summary>
        /// <value>The selection behavior.</value>
        public SelectionBehavior SelectionBehavior
        {
            get { return ( SelectionBehavior ) GetValue ( SelectionBehaviorProperty ); }
            set { SetValue ( SelectionBehaviorProperty,                 value ); }
        }

        private static void OnSelectionBehaviorChanged ( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var plateControl           = ( PlateControl ) d;
            var oldSelectionBehavior   = ( SelectionBehavior ) e.OldValue;
            var newSelectionBehavior   = plateControl.SelectionBehavior;

            plateControl.OnSelectionBehaviorChanged ( oldSelectionBehavior, newSelectionBehavior );
        }

        /// <summary>
        /// Raises the PropertyChanged event when the value of this control's SelectionBehavior property changes.
        /// </summary>
        /// <param name="oldSelectionBehavior">The old selection behavior.</param>
        /// <param name="newSelectionBehavior">The new selection behavior.</param>
        protected virtual void OnSelectionBehaviorChanged ( SelectionBehavior oldSelectionBehavior, SelectionBehavior newSelectionBehavior )
        {
        }

        #endregion

        /// <summary>
        /// Releases the event hooks, the data context and the selection controller.
        /// </summary>
        public void Dispose()
        {
            SelectionCompleted = null;
            // Clearing DataContext drops bindings to the view model.
            DataContext        = null;

            Loaded   -= PlateControl_Loaded;
            Unloaded -= PlateControl_Unloaded;

            if ( mAdornerLayer != null )
            {
                mAdornerLayer.Unloaded -= myAdornerLayer_Unloaded;
            }

            if ( mRecalcOperation != null )
            {
                mRecalcOperation.Completed -= mRecalcOperation_Done;
                mRecalcOperation.Aborted   -= mRecalcOperation_Done;
            }

            if ( mSelectionController != null )
            {
                mSelectionController.Dispose();
            }
        }

        /// <summary>
        /// Adornment Layer for the plate
        /// </summary>
        class PlateControlAdorner : Adorner 
        {
            private PlateControl mPlateControl;
            private const double ADORNER_PADDING = 5d;

            /// <summary>
            /// The background brush
            /// </summary>
            private static readonly SolidColorBrush BackgroundBrush;

            /// <summary>
            /// Initializes the <see cref="PlateControlAdorner" /> class.
            /// </summary>
            static PlateControlAdorner()
            {
                // The brush is frozen so one shared static instance can be used in every render.
                BackgroundBrush = new SolidColorBrush ( Colors.White ) { Opacity = 0.5 };
                BackgroundBrush.Freeze();
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="PlateControlAdorner"/> class.
            /// </summary>
            /// <param name="adornedElement">The adorned element. PlateGrid, in this case.</param>
            /// <param name="plateControl">The plate control.</param>
            public PlateControlAdorner ( UIElement adornedElement, PlateControl plateControl ) : base ( adornedElement )
            {
                // Clicks pass through the labels to the wells below, so selection still works
                // under a label.
                IsHitTestVisible = false;
                mPlateControl    = plateControl;
            }

            /// <summary>
            /// Implements any custom measuring behavior for the adorner.
            /// </summary>
            /// <param name="constraint">A size to constrain the adorner to.</param>
            /// <returns>A <see cref="T:System.Windows.Size"/> object representing the amount of layout space that is required by the adorner.</returns>
            protected override Size MeasureOverride ( Size constraint ) 
            {
                var result = base.MeasureOverride ( constraint );
                // Requests a redraw whenever layout measures the adorner, so labels follow changes
                // in grid size.
                InvalidateVisual();
                return result;
            }

            /// <summary>
            /// Draws the labels of the group regions.
            /// </summary>
            /// <param name="drawingContext">The drawing context.</param>
            protected override void OnRender ( DrawingContext drawingContext )
            {
                base.OnRender ( drawingContext );

                var plateControl = mPlateControl;
                var plateGrid    = AdornedElement as PlateGrid;

                if ( plateControl             == null  ||
                     plateControl.Clusters    == null  ||
                     plateGrid                == null )
                { 
                    return;
                }

                // Takes the first typeface of Calibri. WPF falls back to another font when Calibri
                // is not installed.
                var defaultTypeFace = new FontFamily("Calibri").GetTypefaces().FirstOrDefault();

                // The label text is built once per group and reused for each of that group's
                // clusters.
                foreach (var group in plateControl.Clusters.Keys)
                {
                    var text = new FormattedText ( group.Name, 
                                                   CultureInfo.CurrentCulture,
                                                   FlowDirection.LeftToRight, 
                                                   defaultTypeFace,
                                                   12,
                                                   BrushCache.GetSolidColorBrush( Colors.Black ) );

                    text.Trimming = TextTrimming.CharacterEllipsis;
                    text.SetFontWeight ( FontWeights.Bold );

                    foreach (var cluster in plateControl.Clusters[ group ] )
                    {
                        // Cell size comes from the scrollable extent, not the viewport, so the
                        // positions are in grid content coordinates. For example, an extent 480
                        // wide with 12 columns gives 40 per column.
                        var columnWidth  = plateGrid.ExtentWidth  / plateGrid.Columns;
                        var rowHeight    = plateGrid.ExtentHeight / plateGrid.Rows;

                        // top edge of the cluster
                        var topLeft      = new Point ( cluster.TopColLeft  * columnWidth, 
                                                       cluster.TopRow      * rowHeight );
                        // The right edge is one column past TopColRight so the rightmost top cell
                        // is included. With TopColLeft 2 and TopColRight 4 at 40 per column, the
                        // edge runs from 80 to 200.
                        var topRight     = new Point ( ( cluster.TopColRight  + 1 ) * columnWidth, 
                                                       cluster.TopRow      * rowHeight );

                        // prepare to center the text against the top edge.
                        text.MaxTextWidth = topRight.X - topLeft.X;

                        // Centres the text on the top edge. In the example above, text 60 wide
                        // gives (200 + 80 - 60) / 2 = 110.
                        var tx = ( topRight.X + topLeft.X - text.Width ) / 2;

                        // Keeps text that is wider than the edge from starting left of the grid.
                        tx = Math.Max ( 0, tx );

                        var ty = topLeft.Y;

                        var actualLoc               = new Point ( tx, ty );
                        var backgroundHighlightRect = text.BuildHighlightGeometry ( actualLoc );

                        if ( backgroundHighlightRect != null )
                        {
                            var backgroundRect = backgroundHighlightRect.Bounds;
                            // The box is widened by ADORNER_PADDING on both sides, 5 each, so the
                            // background extends past the text ends.
                            backgroundRect.X     -= ADORNER_PADDING;
                            backgroundRect.Width += 2 * ADORNER_PADDING;
                            drawingContext.DrawRectangle( BackgroundBrush, null, backgroundRect );
                        }

                        drawingContext.DrawText      ( text, actualLoc );
                    }
                }
            }
        }

        /// <summary>
        /// Selection Controller for the Plate selector
        /// </summary>
        class PlateControlSelectionController : IDisposable
        {
            /// <summary>
            /// Dll imports the get double click time.
            /// </summary>
            /// <returns>System Double Click Time.</returns>
            [SuppressMessage ( "Microsoft.Design", "CA1060:MovePInvokesToNativeMethodsClass" ), DllImport ( "User32" )]
            public static extern int GetDoubleClickTime();

            private PlateControlHitTestResult                  mInitialHtr;
            private List<WellControlViewModel>                 mOriginalSelection;
            private List<WellControlViewModel>                 mNewSelection;
            private DispatcherTimer                            mDoubleClickTimer;
            /// <summary>
            /// Set while this controller raises SelectionChanged. The IsSelected changes it causes
            /// on wells are then not echoed back into SelectedItems.
            /// </summary>
            private bool                                       mNowUpdatingWells;

            /// <summary>
            /// Initializes a new instance of the <see cref="PlateControlSelectionController"/> class.
            /// </summary>
            /// <param name="control">The plate control.</param>
            public PlateControlSelectionController ( PlateControl control )
            {
                Control = control;
                // Subscribes to the wells that are already present. Every item must be a
                // WellControlViewModel, or the Cast throws.
                OnItemsSourceChanged( null, Control.Items );
            }

            #region Mouse Handling

            private PlateControl mControl;

            /// <summary>
            /// Gets or sets the control.
            /// </summary>
            /// <value>The control.</value>
            private PlateControl Control
            {
                get 
                { 
                    return mControl; 
                }
                set 
                {
                    // Moves the five mouse handlers from the old control to the new one. Setting
                    // null detaches them all.
                    if ( mControl != value )
                    {
                        if ( mControl != null )
                        {
                            mControl.PreviewMouseLeftButtonDown  -= Control_PreviewMouseLeftButtonDown;
                            mControl.PreviewMouseMove            -= Control_PreviewMouseMove;
                            mControl.PreviewMouseLeftButtonUp    -= Control_PreviewMouseLeftButtonUp;
                            mControl.PreviewMouseRightButtonUp   -= Control_PreviewMouseRightButtonUp;
                            mControl.PreviewMouseRightButtonDown -= Control_PreviewMouseRightButtonDown;
                        }
                        mControl = value;
                        if ( mControl != null )
                        {
                            mControl.PreviewMouseLeftButtonDown  += Control_PreviewMouseLeftButtonDown;
                            mControl.PreviewMouseMove            += Control_PreviewMouseMove;
                            mControl.PreviewMouseLeftButtonUp    += Control_PreviewMouseLeftButtonUp;
                            mControl.PreviewMouseRightButtonUp   += Control_PreviewMouseRightButtonUp;
                            mControl.PreviewMouseRightButtonDown += Control_PreviewMouseRightButtonDown;
                        }
                    }
                }
            }

            /// <summary>
            /// Control_PreviewMouseRightButtonDowns the specified sender.
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
            void Control_PreviewMouseRightButtonDown ( object sender, MouseButtonEventArgs e )
            {
                var hitTest = DoHitTest ( e );
                if ( hitTest == null )
                    return;

                // Converts the hit cell to an item index. For example, row 2, column 3 with 12
                // columns is index 27.
                var loc     = hitTest.Row * Control.Columns + hitTest.Column;

                // disallow out of bounds items from being selected
                if ( loc >= 0 && loc < Control.Items.Count  )
                {
                    // A right-click on a hidden well is handled here, so the context menu and
                    // later handlers do not see it.
                    if ( IsItemVisible( hitTest.Row, hitTest.Column ) == false )
                    {
                        e.Handled = true;
                    }
                }
            }

            /// <summary>
            /// Handles the MouseLeftButtonUp event of the Control control.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
            void Control_PreviewMouseLeftButtonUp ( object sender, MouseButtonEventArgs e )
            {
                // While the double-click timer is running, the button-up is ignored. The timer's
                // Tick runs DoNormalSelection, which ends the gesture itself once the button is
                // released.
                if ( IsDoubleClickTimerEnabled() )
                    return;

                HandleMouseButtonUp();
            }

            /// <summary>
            /// Handles the PreviewMouseRightButtonUp event of the Control control.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
            void Control_PreviewMouseRightButtonUp ( object sender, MouseButtonEventArgs e )
            {
                HandleMouseButtonUp();
            }

            /// <summary>
            /// Handles the mouse button up with respect to selection.
            /// </summary>
            private void HandleMouseButtonUp()
            {
                // Ends the gesture: drags stop extending the selection, and the Ctrl base
                // selection is discarded.
                Mode              = SelectionMode.None;
                mOriginalSelection = null;
                mNewSelection      = null;
                Control.ReleaseMouseCapture();
                Control.RaiseSelectionCompleted();
           }

            /// <summary>
            /// Handles the OnMouseMove event of the Control control.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
            void Control_PreviewMouseMove ( object sender, MouseEventArgs e )
            {
                // Marked handled even when no selection is in progress.
                e.Handled         = true;
                var hitTest       = DoHitTest ( e );
                if ( hitTest == null )
                    return;

                // row or column only performs the selection in its respective indices.
                switch ( Mode )
                {
                    case SelectionMode.None:
                         return;
                    case SelectionMode.Rows    : if ( hitTest.Column >= 0 ) return; break;
                    case SelectionMode.Columns : if ( hitTest.Row    >= 0 ) return; break;
                    case SelectionMode.Cells   : if ( hitTest.Row < 0 || hitTest.Column < 0 ) return; break;
                }

                // The selection is rebuilt from scratch on each move as the rectangle from the
                // press point to the current point. Dragging back therefore shrinks it.
                mNewSelection = null;

                int startRow           = mInitialHtr.Row;
                int endRow             = hitTest.Row;

                // The bounds are ordered so the loops below also work when dragging up or left.
                if ( startRow > endRow )
                {
                    var temp = startRow;
                    startRow = endRow;
                    endRow = temp;
                }

                int startCol           = mInitialHtr.Column;
                int endCol             = hitTest.Column;

                if ( startCol > endCol )
                {
                    var temp = startCol;
                    startCol = endCol;
                    endCol = temp;
                }

                switch ( Mode )
                {
                    case SelectionMode.Cells:
                        for ( int row = startRow; row <= endRow; row ++ )
                        {
                            for ( int col = startCol; col <= endCol; col ++ )
                            {
                                SelectItem ( row, col );
                            }
                        }
                        break;
                    case SelectionMode.Rows:
                        for ( int row = startRow; row <= endRow; row ++ )
                        {
                            SelectRow ( row );
                        }
                        break;
                    case SelectionMode.Columns:
                        for ( int col = startCol; col <= endCol; col ++ )
                        {
                            SelectColumn ( col );
                        }
                        break;
                }

                UpdateSelection();
            }

            /// <summary>
            /// Handles the MouseLeftButtonDown event of the Control control.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="args">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
            void Control_PreviewMouseLeftButtonDown ( object sender, MouseButtonEventArgs args )
            {
                var htr = DoHitTest(args);

                if ( htr != null )
                {
                    Control.CaptureMouse();

                    // Pressing an unselected target selects it at once. That first click then
                    // takes part in a possible double-click on an already selected target.
                    if ( IsHitTestItemSelected ( htr ) == false )
                    {
                        //  in this case, the item wasn't already selected -
                        //  do the selection BEFORE we detect if we have a double click.
                        //  otherwise, a single click
                        DoNormalSelection ( htr );
                        args.Handled = true;
                    }
                    else
                    if ( args.ClickCount == 1 )
                    {
                        // if the user has just clicked the item, let a timer run out
                        //  if we don't get a double click, then do our normal selection
                        //  behavior
                        StopDoubleClickTimer ();

                        mDoubleClickTimer = new DispatcherTimer( DispatcherPriority.Normal )
                                                {
                                                        Interval = TimeSpan.FromMilliseconds ( GetDoubleClickTime()/2 )
                                                };

                        // If no second click arrives within the wait, the click is applied as a
                        // normal selection.
                        mDoubleClickTimer.Tick += (s1, e1) =>
                        {
                            StopDoubleClickTimer();
                            DoNormalSelection(htr);
                        };

                        mDoubleClickTimer.Start     ();
                        args.Handled = true;
                    }
                    else 
                    {
                        // in this case, the item is already selected - if we do
                        //  get a double click, we need to disable the timer
                        StopDoubleClickTimer ();
                    }
                }
            }

            /// <summary>
            /// Does the normal selection.
            /// </summary>
            /// <param name="htr">The HTR.</param>
            void DoNormalSelection ( PlateControlHitTestResult htr ) 
            {
                // Ctrl keeps the existing selection only with Extended behaviour. A copy is taken
                // because SelectedItems is cleared and refilled during the gesture.
                var ctrl                      = ( ( Control.SelectionBehavior == SelectionBehavior.Extended ) &&
                                                  ( Keyboard.IsKeyDown ( Key.LeftCtrl ) ||
                                                    Keyboard.IsKeyDown ( Key.RightCtrl ) ) );
                mOriginalSelection            = ctrl
                                                   ? new List<WellControlViewModel> ( Control.SelectedItems )
                                                   : null;

                mInitialHtr                   = htr;
                mNewSelection                 = null;

                if ( htr.Row == -1 && htr.Column == -1 )
                {
                    // select all
                    SelectAll  ();
                    // Select-all is complete in one click, so moving the mouse afterwards extends
                    // nothing.
                    Mode = SelectionMode.None;
                }
                else if ( htr.Row == -1 )
                {
                    // select column
                    Mode = SelectionMode.Columns;
                    SelectColumn ( htr.Column );
                }
                else if ( htr.Column == -1 ) 
                {
                    // select row
                    Mode = SelectionMode.Rows;
                    SelectRow    ( htr.Row );
                }
                else 
                {
                    // select cell
                    Mode = SelectionMode.Cells;
                    SelectItem   ( htr.Row, htr.Column );
                }
              
                UpdateSelection();

                // if the user didn't hold the button
                if ( Mouse.LeftButton == MouseButtonState.Released )
                {
                    HandleMouseButtonUp ();
                }
            }

            /// <summary>
            /// Determines whether [is double click timer enabled] [the specified HTR].
            /// </summary>
            /// <returns><c>true</c> if [is double click timer enabled] [the specified HTR]; otherwise, <c>false</c>.</returns>
            private bool IsDoubleClickTimerEnabled()
            {
                return mDoubleClickTimer != null && mDoubleClickTimer.IsEnabled;
            }

            /// <summary>
            /// Stops the double click timer.
            /// </summary>
            private void StopDoubleClickTimer()
            {
                // A timer that already fired is not stopped or cleared here. Its Tick calls this
                // method first, while it is still running.
                if ( IsDoubleClickTimerEnabled() )
                {
                    mDoubleClickTimer.Stop();
                    mDoubleClickTimer = null;
                }
            }

            /// <summary>
            /// Perform a hit test from header or item.
            /// </summary>
            /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
            /// <returns></returns>
            private PlateControlHitTestResult DoHitTest ( MouseEventArgs e )
            {
                // The row header is tested first, then the column header, then the grid. The first
                // non-null result wins, and null means the point hit none of them.
                var plateHeader                = Control.mRowHeader;
                var result                     = plateHeader != null  
                                                      ? plateHeader.DoHitTest ( e.GetPosition ( plateHeader )) 
                                                      : null;

                if ( result == null )
                {
                    plateHeader                = Control.mColHeader;
                    result                     = plateHeader != null 
                                                    ? plateHeader.DoHitTest ( e.GetPosition ( plateHeader )) 
                                                    : null;
                }

                if ( result == null )
                {
                    var plateGrid              = Control.mGrid;
                    result                     = plateGrid != null 
                                                    ? plateGrid.DoHitTest ( e.GetPosition ( plateGrid ))
                                                    : null;
                }

                return result;
            }

            /// <summary>
            /// Selects all.
            /// </summary>
            private void SelectAll()
            {
                for ( var row = 0; row < Control.Rows; row ++ )
                {
                    SelectRow ( row );
                }
            }

            /// <summary>
            /// Selects a row.
            /// </summary>
            /// <param name="row">Row to select</param>
            private void SelectRow ( int row )
            {
                for ( var col = 0; col < Control.Columns; col ++ )
                {
                    SelectItem ( row, col );
                }
            }

            /// <summary>
            /// Selects a column.
            /// </summary>
            /// <param name="column">Column to select</param>
            private void SelectColumn ( int column )
            {
                for ( var row = 0; row < Control.Rows; row ++ )
                {
                    SelectItem ( row, column );
                }
            }

            /// <summary>
            /// Deterines if the hit test item is currently selected.
            /// </summary>
            /// <param name="htr">Result of a hit test.</param>
            /// <returns>Is selected or not</returns>
            public bool IsHitTestItemSelected ( PlateControlHitTestResult htr )
            {
                if ( htr.Row == -1 && htr.Column == -1 )
                {
                    // The corner counts as selected when every item is selected, compared by
                    // count.
                    return Control.SelectedItems.Count == Control.Items.Count;
                }

                if ( htr.Row == -1 )
                {
                    return IsColSelected( htr.Column );
                }

                if ( htr.Column == -1 )
                {
                    return IsRowSelected( htr.Row );
                }

                return IsItemSelected ( htr.Row, htr.Column );
            }

            /// <summary>
            /// Determines if the grid item is selected
            /// </summary>
            /// <param name="row">Row of the location</param>
            /// <param name="col">Column of the location</param>
            /// <returns>Is Selected or not</returns>
            private bool IsItemSelected ( int row, int col )
            {
                // Positions outside the item range count as not selected, so rows and columns of a
                // plate that is only partly filled do not throw.
                var loc = row * Control.Columns + col;
                
                if ( loc < 0 || loc >= Control.Items.Count )
                    return false;

                var well = Control.Items[row * Control.Columns + col] as WellControlViewModel;
                return Control.SelectedItems.Contains ( well );
            }

            private bool IsItemVisible ( int row, int col )
            {
                // Callers must pass a position inside Items, because indexing is not
                // bounds-checked here. Item 27 is row 2, column 3 on a 12-column plate.
                var well = Control.Items[row * Control.Columns + col] as WellControlViewModel;

                Debug.Assert ( well != null, "Well should never be null here." );
                return well.IsVisible;
            }

            /// <summary>
            /// Determines if the row is selected
            /// </summary>
            /// <param name="row">Row of the location</param>
            /// <returns>Is Selected or not</returns>
            private bool IsRowSelected ( int row )
            {
                // A row counts as selected only if every position in it is selected. Positions
                // with no item count as not selected.
                for ( int col = 0; col < Control.Columns; col ++ )
                {
                    if ( IsItemSelected ( row, col ) == false )
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Determines if the column is selected
            /// </summary>
            /// <param name="col">Column of the location</param>
            /// <returns>Is Selected or not</returns>
            private bool IsColSelected ( int col )
            {
                for ( int row = 0; row < Control.Rows; row ++ )
                {
                    if ( IsItemSelected ( row, col ) == false )
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Selects an item at a specific row and column
            /// </summary>
            /// <param name="row">Row for selection</param>
            /// <param name="column">Column for selection</param>
            private void SelectItem ( int row, int column )
            {
                // The list is created even when the position is skipped. UpdateSelection then sees
                // an empty new selection rather than null.
                if ( mNewSelection == null )
                {
                    mNewSelection = new List<WellControlViewModel>();
                }

                var loc = row * Control.Columns + column;
                // Positions outside the items and hidden wells are never added to the new
                // selection.
                if ( loc >= 0 && loc < Control.Items.Count && IsItemVisible ( row, column ) )
                {
                    var well = Control.Items [loc] as WellControlViewModel;
                    mNewSelection.Add ( well );
                }
            }

            /// <summary>
            /// Updates the selection of the plate.
            /// </summary>
            [SuppressMessage ( "Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Linq.Enumerable.Except<System.Windows.DependencyObject>(System.Collections.Generic.IEnumerable<!!0>,System.Collections.Generic.IEnumerable<!!0>)" ),
            SuppressMessage ( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
            private void UpdateSelection ()
            {
                // The old selection is copied before clearing, so the removed items can be worked
                // out afterwards.
                var previouslySelectedItems = new List<WellControlViewModel> ( Control.SelectedItems);
                     
                Control.SelectedItems.Clear();

                // The Ctrl base selection comes first and then the new selection. A well in both
                // is listed once in SelectedItems.
                if ( mOriginalSelection != null )
                {
                    foreach ( var well in mOriginalSelection )
                    {
                        // Hidden wells are dropped from both sources, so a hidden well cannot be
                        // selected through Ctrl either.
                        if ( well   != null && well.IsVisible )
                        { 
                            Control.SelectedItems.Add( well );
                        }
                    }
                }

                if ( mNewSelection != null )
                {
                    foreach ( var well in mNewSelection )
                    {
                        if ( well   != null && well.IsVisible && !Control.SelectedItems.Contains( well ) )
                        { 
                            Control.SelectedItems.Add( well );
                        }
                    }
                }

                // Removed means previously selected and not selected now. Added is the whole new
                // selection, which may include wells that were already selected.
                var removed = previouslySelectedItems.Except ( Control.SelectedItems ).ToList();

                var eventArgs = new SelectionChangedEventArgs(PlateControl.SelectionChangedEvent, removed, mNewSelection ?? new List<WellControlViewModel>());
                // The flag covers only the OnSelectionChanged call. IsSelected changes made there
                // are then ignored by HandleWellPropertyChanged.
                mNowUpdatingWells = true;
                Control.OnSelectionChanged( eventArgs );
                mNowUpdatingWells = false;
            }

            /// <summary>
            /// Gets or sets the mode.
            /// </summary>
            /// <value>The mode.</value>
            private SelectionMode Mode { get; set; }

            #endregion

            #region Implementation of IDisposable

            /// <summary>
            /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
            /// </summary>
            [SuppressMessage ( "Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed" )]
            public void Dispose()
            {
                StopDoubleClickTimer();

                // Also unsubscribes from the wells. Every item must be a WellControlViewModel, or
                // the Cast throws.
                if (mControl != null)
                {
                    mControl.PreviewMouseLeftButtonDown -= Control_PreviewMouseLeftButtonDown;
                    mControl.PreviewMouseMove -= Control_PreviewMouseMove;
                    mControl.PreviewMouseLeftButtonUp -= Control_PreviewMouseLeftButtonUp;
                    mControl.PreviewMouseRightButtonUp -= Control_PreviewMouseRightButtonUp;
                    mControl.PreviewMouseRightButtonDown -= Control_PreviewMouseRightButtonDown;

                    foreach (var well in mControl.Items.Cast <WellControlViewModel> ())
                    {
                        well.PropertyChanged -= HandleWellPropertyChanged;
                    }
                }
                // Setting Control to null runs the setter's detach path, which finds nothing left
                // to remove.
                Control = null;
            }

            #endregion

            /// <summary>
            /// Called when control's items source changes.
            /// </summary>
            /// <param name="oldItems">The old items.</param>
            /// <param name="newItems">The new items.</param>
            public void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
            {
                // Each old well is unsubscribed before the new wells are subscribed. Passing the
                // same collection for both leaves exactly one subscription.
                if (oldItems != null)
                {
                    foreach (var well in oldItems.Cast <WellControlViewModel>())
                        well.PropertyChanged -= HandleWellPropertyChanged;
                }
                if (newItems != null)
                {
                    foreach (var well in newItems.Cast <WellControlViewModel>())
                        well.PropertyChanged += HandleWellPropertyChanged;
                }
            }

            /// <summary>
            /// Keeps SelectedItems in step when a well's IsSelected is changed from outside the
            /// mouse handling, for example through a binding.
            /// </summary>
            private void HandleWellPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (mNowUpdatingWells)
                    return;
                if ( e.PropertyName != "IsSelected" )
                    return;

                var wellControlViewModel = (WellControlViewModel)sender;

                if (wellControlViewModel.IsSelected)
                {
                    // The Contains checks stop an external change from adding a duplicate or
                    // removing a well that is not in the list.
                    if (!Control.SelectedItems.Contains(wellControlViewModel))
                    {
                        Control.SelectedItems.Add(wellControlViewModel);
                    }
                }
                else if (Control.SelectedItems.Contains(wellControlViewModel))
                {
                    Control.SelectedItems.Remove(wellControlViewModel);
                }
            }

            /// <summary>
            /// Type of selections at the highest level of the hit test result
            /// </summary>
            [SuppressMessage ( "Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames" )]
            enum SelectionMode
            {
                /// <summary>
                /// No selection was done.
                /// </summary>
                None,
                /// <summary>
                /// Cell(s) selected.
                /// </summary>
                Cells,
                /// <summary>
                /// Row(s) selected.
                /// </summary>
                Rows,
                /// <summary>
                /// Column(s) selected.
                /// </summary>
                Columns
            };
        }

        #region IScrollInfo Implementation
        #region Public Methods

        /// <summary>
        /// Scroll the column and row headers one line up
        /// </summary>
        public void LineUp()
        {
            // All scrolling is forwarded to the grid. Before the template is applied there is no
            // grid, so these calls do nothing and the queries return zero or false.
            if (mGrid != null)
            {
                mGrid.LineUp();
            }
        }

        /// <summary>
        /// Scroll the column and row headers one line down
        /// </summary>
        public void LineDown()
        {
            if (mGrid != null)
            {
                mGrid.LineDown();
            }
        }

        /// <summary>
        /// Scroll the column and row headers one line left
        /// </summary>
        public void LineLeft()
        {
            if (mGrid != null)
            {
                mGrid.LineLeft();
            }
        }

        /// <summary>
        /// Scroll the column and row headers one line right
        /// </summary>
        public void LineRight()
        {
            if (mGrid != null)
            {
                mGrid.LineRight();
            }
        }

        /// <summary>
        /// Scrolls the column and row headers one page up
        /// </summary>
        public void PageUp()
        {
            if (mGrid != null)
            {
                mGrid.PageUp();
            }
        }

        /// <summary>
        /// Scrolls the column and row headers one page down
        /// </summary>
        public void PageDown()
        {
            if (mGrid != null)
            {
                mGrid.PageDown();
            }
        }

        /// <summary>
        /// Scrolls the column and row headers one page to the left
        /// </summary>
        public void PageLeft()
        {
            if (mGrid != null)
            {
                mGrid.PageLeft();
            }
        }

        /// <summary>
        /// Scrolls the column and row headers one page to the right
        /// </summary>
        public void PageRight()
        {
            if (mGrid != null)
            {
                mGrid.PageRight();
            }
        }

        /// <summary>
        /// Scroll the column and row headers up
        /// </summary>
        public void MouseWheelUp()
        {
            if (mGrid != null)
            {
                mGrid.MouseWheelUp();
            }
        }

        /// <summary>
        /// Scroll the column and row headers down
        /// </summary>
        public void MouseWheelDown()
        {
            if (mGrid != null)
            {
                mGrid.MouseWheelDown();
            }
        }

        /// <summary>
        /// Scroll the column and row headers left
        /// </summary>
        public void MouseWheelLeft()
        {
            if (mGrid != null)
            {
                mGrid.MouseWheelLeft();
            }
        }

        /// <summary>
        /// Scroll the column and row headers right
        /// </summary>
        public void MouseWheelRight()
        {
            if (mGrid != null)
            {
                mGrid.MouseWheelRight();
            }
        }

        /// <summary>
        /// Sets the amount that the content has been horizontally offset from the edge of the viewport.
        /// </summary>
        /// <param name="offset">The new horizontal offset.</param>
        public void SetHorizontalOffset(double offset)
        {
            if (mGrid != null)
            {
                mGrid.SetHorizontalOffset(offset);
            }
        }

        /// <summary>
        /// Sets the amount that the content has been vertically offset from the edge of the viewport.
        /// </summary>
        /// <param name="offset">The new vertical offset.</param>
        public void SetVerticalOffset(double offset)
        {
            if (mGrid != null)
            {
                mGrid.SetVerticalOffset(offset);
            }
        }

        /// <summary>
        /// Instructs the control to shift the scroll bar to make the selected element visible.
        /// </summary>
        /// <param name="visual">The square visual that is used in the VisualWellControl.</param>
        /// <param name="rectangle">The visual bounds, which are set and overritten with respect to
        /// the scroll bar.</param>
        /// <returns></returns>
        /// <remarks>Primarily intended to adjust the selected items programmatically from outside.</remarks>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            // Returns an empty rect when there is no grid to scroll.
            return mGrid != null 
                        ? mGrid.MakeVisible(visual, rectangle) 
                        : new Rect ( 0f, 0f, 0f, 0f );
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether the content can vertically scroll.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [can vertically scroll]; otherwise, <c>false</c>.
        /// </value>
        public bool CanVerticallyScroll
        {
            get
            {
                return mGrid != null && mGrid.CanVerticallyScroll;
            }
            set {
                if (mGrid != null)
                {
                    mGrid.CanVerticallyScroll = value;
                }
            }
        }

        /// <summary>
        /// Gets the horizontal size of the extent.
        /// </summary>
        /// <value>The width of the extent.</value>
        public double ExtentWidth
        {
            get { return mGrid != null ? mGrid.ExtentWidth : 0.0; }
        }

        /// <summary>
        /// Gets the height of the extent.
        /// </summary>
        /// <value>The height of the extent.</value>
        public double ExtentHeight
        {
            get { return mGrid != null ? mGrid.ExtentHeight : 0; }
        }

        /// <summary>
        /// Gets the horizontal viewport size.
        /// </summary>
        /// <value>The width of the viewport.</value>
        public double ViewportWidth
        {
            get { return mGrid != null ? mGrid.ViewportWidth : 0.0; }
        }

        /// <summary>
        /// Gets the vertical viewport size.
        /// </summary>
        /// <value>The height of the viewport.</value>
        public double ViewportHeight
        {
            get { return mGrid != null ? mGrid.ViewportHeight : 0.0; }
        }

        /// <summary>
        /// Gets the current horizontal offset of the viewport.
        /// </summary>
        /// <value>The horizontal offset.</value>
        public double HorizontalOffset
        {
            get { return mGrid != null ? mGrid.HorizontalOffset : 0.0; }
        }

        /// <summary>
        /// Gets the current vertical offset of the viewport.
        /// </summary>
        /// <value>The vertical offset.</value>
        public double VerticalOffset
        {
            get { return mGrid != null ? mGrid.VerticalOffset : 0.0; }
        }

        /// <summary>
        /// Gets or sets a value that determined whether the content can horizontally scroll
        /// </summary>
        /// <value>
        /// <c>true</c> if [can horizontally scroll]; otherwise, <c>false</c>.
        /// </value>
        public bool CanHorizontallyScroll
        {
            get
            {
                return mGrid != null && mGrid.CanHorizontallyScroll;
            }
            set
            {
                if ( mGrid != null )
                {
                    mGrid.CanHorizontallyScroll = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the scroll owner which is responsible for maintaining
        /// the row and column headers in sync.
        /// </summary>
        /// <value>The scroll owner.</value>
        public ScrollViewer ScrollOwner
        {
            // Only stored here. It reaches the grid when OnApplyTemplate runs, so a value set
            // after the template has been applied does not reach the grid through this property.
            get 
            { 
                return _scrollOwner; 
            }
            set
            {
                _scrollOwner = value;
            }
        }
        private ScrollViewer _scrollOwner;

        #endregion
        #endregion

        private AdornerLayer mAdornerLayer;

        /// <summary>
        /// Update the selection
        /// </summary>
        /// <param name="obj">Object to add or remove from list of selected items</param>
        public void UpdateSelection(object obj)
        {
            if (obj is WellControlViewModel)
            {
                var wellViewModel = obj as WellControlViewModel;

                if (wellViewModel != null)
                    if (wellViewModel.IsSelected && (!SelectedItems.Contains(wellViewModel)))
                        SelectedItems.Add(wellViewModel);
                    else if ((!wellViewModel.IsSelected) && SelectedItems.Contains(wellViewModel))
                        SelectedItems.Remove(wellViewModel);
            }


        }
    }
}
