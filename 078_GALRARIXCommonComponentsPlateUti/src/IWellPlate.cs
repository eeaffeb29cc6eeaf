/*
 * Contract for a rectangular plate of wells, found by flat index, by row and column, or by well
 * name, with its dimensions.
 */
using System.Collections.Generic;

namespace GALRARIX.CommonComponents.PlateUtility
{
    public interface IWellPlate
    {
        #region Interface Method

        int GetWellCount();
        IWell GetWell(int wellIndex);
        IWell GetWell(int row, int column);
        int GetWellIndex(string wellName);
        int ColumnCount();
        int RowCount();
        IEnumerable<IWell> GetWells();

        #endregion
    }
}
