/*
 * Turns a set of selected wells into a hex string map. Each row of a 0/1 grid becomes hex digits,
 * four cells per digit, and rows are separated by single spaces. In any orientation other than
 * landscape, the grid is first rotated so that plate columns become rows.
 */
namespace SoftMaxPro.ReadersSpecL
{
    using System;
    using System.Collections.Generic;
    using GALRARIX.CommonComponents.PlateUtility;
    using SoftMaxPro.Readers.SettingsModel;
    using SoftMaxPro.ReadersSpecLSettings;

    public class SpecLMapGenerator
    {
        private static readonly string[] HexValues = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "A", "B", "C", "D", "E", "F" };
        public static string GetMapInHex(int rows, int cols, SpectraMaxLWellSelections selections, DrawerOrientation orientation)
        {
            // if there are no row-cols, then return an empty string
            if ((selections == null))
            {
                return string.Empty;
            }

            IList<RowColumnBase> rowCols = selections.SelectedRowColumns;
            if (rowCols.Count == 0)
            {
                return string.Empty;
            }

            // generate the data as a two-dimensional binary array
            if (orientation == DrawerOrientation.Landscape)
            {
                var data = new short[rows, cols];
                foreach (RowColumnBase rowcol in rowCols)
                {
                    data[rowcol.RowIndex, rowcol.ColumnIndex] = 1;
                }

                return ConvBinToHexMap(data, rows, cols);
            }

            // Column c of the plate becomes row cols-1-c, and the plate row becomes the column.
            // With 12 columns, a well in column 0 lands in the last row.
            var rotated = new short[cols, rows];

            foreach (RowColumnBase rowcol in rowCols)
            {
                rotated[cols - 1 - rowcol.ColumnIndex, rowcol.RowIndex] = 1;
            }

            return ConvBinToHexMap(rotated, cols, rows);
        }

        /// <summary>
        /// The column count must be a multiple of four, because each step reads cells col to col+3.
        /// For example, a row of 1,0,0,1,0,1,0,0 gives 9 then 4, so it reads "94".
        /// </summary>
        private static string ConvBinToHexMap(short[,] binMap, int rows, int cols)
        {
            string result = string.Empty;

            for (int row = 0; row < rows; row++)
            {
                for (int col = 0; col < cols; col += 4)
                {
                    int hexVal = (8 * binMap[row, col]) + (4 * binMap[row, col + 1]) + (2 * binMap[row, col + 2]) + binMap[row, col + 3];
                    result += HexValues[hexVal];
                }

                result += " ";
            }

            // Trimming with an empty char array removes whitespace, which here is the space left
            // after the last row.
            return result.TrimEnd(Array.Empty<char>());
        }
    }
}
