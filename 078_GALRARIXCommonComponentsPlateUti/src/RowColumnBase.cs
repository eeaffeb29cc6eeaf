/*
 * Contract for a settable row/column position ordered against other positions.
 */
using System;

namespace GALRARIX.CommonComponents.PlateUtility
{
    public interface RowColumnBase : IComparable<RowColumnBase>
    {
        int RowIndex { get; set; }
        int ColumnIndex { get; set; }
    }
}
