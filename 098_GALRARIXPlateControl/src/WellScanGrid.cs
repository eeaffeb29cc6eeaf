/*
 * Contains two types. WellScanGrid is a Grid whose Density sets an equal number of rows and
 * columns. Cluster collects wells, each with a row, column and group, and tracks the topmost row
 * it contains along with the leftmost and rightmost column on that row. A cluster grows through
 * Merge, which takes in another cluster when one of its wells shares an edge with a same-group
 * well here. Groups are compared by reference, which works because PlateControlGroup.GetGroup
 * returns the stored instance for a repeated name and colour.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.PlateControl
{
    public class WellScanGrid : Grid
    {
        #region Public Attributes

        /// <summary>
        /// The change callback does not run for the default of 1. Row and column definitions are
        /// therefore built only once Density is set to a different value.
        /// </summary>
        public static readonly DependencyProperty DensityProperty = DependencyProperty.Register("Density", typeof(int), typeof(WellScanGrid),
            new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsRender, OnDensityChanged));

        public int Density
        {
            get { return (int)GetValue(DensityProperty); }
            set { SetValue(DensityProperty, value); }
        }

        #endregion

        #region Public Methods

        private static void OnDensityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WellScanGrid ctrl = d as WellScanGrid;
            int oldDensity = (int)e.OldValue;
            // The int values widen to the double parameters of the virtual overload.
            int newDensity = ctrl.Density;
            ctrl.OnDensityChanged(oldDensity, newDensity);
        }

        protected virtual void OnDensityChanged(double oldDensity, double newDensity)
        {
            // Clearing first rebuilds the layout from scratch instead of adding to the previous
            // definitions.
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();
            // The do-while adds at least one row and one column even when newDensity is 0 or
            // negative. Density 3 gives three equally sized rows and three equally sized columns.
            do
            {
                RowDefinitions.Add(new RowDefinition());
            } while (RowDefinitions.Count < newDensity);

            do
            {
                ColumnDefinitions.Add(new ColumnDefinition());
            } while (ColumnDefinitions.Count < newDensity);
        }
        #endregion
    }

    public class Cluster
    {
        #region Public Attributes

        public int TopRow
        {
            get { return mTopRow; }
        }

        public int TopColLeft
        {
            get { return mTopColLeft; }
        }

        public int TopColRight
        {
            get { return mTopColRight; }
        }
        #endregion

        #region Private Attributes
        private List<ClusterTuple> mItems;
        /// <summary>
        /// Sentinel values: int.MaxValue for the top row and left column, and -1 for the right
        /// column, mean no item yet. The first item's Min and Max therefore always replace them.
        /// </summary>
        private int mTopRow = int.MaxValue;
        private int mTopColLeft = int.MaxValue;
        private int mTopColRight = -1;
        #endregion

        #region Public Methods

        public Cluster()
        {
        }

        public void AddItem(ClusterTuple item)
        {
            if (mItems == null)
            {
                mItems = new List<ClusterTuple>();
            }

            mItems.Add(item);
            // Example: adding (2,5) and then (2,3) gives top 2, left 3, right 5. Adding (1,7)
            // moves the top row up and resets the span to 7..7. Adding (3,0) afterwards changes
            // nothing.
            int originalRow = mTopRow;
            mTopRow = System.Math.Min(mTopRow, item.Row);
            // A new top row makes the old span obsolete, since it belonged to a row further down.
            if (mTopRow != originalRow)
            {
                // Reset.
                mTopColLeft = int.MaxValue;
                mTopColRight = -1;
            }

            // Only items on the top row widen the span; items on later rows leave it unchanged.
            if (item.Row == mTopRow)
            {
                mTopColLeft = System.Math.Min(mTopColLeft, item.Column);
                mTopColRight = System.Math.Max(mTopColRight, item.Column);
            }
        }

        private bool HasSameGroupAdjacentToCell(ClusterTuple tuple)
        {
            return HasSameGroupAdjacentToCell(tuple.Group, tuple.Row, tuple.Column);
        }

        public bool HasSameGroupAdjacentToCell(PlateControlGroup group, int row, int col)
        {
            // Neighbour coordinates may fall off the plate, such as row -1; such cells simply
            // match no item.
            return HasGroupInCell(group, row - 1, col)
                || HasGroupInCell(group, row + 1, col)
                || HasGroupInCell(group, row, col - 1)
                || HasGroupInCell(group, row, col + 1);
        }

        private bool HasGroupInCell(PlateControlGroup group, int row, int col)
        {
            // Group is compared with ==, which is reference equality here, so wells of one group
            // must share a single PlateControlGroup instance. Each call scans every item.
            ClusterTuple tuple = mItems.Where(t => t.Group == group && t.Row == row && t.Column == col).FirstOrDefault();
            return tuple != null;
        }

        /// <summary>
        /// Returns true with nothing to do for a null or empty cluster. Otherwise it merges when
        /// any well of the other cluster touches a well of the same group here, by edge and not by
        /// diagonal. Merged wells are added one by one, so the top row and column span are
        /// updated.
        /// </summary>
        public bool Merge(Cluster cluster)
        {
            if (cluster == null || cluster.mItems == null)
            {
                return true;
            }

            bool shouldMerge = false;
            foreach (ClusterTuple tuple in cluster.mItems)
            {
                if (HasSameGroupAdjacentToCell(tuple))
                {
                    shouldMerge = true;
                }
            }

            if (shouldMerge)
            {
                // ToList copies the items first, so merging a cluster with itself does not change
                // the list being enumerated.
                foreach (ClusterTuple merged in cluster.mItems.ToList())
                {
                    AddItem(merged);
                }
            }

            return shouldMerge;
        }
        #endregion

        #region Public Type Declarations
        public class ClusterTuple
        {
            public int Row;
            public int Column;
            public PlateControlGroup Group;

            /// <summary>
            /// Two tuples are equal when they hold the same group reference, row and column.
            /// </summary>
            public override bool Equals(object obj)
            {
                ClusterTuple tuple = obj as ClusterTuple;
                return tuple != null
                    && tuple.Group == Group
                    && tuple.Row == Row
                    && tuple.Column == Column;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }
        #endregion
    }
}
