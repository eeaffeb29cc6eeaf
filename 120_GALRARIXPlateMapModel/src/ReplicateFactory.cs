/*
 * Splits a selection of plate wells into numbered replicate sets so a series can be assigned in
 * one of four directions, forward or reversed. GetReplicates sorts a clone of the selection and
 * takes its bounding box. It then works out how many replicate blocks fit across and down that box
 * using the XDirection and YDirection block sizes, and numbers each well by its block offset from
 * a chosen corner. The result is the factory's own mReplicates collection, which is cleared and
 * refilled on each call, so a later call changes a collection returned earlier.
 */
using GALRARIX.CommonComponents.PlateUtility;
using System.Collections.ObjectModel;
using System.Windows;

namespace GALRARIX.PlateMapModel
{
    public class ReplicateFactory
    {
        /// <summary>
        /// Holds one entry per replicate ID, indexed by that ID. Some entries can be empty
        /// collections for IDs that no well maps to.
        /// </summary>
        private Collection<RowColumnCollection> mReplicates = new Collection<RowColumnCollection>();
        private RowColumnCollection mSelectedWells;
        /// <summary>
        /// These hold the number of blocks across (mRowReplicate) and down (mColumnReplicate) the
        /// bounding box, set by SetRowAndColumnReplicate before each ReplicateWells call.
        /// </summary>
        private int mRowReplicate;
        private int mColumnReplicate;

        /// <summary>
        /// Bounding box of all wells in the selection; assumes a non-empty
        /// selection.
        /// </summary>
        private Rect GetSelectedWellRect()
        {
            int minColumn = mSelectedWells[0].ColumnIndex, maxColumn = minColumn;
            int minRow = mSelectedWells[0].RowIndex, maxRow = minRow;
            foreach (RowColumn well in mSelectedWells)
            {
                minColumn = System.Math.Min(minColumn, well.ColumnIndex);
                maxColumn = System.Math.Max(maxColumn, well.ColumnIndex);
                minRow = System.Math.Min(minRow, well.RowIndex);
                maxRow = System.Math.Max(maxRow, well.RowIndex);
            }
            Rect selectedWellRect = new Rect();
            selectedWellRect.X = minColumn;
            selectedWellRect.Y = minRow;
            // Width and height count wells inclusively: columns 2 to 5 give X = 2 and Width = 4.
            // This makes Right - 1 and Bottom - 1 the last column and last row, which are used as
            // begin corners below.
            selectedWellRect.Width = maxColumn - selectedWellRect.X + 1;
            selectedWellRect.Height = maxRow - selectedWellRect.Y + 1;

            return selectedWellRect;
        }

        /// <summary>
        /// xStep scales the row-block term and yStep the column-block term, and their signs and the
        /// begin corner are chosen so each term is zero or positive. Example: Left with XDirection
        /// 2 and YDirection 1 over columns 0 to 3 and rows 0 to 1 gives mRowReplicate 2, xStep 2,
        /// yStep 1 and begin (0, 0). The well at column 3, row 1 then gets 1 * (int)(3 / 2) + 2 *
        /// (int)(1 / 1) = 3, and IDs run 0, 1 across row 0 and 2, 3 across row 1.
        /// </summary>
        private void ReplicateWells(int xDirection, int yDirection, int xStep, int yStep, Point beginPoint)
        {
            int maxReplicateID = 0;
            Collection<RowColumnEx> rowColumExCollection = new Collection<RowColumnEx>();
            foreach (RowColumn selectedWell in mSelectedWells)
            {
                // The offset is divided in double and truncated toward zero by the cast, so wells
                // inside the same block share a block index.
                int xOffset = yStep * (int)((selectedWell.ColumnIndex - beginPoint.X) / xDirection);
                int yOffset = xStep * (int)((selectedWell.RowIndex - beginPoint.Y) / yDirection);
                int replicateID = xOffset + yOffset;
                rowColumExCollection.Add(new RowColumnEx(selectedWell.RowIndex, selectedWell.ColumnIndex) { ReplicateID = replicateID });
                if (replicateID > maxReplicateID)
                    maxReplicateID = replicateID;
            }

            // IDs are collected in a first pass because the number of buckets depends on the
            // largest ID.
            mReplicates.Clear();
            for (int i = 0; i <= maxReplicateID; i++)
            {
                mReplicates.Add(new RowColumnCollection());
            }

            foreach (RowColumnEx selectedWell in rowColumExCollection)
            {
                mReplicates[selectedWell.ReplicateID].Add(new RowColumn(selectedWell.RowIndex, selectedWell.ColumnIndex));
            }
        }

