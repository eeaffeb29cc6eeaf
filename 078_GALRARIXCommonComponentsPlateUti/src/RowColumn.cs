/*
 * A row/column position that sorts row-major and compares by value, so positions can be ordered
 * and used as keys.
 */
using System;

namespace GALRARIX.CommonComponents.PlateUtility
{
    public class RowColumn : RowColumnBase, IComparable<RowColumnBase>
    {
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }

        #region Intialization
        public RowColumn(int rowNumber, int columnNumber)
        {
            RowIndex = rowNumber;
            ColumnIndex = columnNumber;
        }
        #endregion

        #region Public Interface

        /// <summary>
        /// Row first, then column; returns only -1, 0 or 1, which GetBottomRightColumn relies on.
        /// </summary>
        public int CompareTo(RowColumnBase other)
        {
            if (RowIndex < other.RowIndex)
            {
                return -1;
            }
            if (RowIndex == other.RowIndex)
            {
                if (ColumnIndex < other.ColumnIndex)
                {
                    return -1;
                }
                if (ColumnIndex == other.ColumnIndex)
                {
                    return 0;
                }
            }
            return 1;
        }


        public override bool Equals(object obj)
        {
            // Only RowColumn instances can be equal; another RowColumnBase implementation with the
            // same indices is not.
            var other = obj as RowColumn;
            if (other == null)
            {
                return false;
            }
            return (RowIndex == other.RowIndex && ColumnIndex == other.ColumnIndex);
        }

        public override int GetHashCode()
        {
            // Row 2 column 5 gives 2005, and equal positions always hash alike.
            return RowIndex*1000 + ColumnIndex;
        }
        #endregion
        
    }
}
