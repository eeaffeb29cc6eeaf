/*
 * Extension method that maps well view models to row-column positions by their row and column
 * numbers.
 */
using System.Collections.Generic;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.WellControls.ViewModel;

namespace SoftMaxPro.ViewController
{
    public static class ViewControllerHelper
    {
        public static IEnumerable<RowColumnBase> Convert(this IEnumerable<WellControlViewModel> arrayToConvert)
        {
            // Null input gives an empty list instead of throwing. Otherwise the result is built
            // once, in input order.
            if (arrayToConvert == null) return new List<RowColumnBase>(1);
            var result = arrayToConvert.Select(well => (RowColumnBase)new RowColumn(well.RowNumber, well.ColumnNumber)).ToList();

            return result;
        }
    }
}
