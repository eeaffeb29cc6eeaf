using System.Collections.ObjectModel;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace GALRARIX.PlateControl.WellControls.ViewModel
{
    public class PlotSymbolAssigner
    {
        /// <summary>
        /// Assigns symbols to traces of selected wells. If the selection is not grouped then
        /// assign them differently so that the selected wells stand out.
        /// </summary>
        public static void AssignSymbolsForSelectedWells(Collection<WellControlViewModel> selectedKineticWells)
        {
            for (int i = 0; i < selectedKineticWells.Count; i++)
            {
                // Wells that are not graph wells, or have no traces, still use up a symbol index,
                // so symbols follow selection position.
                var well = selectedKineticWells[i] as GraphWellVM;
                ChartSymbol symbol = GetNextChartSymbol(i);

                if (well != null && well.Traces != null)
                {
                    foreach (var trace in well.Traces)
                    {
                        trace.SymbolName = symbol;
                    }
                }
            }
        }

        internal static ChartSymbol GetNextChartSymbol(int index)
        {
            // Symbols cycle every 10 wells. Example: the 12th selected well (index 11) gets symbol
            // 1, the same as the 2nd.
            return (ChartSymbol)(index%10);
        }
    }
}
