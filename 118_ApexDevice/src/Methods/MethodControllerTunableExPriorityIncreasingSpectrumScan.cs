/*
 * Stores spectral-scan chunks for a tunable controller whose scan runs in increasing wavelength
 * order. Excitation-emission scans arrive in reverse and are reordered first, with row and column
 * swapped when stored. When start and end excitation are equal, the emission columns are mirrored.
 */
using System.Diagnostics;
using Apex.Extensibility.Data;
using Apex.Extensibility.Interfaces;
using Apex.Device.Communication;

namespace Apex.Device.Methods
{
    internal class MethodControllerTunableExPriorityIncreasingSpectrumScan : MethodControllerTunableExPrioritySpectrumScan
    {
        internal MethodControllerTunableExPriorityIncreasingSpectrumScan(DetectMethodBase method, ILayout lt, FluoroLmb instr,
                                                           ICmdConnector connector)
            : base(method, lt, instr, connector)
        {
        }
        protected override void ProcessSpectralChunk(int x, int y, int z, int ptCol, int ptRow, string[] arVals)
	    {
            if (IsExEmScan)
            {
                //We  receive data backwards - make sure to read it properly
                arVals = ReorderValuesBottomTop(arVals);
            }
	        // Index 0 is skipped; CorrectDataColumForWlSweep may move ptCol for each value index.
	        for (var wavInd = 1; wavInd < arVals.Length; wavInd++)
	        {
                CorrectDataColumForWlSweep(ref ptCol, wavInd);
                double value;
                WellStatus ws = InterpretSingleDataValue(arVals[wavInd], out value);
                // Values with Unknown status are dropped and leave the well's data point unset.
                if (ws != WellStatus.Unknown)
                {
                    var curCol = IsExEmScan ? ptRow : GetColum(ptCol);
                    var curRow = IsExEmScan ? ptCol : ptRow;
                    Trace.WriteLine(string.Format("Adding:({0},{1},{2})[{4},{5}]={3}", z, x, y, value, curCol, curRow));
                    // The converted positions are one-based and are turned into zero-based indices
                    // for the cycle, the well and the point.
                    _rdc.CycleDataArray[z - 1].WellArray[y - 1, x - 1].put(curRow - 1, curCol - 1,
                                                                                         value);
                    _rdc.CycleDataArray[z - 1].WellArray[y - 1, x - 1].putStatus(curRow - 1, curCol - 1,
                                                                                               ws);
                }
	        }
	    }
        private int GetColum(int col)
        {
            if (WlExStart == WlExEnd)
            {
                // Mirrors the column. With 5 emission points, column 1 becomes 5 and column 5
                // becomes 1.
                return TunableMethod.EmissionPoints.Length - col + 1;
            }
            return col;
        }
    }
}
