/*
 * Models one well as a row/column position that also carries its flat index and name, both fixed
 * once at construction from the plate's column count.
 */
using GALRARIX.CommonComponents;

namespace GALRARIX.CommonComponents.PlateUtility
{
    class BaseWell : RowColumn, IWell, INamedObject
    {
        readonly string _wellName;
        readonly int _index;

        #region Intialization
        public BaseWell(int columnCount, int rowNumber, int columnNumber)
            : base(rowNumber, columnNumber)
        {
            // Row-major: with 24 columns, row 1 column 2 gives 26.
            _index = (rowNumber*columnCount) + columnNumber;
            // Stored once, so later padding changes do not rename this well.
            _wellName = WellHelper.GetWellName(_index, columnCount);
        }

        #endregion

        #region Public Interface

        public int WellIndex()
        {
            return _index;
        }

        public string WellName()
        {
            return _wellName;
        }

        public string DisplayName()
        {
            return _wellName;
        }

        #endregion

    }


}
