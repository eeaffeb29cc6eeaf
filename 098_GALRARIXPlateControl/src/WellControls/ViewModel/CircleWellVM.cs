using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.WellControls.ViewModel;

namespace GALRARIX.PlateControl.WellControls.ViewModel

{
    /// <summary>
    /// A Circle Well object which inherits the base well view model's (WellControlViewModel) properties.
    /// </summary>
    public class CircleWellVM : WellControlViewModel
    {
        #region Constructors

        /// <summary>
        /// CircleWellVM
        /// Constructor of Group Well without the well plate size
        /// </summary>
        /// <param name="index"></param>
        /// <param name="rows"></param>
        /// <param name="columns"></param>
        public CircleWellVM(int index, int rows, int columns)
            : base(index, rows, columns)
        {

        }

        /// <summary>
        /// CircleWellVM
        /// Constructor of well of group with well plate.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="wellPlate"></param>
        public CircleWellVM(int index, IWellPlate wellPlate)
            : base(index, wellPlate)
        {

        }

        /// <summary>
        /// CircleWellVM
        /// Constructor of Group Well without the well plate size
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="rows"></param>
        /// <param name="columns"></param>
        public CircleWellVM(int row, int column, int rows, int columns)
            : base(row, column, rows, columns)
        {
        }

        /// <summary>
        /// CircleWellVM
        /// Constructor of well of group with well plate.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="wellPlate"></param>
        public CircleWellVM(int row, int column, IWellPlate wellPlate)
            : base(row, column, wellPlate)
        {

        }


        #endregion
    }
}
