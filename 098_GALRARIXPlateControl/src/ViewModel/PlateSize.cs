/*
 * Holds a plate's row and column counts together with the IWellPlate built from them. Well lookups
 * by row and column or by index are passed on to that plate, and NumberOfWells is the product of
 * the two counts, so 8 rows by 12 columns gives 96.
 */
using GALRARIX.CommonComponents.PlateUtility;

namespace GALRARIX.PlateControl.ViewModel
{
    public class PlateSize
    {
        private IWellPlate _wellPlate;

        public int Rows { get; private set; }
        public int Columns { get; private set; }
        public PlateSize(int rows, int columns)
        {
            SetDimension(rows, columns);
        }

        public int NumberOfWells => Rows*Columns;

        public void SetDimension(int rows, int columns)
        {
            Rows = rows;
            Columns = columns;
            // Each call rebuilds the plate so it always matches Rows and Columns; note that
            // columns are passed before rows here.
            _wellPlate = WellHelper.GetWellPlate(Columns, Rows);
        }

        public IWellPlate GetWellPlate()
        {
            return _wellPlate;
        }

        public IWell GetWell(int row, int column)
        {
            return _wellPlate.GetWell(row, column);
        }
        public IWell GetWell(int wellIndex)
        {
            return _wellPlate.GetWell(wellIndex);
        }

    }
}
