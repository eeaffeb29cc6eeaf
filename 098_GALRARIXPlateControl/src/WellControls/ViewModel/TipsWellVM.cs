/*
 * Declares a well view model that adds no members of its own to WellControlViewModel; each
 * constructor hands its arguments unchanged to the base constructor with the same parameters, so a
 * tips well is built from an index or a row and column, paired with either a plate or row and
 * column counts, or from an existing WellBase or IWell.
 */
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.WellControls.ViewModel;

namespace GALRARIX.PlateControl.WellControls.ViewModel

{
    /// <summary>
    /// A Tips Well object which inherits the base well view model's (WellControlViewModel) properties.
    /// </summary>
    public class TipsWellVM : WellControlViewModel
    {
        #region Constructors

        public TipsWellVM(int index, int rows, int columns)
            : base(index, rows, columns)
        {

        }

        public TipsWellVM(int index, IWellPlate wellPlate)
            : base(index, wellPlate)
        {

        }

        public TipsWellVM(int row, int column, int rows, int columns)
            : base(row, column, rows, columns)
        {
        }

        public TipsWellVM(int row, int column, IWellPlate wellPlate)
            : base(row, column, wellPlate)
        {

        }

        public TipsWellVM(WellBase baseIn)
            : base(baseIn)
        {
        }

        public TipsWellVM(IWell baseIn)
            : base(baseIn)
        {
        }
        #endregion
    }
}
