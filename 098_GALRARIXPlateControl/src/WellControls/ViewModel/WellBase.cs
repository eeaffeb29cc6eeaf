/*
 * Base for well view models: each instance wraps one IWell. That well is found on a plate by index
 * or by row and column, or taken straight from another WellBase or from a given IWell. Row,
 * Column, WellIndex and Name are all read from that wrapped well rather than stored separately.
 */
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.PlateControl.WellControls.ViewModel
{
    public abstract class WellBase : NotifyPropertyChanged
    {
        private IWell _well;

        protected WellBase(int index, int rows, int columns)
        {
            // When only counts are given, a plate is built from them first, with columns passed
            // before rows, and the well is then looked up on it.
            var wellPlate = WellHelper.GetWellPlate(columns, rows);
            AssignIndex(index, wellPlate);

        }
        protected WellBase(WellBase baseIn)
        {
            // Shares the source's IWell reference instead of doing a new lookup.
            _well = baseIn._well;
        }
        protected WellBase(IWell wellIn)
        {
            _well = wellIn;
        }
        protected WellBase(int index, IWellPlate wellPlate)
        {
            AssignIndex(index, wellPlate);
        }

        protected WellBase(int row, int column, int rows, int columns)
        {
            var wellPlate = WellHelper.GetWellPlate(columns, rows);
            AssignRowColumn(row, column, wellPlate);
        }

        protected WellBase(int row, int column, IWellPlate wellPlate)
        {
            AssignRowColumn(row, column, wellPlate);
        }
        private void AssignIndex(int index, IWellPlate wellPlate)
        {
            _well = wellPlate.GetWell(index);
        }

        private void AssignRowColumn(int row, int column, IWellPlate wellPlate)
        {
            _well = wellPlate.GetWell(row, column);
        }

        public IWell GetWell()
        {
            return _well;
        }

        public int Row => _well.RowIndex;

        public int Column => _well.ColumnIndex;



        public int WellIndex => _well.WellIndex();

        public string Name => _well.WellName();
    }
}