        private void ReplicateSeries(AssignSeriesParameters assignSeriesParameters)
        {
            Rect selectedWellRect = GetSelectedWellRect();
            SetRowAndColumnReplicate(assignSeriesParameters, selectedWellRect);
            switch (assignSeriesParameters.Direction)
            {
                case AssignSeriesDirection.Left:
                    ReplicateWells(assignSeriesParameters.XDirection, assignSeriesParameters.YDirection, mRowReplicate, 1, new Point(selectedWellRect.X, selectedWellRect.Y));
                    break;
                case AssignSeriesDirection.Top:
                    ReplicateWells(assignSeriesParameters.XDirection, assignSeriesParameters.YDirection, 1, mColumnReplicate, new Point(selectedWellRect.X, selectedWellRect.Y));
                    break;
                case AssignSeriesDirection.Bottom:
                    // Bottom and Right count from the far edge: xStep or yStep is -1 and the begin
                    // corner is the last row or column. With YDirection 1, a well two rows above
                    // the last row gets (int)(-2 / 1) * -1 = 2.
                    ReplicateWells(assignSeriesParameters.XDirection, assignSeriesParameters.YDirection, -1, mColumnReplicate, new Point(selectedWellRect.X, selectedWellRect.Bottom - 1));
                    break;
                case AssignSeriesDirection.Right:
                    ReplicateWells(assignSeriesParameters.XDirection, assignSeriesParameters.YDirection, mRowReplicate, -1, new Point(selectedWellRect.Right - 1, selectedWellRect.Y));
                    break;
            }
        }

        /// <summary>
        /// Uses the same numbering as ReplicateSeries, except that the block-count step is negated
        /// and the begin corner moves to the opposite edge on that axis, so block numbering runs
        /// from that edge instead.
        /// </summary>
        private void ReverseReplicateSeries(AssignSeriesParameters assignSeriesParameters)
        {
            Rect selectedWellRect = GetSelectedWellRect();
            SetRowAndColumnReplicate(assignSeriesParameters, selectedWellRect);
            switch (assignSeriesParameters.Direction)
            {
                case AssignSeriesDirection.Left:
                    ReplicateWells(assignSeriesParameters.XDirection, assignSeriesParameters.YDirection, -mRowReplicate, 1, new Point(selectedWellRect.X, selectedWellRect.Bottom - 1));
                    break;
                case AssignSeriesDirection.Top:
                    ReplicateWells(assignSeriesParameters.XDirection, assignSeriesParameters.YDirection, 1, -mColumnReplicate, new Point(selectedWellRect.Right - 1, selectedWellRect.Y));
                    break;
                case AssignSeriesDirection.Right:
                    ReplicateWells(assignSeriesParameters.XDirection, assignSeriesParameters.YDirection, -mRowReplicate, -1, new Point(selectedWellRect.Right - 1, selectedWellRect.Bottom - 1));
                    break;
                case AssignSeriesDirection.Bottom:
                    ReplicateWells(assignSeriesParameters.XDirection, assignSeriesParameters.YDirection, -1, -mColumnReplicate, new Point(selectedWellRect.Right - 1, selectedWellRect.Bottom - 1));
                    break;
            }
        }

        /// <summary>
        /// Carries a well's replicate ID between the two passes of ReplicateWells.
        /// </summary>
        private class RowColumnEx : RowColumn
        {
            public RowColumnEx(int rowNumber, int columnNumber)
                : base(rowNumber, columnNumber)
            {

            }
            public int ReplicateID { get; set; }
        }

        private void SetRowAndColumnReplicate(AssignSeriesParameters assignSeriesParameters, Rect selectedWellRect)
        {
            // Width and Height are doubles, so this is real division rounded up: a width of 5 with
            // XDirection 2 gives 3 blocks, the last one partial.
            mRowReplicate = (int)System.Math.Ceiling(selectedWellRect.Width / assignSeriesParameters.XDirection);
            mColumnReplicate = (int)System.Math.Ceiling(selectedWellRect.Height / assignSeriesParameters.YDirection);
        }
        /// <summary>
        /// Returns null for null parameters or a null selection, without touching mReplicates.
        /// </summary>
        public Collection<RowColumnCollection> GetReplicates(AssignSeriesParameters assignSeriesParameters)
        {
            if (assignSeriesParameters == null || assignSeriesParameters.SelectedWells == null)
                return null;

            mSelectedWells = assignSeriesParameters.SelectedWells.Clone() as RowColumnCollection;
            // Buckets are filled in selection order, so sorting fixes the order of wells inside
            // each replicate.
            mSelectedWells.Sort();
            if (assignSeriesParameters.IsReverseDirection)
                ReverseReplicateSeries(assignSeriesParameters);
            else
                ReplicateSeries(assignSeriesParameters);

            return mReplicates;
        }
    }
}
