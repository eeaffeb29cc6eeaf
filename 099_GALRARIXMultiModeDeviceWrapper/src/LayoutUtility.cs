/*
 * Builds a plate layout for the device library from row and column counts and the wells chosen for
 * reading.
 */
using System.Collections.Generic;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using GALRARIX.CommonComponents.PlateUtility;

namespace GALRARIX.MultiModeDeviceWrapper
{
    internal static class LayoutUtility
    {
        internal static ILayout CreateLayout(int numberOfRows, int numberOfCols,
            IEnumerable<RowColumnBase> selectedRowColumns)
        {
            var layout = new Layout(numberOfRows, numberOfCols, 0, 0, @"Test") {Wells = new WellIdentifierMap(numberOfRows, numberOfCols)};

            int index = 1;
            // Wells are numbered 1, 2, 3 in enumeration order and placed at 1-based positions, so
            // zero-based row 0, column 2 becomes row 1, column 3.
            foreach (RowColumnBase selectedRowColumn in selectedRowColumns)
            {
                layout.Wells.Add(selectedRowColumn.RowIndex + 1,
                                 selectedRowColumn.ColumnIndex + 1,
                                 @"S",
                                 index++);
            }
            layout.SetMinMax();
            return layout;
        }
    }
}
