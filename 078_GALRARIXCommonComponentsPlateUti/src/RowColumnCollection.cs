/*
 * Holds row/column positions and answers layout questions: row-major sorting, the first and last
 * positions in that order, and how many neighbouring columns run on from the first position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GALRARIX.CommonComponents.PlateUtility
{
    public class RowColumnCollection : Collection<RowColumnBase>, ICloneable
    {
        public RowColumnCollection Sort()
        {
            ((List<RowColumnBase>)Items).Sort();
            return this;
        }
        public RowColumnBase GetTopLeftRowColumn()
        {
            if (Count == 0)
            {
                return null;
            }
            var topLeft = Items[0];
            foreach (var item in Items)
            {
                // A strict comparison keeps the earliest of equal positions.
                if (item.CompareTo(topLeft) < 0)
                {
                    topLeft = item;
                }
            }
            return topLeft;
        }

        public RowColumnBase GetBottomRightColumn()
        {
            if (Count == 0)
            {
                return null;
            }

            var bottomRight = Items[0];
            foreach (var item in Items)
            {
                if (item.CompareTo(bottomRight) == 1)
                {
                    bottomRight = item;
                }
            }
            return bottomRight;
        }

        public int GetNumberOfAdjacentWellsInFirstRow()
        {
            // Works on a copy so the caller's order is left alone.
            var sortedClone = Clone() as RowColumnCollection;
            if (sortedClone != null)
            {
                sortedClone.Sort();
                var currentRowIndex = sortedClone[0].RowIndex;
                int i;
                // Stops at a row change or a column gap; e.g. (0,3),(0,4),(0,6) breaks at i = 1
                // and returns 2, and a single position returns 1.
                for (i = 0; i < sortedClone.Count - 1; i++)
                {
                    if ((sortedClone[i + 1].RowIndex != currentRowIndex) ||
                        (sortedClone[i].ColumnIndex != (sortedClone[i + 1].ColumnIndex - 1)))
                    {
                        break;
                    }
                }

                return i + 1;
            }
            return -1;
        }

        public object Clone()
        {
            // Shallow: the copy holds the same item objects.
            var newClone = new RowColumnCollection();
            foreach (var item in Items)
            {
                newClone.Add(item);
            }
            return newClone;
        }
    }
}
