/*
 * Runs a fluorescence path-check method on a standard controller and routes the data through a
 * shared PathCheckController. The base class builds the command sequence, and GetCommands re-wraps
 * it so the reader is expected to answer with the helper's TotalEvents responses. On each
 * response, OnResponse first advances the helper, then lets the base parse the message.
 * ParseResponse maps the running event number to a cycle, row or column and a sub-position, and
 * ParseResponseChunk splits the message into values. Each value goes to the helper's
 * StoreDataPointToRightContainer, and FireDataEvent passes events on only while the helper reports
 * the user's wavelength range.
 */
using System;
using System.Diagnostics;
using Apex.Device.Communication;
using Apex.Extensibility.Data;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
    /// <summary>
    /// Class provides low level support for running methods
    /// </summary>
    public class MethodControllerPathCheckFluoro : MethodController
    {
        /// <summary>
        /// Built once in the constructor with a back-reference to this controller; it holds the
        /// event counting and data routing that the overrides below rely on.
        /// </summary>
        PathCheckController pathCheckController;

        #region Constructors

        /// <summary>
        /// Constructs controller object based on specified parameters
        /// </summary>
        /// <param name="method">Method to run</param>
        /// <param name="lt">Layout instance</param>
        /// <param name="instr">Instrument</param>
        /// <param name="connector">Communication connector instance</param>
        public MethodControllerPathCheckFluoro(DetectMethodBase method, ILayout lt, Fluoro instr, ICmdConnector connector)
            : base(method, lt, instr, connector)
        {
            pathCheckController = new PathCheckController(this);
        }
        #endregion

        #region Overrides


        protected override InstrCmd GetCommands(int ordKin, out bool done)
        {
            InstrCmd cmd = base.GetCommands(ordKin, out done);
            // Keeps the base commands and timeout but replaces the expected response count with
            // TotalEvents - 1 and routes replies to this class's OnResponse. The done flag is
            // passed through unchanged from the base call.
            return new InstrCmd(cmd.Commands, pathCheckController.TotalEvents - 1, cmd.TimeOut, OnResponse, true);
        }

        protected override void OnResponse(CmdResponseEventArgs args)
        {
            // The helper is advanced before base parsing, so its view of the current event is
            // already updated when ParseResponse, FireDataEvent and StoreDataPoint run inside
            // base.OnResponse.
            pathCheckController.OnResponse();
            base.OnResponse(args);         
       
            // After the final data event the event counter is left as it is.
            if (pathCheckController.IsLastDataEvent) 
                return;

            // Restarting _curEventNr at 1 when a new wavelength range begins makes ParseResponse
            // index rows, columns and wells from the start of the plate again for that range.
            if (pathCheckController.IsCurrentEventInNewWLRange(_curEventNr))
                _curEventNr = 1;
        }

        protected override void FireDataEvent(RunMethodEventArgs arg)
        {
            // Events outside the user's wavelength range are dropped; for those in range, the
            // helper first computes the values for the event from _rdc before subscribers are
            // notified.
            if (pathCheckController.IsCurrentEventUserWLRange)
            {
                pathCheckController.CalculateValuesForCurrentEvent(arg, _rdc);
                base.FireDataEvent(arg);
            }
        }


        protected override void StoreDataPoint(int x, int y, int z, int ptCol, int ptRow, double d, WellStatus s)
        {
            // The base store is never called, so every parsed value lands wherever the helper
            // chooses.
            pathCheckController.StoreDataPointToRightContainer(x, y, z, ptCol, ptRow, d, s);
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// Method execution estimation time 
        /// </summary>
        public override float EstimTime
        {
            get
            {
                float temp = base.EstimTime;

                float interCycleTimes = 0;

                // Adds one per-line time to the base estimate. For example, in Cycle mode with 12
                // selected columns and a ColTime of 0.5, the result grows by 6.
                switch (_mthd.ProcessMode)
                {
                    case ProcModes.Cycle:
                        interCycleTimes = SelectedColumns * _mthd.ColTime;
                        break;
                    case ProcModes.CuvetteIntegration:
                        // In cuvette mode the extra time scales with the number of used wells
                        // rather than with rows or columns.
                        interCycleTimes = _plt.WellsUsed * _mthd.WellTime;
                        break;
                    default:
                        interCycleTimes = SelectedRows * _mthd.RowTime;
                        break;
                }

                return temp + interCycleTimes;
            }
        }

        #endregion


        #region Protected Methods

        /// <summary>
        /// Parses reader response and fills values in correct places in RawDataContainer object
        /// </summary>
        /// <param name="msg"> Message to parse</param>
        /// <param name="cycS">Received result</param>
        protected override void ParseResponse(string msg, out int cycS, out int cycE, out int rowS, out int rowE, out int colS, out int colE, out int xrange, out int yrange)
        {
            int col = 0, row = 0, cyc = 0;
            int rem;
            int oneCycle = 0;
            int subWlCnt = 0;
            int onePass;
            // Derives, from the 1-based _curEventNr, which cycle and plate line the current
            // message belongs to and which sub-position inside it; the returned ranges describe
            // the block that was filled.
            switch (_mthd.ProcessMode)
            {
                case ProcModes.Kinetic:
                default:
                    {
                        // In row-wise modes each pass covers SelectedRows rows, and each row
                        // produces DetectionArea.Y messages when polarization is not used.
                        onePass = SelectedRows;
                        if ((_mthd.MeasType & (MeasureTypes.PolarizationDual | MeasureTypes.PolarizationUnwiredDual)) != 0)
                        {
                            cyc = (_curEventNr - 1) / onePass + 1;
                            subWlCnt = (_curEventNr - 1) / onePass % 1 + 1;
                            rem = _curEventNr % onePass;
                            row = (rem > 0) ? rem : onePass;
                            row = row + _plt.MinRow - 1;
                            oneCycle = 1;

                            rowS = rowE = row;
                            cycS = cycE = cyc;
                            colS = _plt.MinCol;
                            colE = _plt.MaxCol;

                            xrange = subWlCnt;
                            yrange = 1;

                        }
                        else
                        {
                            // Example with 8 selected rows, DetectionArea.Y = 2, MinRow = 1 and
                            // event 5: cyc = 4/16 + 1 = 1; rem = 5 % 2 = 1, so oneCycle = 1; rem =
                            // (4/2 + 1) % 8 = 3, so row = 3.
                            cyc = (_curEventNr - 1) / (onePass * (int)_mthd.DetectionArea.Y) + 1;
                            rem = _curEventNr % (int)_mthd.DetectionArea.Y;
                            oneCycle = (rem > 0) ? rem : (int)_mthd.DetectionArea.Y;
                            rem = (((_curEventNr - 1) / (int)_mthd.DetectionArea.Y) + 1) % onePass;
                            row = (rem > 0) ? rem : onePass;
                            row = row + _plt.MinRow - 1;

                            rowS = rowE = row;
                            cycS = cycE = cyc;
                            colS = _plt.MinCol;
                            colE = _plt.MaxCol;

                            xrange = (int)_mthd.DetectionArea.X;
                            yrange = 1;
                        }
                        break;
                    }
                case ProcModes.Cycle:
                    {
                        // Column-wise mode mirrors the row logic, with SelectedColumns lines per
                        // pass and DetectionArea.X messages per column.
                        onePass = SelectedColumns;
                        if ((_mthd.MeasType & (MeasureTypes.PolarizationDual | MeasureTypes.PolarizationUnwiredDual)) != 0)
                        {
                            cyc = (_curEventNr - 1) / onePass + 1;
                            subWlCnt = (_curEventNr - 1) / onePass % 1 + 1;
                            rem = _curEventNr % onePass;
                            col = (rem > 0) ? rem : onePass;
                            col = col + _plt.MinCol - 1;
                            oneCycle = 1;

                            colS = colE = col;
                            cycS = cycE = cyc;
                            rowS = (_plt.MinRow);
                            rowE = _plt.MaxRow;

                            xrange = subWlCnt;
                            yrange = 1;
                        }
                        else
                        {
                            cyc = (_curEventNr - 1) / (onePass * (int)_mthd.DetectionArea.X) + 1;
                            rem = _curEventNr % (int)_mthd.DetectionArea.X;
                            subWlCnt = (rem > 0) ? rem : (int)_mthd.DetectionArea.X;
                            // A remainder of 0 means the last column of the pass, so it is
                            // replaced by onePass before shifting by MinCol.
                            rem = (((_curEventNr - 1) / (int)_mthd.DetectionArea.X) + 1) % onePass;
                            col = (rem > 0) ? rem : onePass;
                            col = col + _plt.MinCol - 1;

                            colS = colE = col;
                            cycS = cycE = cyc;
                            rowS = (_plt.MinRow);
                            rowE = _plt.MaxRow;

                            xrange = 1;
                            yrange = (int)_mthd.DetectionArea.Y;
                        }
                        break;
                    }
                case ProcModes.CuvetteIntegration:
                    {
                        if ((_mthd.MeasType & (MeasureTypes.PolarizationDual | MeasureTypes.PolarizationUnwiredDual)) != 0)
                        {
                            // In cuvette mode wells are counted instead of lines, and _templWells
                            // turns a 1-based well ordinal into its column (X) and row (Y).
                            cyc = (_curEventNr - 1) / _plt.WellsUsed + 1;
                            subWlCnt = (_curEventNr - 1) % 1 + 1;
                            rem = (((_curEventNr - 1) / 1) + 1) % _plt.WellsUsed;
                            oneCycle = rem > 0 ? rem : _plt.WellsUsed;
                            col = _templWells[oneCycle - 1].X;
                            row = _templWells[oneCycle - 1].Y;
                            oneCycle = 1;

                            colS = colE = col;
                            cycS = cycE = cyc;
                            rowS = rowE = row;

                            xrange = subWlCnt;
                            yrange = 1;
                        }
                        else
                        {
                            // nrOfZ is the number of messages sent per well: DetectionArea.Y for
                            // area scans or when X is above 1, X when only Y is above 1, and
                            // otherwise one.
                            int nrOfZ;
                            int wellNr;
                            if ((_mthd.MeasType & MeasureTypes.AreaScan) == MeasureTypes.AreaScan || (int)_mthd.DetectionArea.X > 1)
                            {
                                nrOfZ = (int)_mthd.DetectionArea.Y;
                                xrange = (int)_mthd.DetectionArea.X;
                                yrange = (int)_mthd.DetectionArea.Y;
                            }
                            else if ((int)_mthd.DetectionArea.Y > 1)
                            {
                                nrOfZ = (int)_mthd.DetectionArea.X;
                                xrange = (int)_mthd.DetectionArea.X;
                                yrange = (int)_mthd.DetectionArea.Y;
                            }
                            else
                            {
                                nrOfZ = 1;
                                xrange = 1;
                                yrange = 1;
                            }
                            // Example with 4 used wells, nrOfZ = 3 and event 7: cyc = 6/12 + 1 =
                            // 1; oneCycle = 7 % 3 = 1; wellNr = (6/3 + 1) % 4 = 3, so the third
                            // entry of _templWells is used.
                            cyc = (_curEventNr - 1) / (_plt.WellsUsed * nrOfZ) + 1;
                            rem = _curEventNr % nrOfZ;
                            oneCycle = rem > 0 ? rem : nrOfZ;
                            rem = ((_curEventNr - 1) / nrOfZ + 1) % _plt.WellsUsed;
                            wellNr = (rem > 0) ? rem : _plt.WellsUsed;
                            col = _templWells[wellNr - 1].X;
                            row = _templWells[wellNr - 1].Y;

                            colS = colE = col;
                            // In a kinetic cuvette run a single message carries all cycles for the
                            // well, so the reported range spans cycle 1 through NrCycles.
                            if (_mthd.IsKinetic)
                            {
                                cycS = 1;
                                cycE = (int)_mthd.Kinetic.NrCycles;
                            }
                            else
                            {
                                cycS = cycE = cyc;
                            }
                            rowS = rowE = row;
                        }

                        break;
                    }
            }
            // The computed sub-position (subWlCnt) and the line or message index inside the line
            // (oneCycle) are passed as the chunk's ptCol and ptRow.
            ParseResponseChunk(msg, col, row, cyc, subWlCnt, oneCycle);

            // The reported ranges are adjusted after parsing: the message index becomes yrange in
            // row-wise modes, subWlCnt becomes xrange in Cycle mode, and in cuvette mode oneCycle
            // replaces xrange unless the technique is absorbance.
            switch (_mthd.ProcessMode)
            {
                case ProcModes.Kinetic:
                default:
                    yrange = oneCycle;
                    break;
                case ProcModes.Cycle:
                    xrange = subWlCnt;
                    break;
                case ProcModes.CuvetteIntegration:
                    xrange = _mthd.MeasTech == MeasureTech.Absorbance ? xrange : oneCycle;
                    break;
            }

            Trace.WriteLine(string.Format("Received range:({0}-{1},{2}-{3},{4}-{5})[{6},{7}]", cycS, cycE, colS, colE, rowS, rowE, xrange, yrange));


        }

        /// <summary>
        /// Stores single data chunk to right place in RawDataContainer object
        /// </summary>
        /// <param name="msg">Data chunk from reader</param>  
        /// <param name="x">Position in X dimension(column)</param>
        /// <param name="y">Position in Y dimension(row)</param>
        /// <param name="z">Position in Z dimension(cycle)</param>
        protected override void ParseResponseChunk(string msg, int x, int y, int z, int ptCol, int ptRow)
        {
            // In simulation mode nothing is parsed or stored here.
            if (!_simMode) // Sim calculates on his own
            {
                // Token 0 is skipped by both loops below; values start at token 1.
                string[] tokens = msg.Split(new char[] { ' ' });
                double value;
                WellStatus status;
                int cnt;

                if ((_mthd.MeasType & (MeasureTypes.PolarizationDual | MeasureTypes.PolarizationUnwiredDual)) != 0)
                {
                    cnt = 1;

                    // In polarization the message holds one value per position; cnt moves the row
                    // in Cycle mode and the column in row-wise modes, while cuvette mode keeps the
                    // single well passed in.
                    for (int i = 1; i < tokens.Length; i++, cnt++)
                    {
                        if (_mthd.ProcessMode == ProcModes.Cycle)
                            y = cnt;
                        else if (_mthd.ProcessMode != ProcModes.CuvetteIntegration)
                            x = cnt;

                        if (_plt.MeasureWell(y, x))
                        {
                            status = InterpretSingleDataValue(tokens[i], out value);
                            StoreDataPoint(x, y, z, ptCol, ptRow, value, status);
                        }
                    }
                    return;
                }

                int step, nz, offset;

                // Each position owns step tokens, of which nz values are read. In a kinetic
                // cuvette run these are the cycles, in a scan they are the detection-area points,
                // and otherwise they are the DetectionArea.X points.
                if (_mthd.ProcessMode == ProcModes.CuvetteIntegration && _mthd.IsKinetic)
                {
                    step = nz = (int)_mthd.Kinetic.NrCycles;
                    offset = 0;
                }
                else if (_mthd.IsScan)
                {
                    if ((_mthd.MeasType & MeasureTypes.AreaScan) == MeasureTypes.AreaScan || _mthd.DetectionArea.Y == 1)
                    {
                        step = nz = (int)_mthd.DetectionArea.X;
                    }
                    else
                    {
                        step = nz = (int)_mthd.DetectionArea.Y;
                    }
                    offset = step / 2 - nz / 2;
                }
                else
                {
                    step = nz = (int)_mthd.DetectionArea.X;
                    offset = 0;
                }

                cnt = 1;

                // i advances by step even when a position is skipped, so the tokens of wells that
                // are not measured are stepped over and later positions stay aligned. For example,
                // with step 2 the message "h a b c d" gives column 1 the values a and b, and
                // column 2 the values c and d.
                for (int i = 1; i < tokens.Length; i += step, cnt++)
                {
                    if (_mthd.ProcessMode == ProcModes.Cycle)
                        y = cnt;
                    else if (_mthd.ProcessMode != ProcModes.CuvetteIntegration)
                        x = cnt;

                    if (!_plt.MeasureWell(y, x))
                        continue;

                    for (int j = 0; j < nz; j++)
                    {
                        status = InterpretSingleDataValue(tokens[i + offset + j], out value);

                        // Chooses which coordinate the point index j fills: the row of the point
                        // in Cycle mode, the cycle in kinetic cuvette runs, and the column of the
                        // point otherwise (in cuvette scans the incoming ptCol is kept).
                        if (_mthd.ProcessMode == ProcModes.Cycle)
                            ptRow = j + 1;
                        else if (_mthd.ProcessMode == ProcModes.CuvetteIntegration)
                        {
                            if (_mthd.IsKinetic)
                            {
                                z = j + 1;
                                ptCol = 1;
                            }
                            else if (!_mthd.IsScan)
                                ptCol = j + 1;
                        }
                        else
                            ptCol = j + 1;

                        // A failure to store one value is traced and skipped, so the rest of the
                        // message is still stored.
                        try
                        {
                            StoreDataPoint(x, y, z, ptCol, ptRow, value, status);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(string.Format("UNEXPECTABLE :{0} while puting a value to raw data container", ex.Message));
                        }
                    }
                }
            }
        }

        #endregion

    }
}
