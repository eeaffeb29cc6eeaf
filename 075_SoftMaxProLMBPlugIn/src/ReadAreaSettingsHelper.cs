using System.Collections.Generic;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// Questions about the wells a read area selects.
    /// </summary>
    internal static class ReadAreaSettingsHelper
    {
        /// <summary>
        /// Whether the selected wells form one connected block, each reachable from the others
        /// through neighbours in the same row or column. No selection counts as connected.
        /// </summary>
        internal static bool HasOnlyConnectedWells(ReadAreaSettings readAreaSettings)
        {
            var wells = new HashSet<int>(readAreaSettings.SelectedRowColumns.Select(Key));
            if (wells.Count == 0)
            {
                return true;
            }

            var reached = new HashSet<int>();
            var toVisit = new Stack<int>();
            toVisit.Push(wells.First());
            while (toVisit.Count > 0)
            {
                int well = toVisit.Pop();
                if (!wells.Contains(well) || !reached.Add(well))
                {
                    continue;
                }
                int row = well / KeyFactor, column = well % KeyFactor;
                toVisit.Push(Key(row - 1, column));
                toVisit.Push(Key(row + 1, column));
                toVisit.Push(Key(row, column - 1));
                toVisit.Push(Key(row, column + 1));
            }
            return reached.Count == wells.Count;
        }

        private const int KeyFactor = 10000;

        private static int Key(RowColumnBase well)
        {
            return Key(well.RowIndex, well.ColumnIndex);
        }

        private static int Key(int row, int column)
        {
            return row < 0 || column < 0 ? -1 : row * KeyFactor + column;
        }
    }
}
