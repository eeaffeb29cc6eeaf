/*
 * Handles wavelength scans in single-read-well mode in which each response is one emission step of
 * one well, carrying the values of the excitation sweep. ParseResponse derives the emission step
 * and the template well from the event number. The overridden spectral handler and column
 * correction then store the values as a reversed excitation sweep or, for a full
 * excitation/emission scan, mirrored into the well matrix.
 */
using Apex.Device.Communication;
using Apex.Extensibility.Data;
using Apex.Extensibility.Interfaces;
using System;
using System.Diagnostics;
using System.Globalization;

namespace Apex.Device.Methods
{
    internal class MethodControllerTunableExPrioritySpectrumScan : MethodControllerTunable
    {
        #region construction
        /// <summary>
        /// Accepts only SRW-mode wavelength scans and throws for anything else; also raises
        /// _timeoutFaktor to 10.
        /// </summary>
        internal MethodControllerTunableExPrioritySpectrumScan(DetectMethodBase method, ILayout lt, FluoroLmb instr, ICmdConnector connector)
            : base(method, lt, instr, connector)
        {
            if (!_mthd.IsWavelengthScan || _mthd.ProcessMode != ProcModes.SRWMode)
            {
                throw new InvalidOperationException();
            }

            _timeoutFaktor = 10;
        }
        #endregion

        #region methods

        /// <summary>
        /// One event per emission point per used well, plus initialisation: 4 wells and 6 emission
        /// points give 25.
        /// </summary>
        public override int EventCount
        {
            get
            {
                return _plt.WellsUsed * TunableMethod.EmissionPoints.Length + 1;
            }
        }

        protected override void ParseResponse(string msg, out int cycS, out int cycE, out int rowS, out int rowE, out int colS, out int colE, out int xrange, out int yrange)
        {
            // <x> <em1> <em2> <em3> .. <emx> <overload>
            // <x> <em1> <em2> <em3> .. <emx>
            int maxCol = DataColumns;            // length of each response

            int emitSteps   = TunableMethod.EmissionPoints.Length;
            int xCyc        = DataColumns;      // for well mode scans these are the same

            int col1p = 0;

            Trace.WriteLine(String.Format("scanWidth={0}, yPts={1}, xPts={2}", emitSteps, maxCol, xCyc));
            int cycle = 1;
            int work = _curEventNr % emitSteps;
            int ptRow = work > 0 ? work : emitSteps;
            // With a fixed excitation the column counts down from emitSteps and the row is 1.
            // Otherwise col1p stays 0, and CorrectDataColumForWlSweep raises it to 1 before the
            // first store.
            if(_mthd.IsWavelengthScan && (int)TunableMethod.StartExcitation == (int)TunableMethod.EndExcitation)
            {
                col1p = emitSteps - ptRow + 1;
                ptRow = 1;
            }
            work = ((_curEventNr - 1) / emitSteps + 1) % _plt.WellsUsed;
            int ordr = work > 0 ? work : _plt.WellsUsed;
            Trace.WriteLine(String.Format("ptRow={0}, ordr={1}", ptRow, ordr));
            // row1p holds the template X, which is passed on as the column; rowP holds Y, passed
            // as the row.
            int row1p = _templWells[ordr - 1].X;
            int rowP = _templWells[ordr - 1].Y;
            if (UseEconomRDC)
            {
                row1p = ordr;
                rowP = 1;
            }

            colS = colE = row1p;
            cycS = cycE = cycle;

            rowS = rowE = rowP;

            try
            {
                ParseResponseChunk(msg, row1p, rowP, cycle, col1p, ptRow);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("MethodControllerTunable::ParseResponseChunk() throws exception: " + ex.Message);
            }

            if (_mthd.ValuesPerWell > 1)
            {
                xrange = xCyc;
                yrange = ptRow;
            }
            else
            {
                xrange = ptRow;
                yrange = maxCol;
            }

            Trace.WriteLine(String.Format("Received range:({0}-{1},{2}-{3},{4}-{5})[{6},{7}]",
                cycS, cycE, colS, colE, rowS, rowE, xrange, yrange));
        }
        #endregion

        #region ParseResponseChunk
        /// <summary>
        /// In a full excitation/emission scan the values keep their order and are transposed: the
        /// sweep index becomes the row, and the emission step the column counted from the right.
        /// With 4 columns, step 1 lands in column 4. Other scans are reversed first.
        /// </summary>
        protected override void ProcessSpectralChunk(int x, int y, int z, int ptCol, int ptRow, string[] arVals)
        {
            if (IsExEmScan)
            {
                int wlInNm = (int)TunableMethod.EndEmission - (ptRow - 1) * (int)TunableMethod.EmissionIncrement;
                Trace.WriteLine("Emission WL:" + wlInNm);
            }
            else
            {
                arVals = ReorderValuesBottomTop(arVals);
            }

            double val;
            WellStatus ws;
            for (int sweep = 1; sweep < arVals.Length; sweep++)
            {
                CorrectDataColumForWlSweep(ref ptCol, sweep);
                ws = InterpretSingleDataValue(arVals[sweep], out val);
                if (ws != Apex.Extensibility.Data.WellStatus.Incorrect)
                {
                    int absX = IsExEmScan ? _rdc.CycleDataArray[z - 1].WellArray[y - 1, x - 1].Columns - ptRow + 1 : ptCol;
                    int absY = IsExEmScan ? ptCol : ptRow;
                    Trace.WriteLine(String.Format("Adding:({0},{1},{2})[{4},{5}]={3}", z, x, y, val, absX, absY));
                    _rdc.CycleDataArray[z - 1].WellArray[y - 1, x - 1].put(absY - 1, absX - 1, val);
                    _rdc.CycleDataArray[z - 1].WellArray[y - 1, x - 1].putStatus(absY - 1, absX - 1, ws);
                }
            }
        }
        #endregion

        #region CorrectDataColumForWlSweep
        protected bool IsExEmScan
        {
            get
            {
                return TunableMethod.ExcitationPoints.Length > 1 && TunableMethod.EmissionPoints.Length > 1;
            }
        }

        /// <summary>
        /// The traced excitation wavelength falls from the end in an excitation/emission scan and
        /// rises from the start otherwise. ptCol advances only when the excitation range is
        /// non-zero.
        /// </summary>
        protected override void CorrectDataColumForWlSweep(ref int ptCol, int sweepIndex)
        {
            int wlInNm;
            if (IsExEmScan)
                wlInNm = WlExEnd - (sweepIndex - 1) * WlStepEx;
            else
                wlInNm = WlExStart + (sweepIndex - 1) * WlStepEx;

            Trace.WriteLine("Excitation WL:" + wlInNm.ToString(CultureInfo.InvariantCulture));

            if (WlExEnd - WlExStart != 0)
                ptCol++;
        }

        #endregion
        #region helper methods

        protected int WlStepEx
        {
            get { return (int)TunableMethod.ExcitationIncrement; }
        }
        protected int WlExStart
        {
            get { return (int)TunableMethod.StartExcitation; }
        }
        protected int WlExEnd
        {
            get { return (int)TunableMethod.EndExcitation; }
        }
        #endregion
    }
}
