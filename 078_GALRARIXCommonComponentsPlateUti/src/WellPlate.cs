/*
 * Builds a rectangular plate by creating every well row by row, storing each in both a list
 * ordered by flat index and a row/column array, so every lookup returns the same well objects.
 */
using System.Collections.Generic;
using System.Linq;

namespace GALRARIX.CommonComponents.PlateUtility
{
    class WellPlate : IWellPlate
    {
        private readonly List<IWell> _wells = new List<IWell>();
        private readonly IWell[,] _wellArray;

        #region Initialization
        internal WellPlate(int rows, int columns)
        {
            _columns = columns;
            _rows = rows;
            _wellArray = new IWell[_rows, _columns];
            for (var row = 0; row < _rows; row++)
            {
                for (var column = 0; column < _columns; column++)
                {
                    // Loop order matches the well's row * columns + column index, which is why a
                    // well's index equals its list position.
                    var well = new BaseWell(columns, row, column);
                    _wells.Add(well);
                    _wellArray[row, column] = well;
                }
            }
        }
        #endregion

        #region Private Fields

        private readonly int _columns;
        private readonly int _rows;

        #endregion

        #region IWellPlate Implementation

        public int GetWellCount()
        {
            return _wells.Count();
        }

        public IWell GetWell(int wellIndex)
        {
            // An index outside the list yields null.
            return _wells.ElementAtOrDefault(wellIndex);
        }

        public IWell GetWell(int row, int column)
        {
            // An out-of-range row or column throws IndexOutOfRangeException from the array.
            return _wellArray[row, column];
        }

        public int GetWellIndex(string wellName)
        {
            // Exact, case-sensitive match against the names made at construction; an unknown name
            // yields 0 from FirstOrDefault.
            return _wells.Where(x => x.WellName() == wellName).Select(x => x.WellIndex()).FirstOrDefault();
        }

        public int ColumnCount()
        {
            return _columns;
        }

        public int RowCount()
        {
            return _rows;
        }

        public IEnumerable<IWell> GetWells()
        {
            return _wells;
        }

        #endregion

    }
}
