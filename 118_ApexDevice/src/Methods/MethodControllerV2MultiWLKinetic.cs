/*
 * Extends the V2 method controller so that wavelength-scan measurements, including kinetic and
 * scanned ones, are sized, parsed and stored per well as a grid of DataRows by DataColumns points.
 * Most overrides first test the wavelength-scan condition and pass any other method straight to
 * the base class. For scan methods, ParseResponse turns the running event number _curEventNr into
 * cycle, well and point coordinates for the active processing mode. ParseResponseChunk then splits
 * the space-separated message, and one of the two chunk processors writes each value through
 * StoreDataPoint. The ranges that ParseResponse returns tell the caller which cycles, wells and
 * points the event filled.
 */
#define TRACE
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Apex.Extensibility.Data;
using Apex.Extensibility.Interfaces;
using Apex.Device.Communication;

namespace Apex.Device.Methods
{
    public class MethodControllerV2MultiWLKinetic : MethodControllerV2
    {
        /// <summary>
        /// A zero StartingReadingHeight on the layout is replaced with 0.5, and any other value is
        /// kept. The layout object passed in is itself changed, so the caller also sees the new
        /// height.
        /// </summary>
        public MethodControllerV2MultiWLKinetic(DetectMethodBase method, ILayout lt, FluoroNG instr, ICmdConnector connector)
            : base(method, lt, instr, connector)
        {
            if (lt.StartingReadingHeight == 0.0)
            {
                lt.StartingReadingHeight = 0.5;
            }
        }

        /// <summary>
        /// When set, end-point parsing addresses each well by its order in the template, as column
        /// ordr of row 1, instead of by its real plate position.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool UseEconomRDC { get; set; }
        //can be used to test without the reader connected
        protected override void CreateRandomDataContainer()
        {
            // Only a measure type equal to WavelengthScan gets random spectra here; combined flag
            // values go to the base generator.
            if (_mthd.MeasType != MeasureTypes.WavelengthScan)
            {
                base.CreateRandomDataContainer();
                return;
            }

            int max = 1000000;
            int min = 10;
            double dVal;
            // Seeding with the current second means that runs started on the same second of a
            // minute produce identical values.
            System.Random random = new System.Random(System.DateTime.Now.Second);

            // The container must exist in its scan shape first, because the loops below read its
            // cycle, well and point counts from it.
            CreateDataContainer();
            for (int c = 0; c < _rdc.Cycles; c++)
            {
                for (int row = 0; row < _rdc.CycleDataArray[c].Rows; row++)
                {
                    for (int col = 0; col < _rdc.CycleDataArray[c].Columns; col++)
                    {
                        _rdc.WellIsUsed[row, col] = true;
                        // The point grid size is read from well [0,0] of each cycle, and every
                        // well is filled to that shape.
                        for (int x = 0; x < _rdc.CycleDataArray[c].WellArray[0, 0].Columns; x++)
                        {
                            for (int y = 0; y < _rdc.CycleDataArray[c].WellArray[0, 0].Rows; y++)
                            {
                                // Values fall between 10 and 999999, because Next excludes its
                                // upper bound.
                                dVal = random.Next(min, max);
                                _rdc.CycleDataArray[c].WellArray[row, col].put(y, x, dVal);
                                _rdc.CycleDataArray[c].WellArray[row, col].putStatus(y, x, WellStatus.OK);
                            }
                        }
                    }
                }
                _rdc.CycleDataArray[c].CycleTime = 0;
            }
        }

        protected override void CreateDataContainer()
        {
            // The scan container is built when either IsWavelengthScan or the WavelengthScan flag
            // in MeasType is set; otherwise the base layout is used.
            if (!_mthd.IsWavelengthScan && ((_mthd.MeasType & MeasureTypes.WavelengthScan) != MeasureTypes.WavelengthScan))
            {
                base.CreateDataContainer();
                return;
            }

            // Each well holds DataRows by DataColumns points. When only IsWavelengthScan is set
            // and the flag is not, both are 1.
            _rdc = new RawDataContainer((int)_mthd.Kinetic.NrCycles.Value, _plt.Rows, _plt.Cols, DataRows, DataColumns, false, _mthd.MeasType, _mthd.MeasTech, 0);
        }
        protected override void ParseResponse(string msg,
                                                        out int cycS, out int cycE, out int rowS, out int rowE, out int colS, out int colE, out int xrange, out int yrange)
        {
            //No multichromatic path check read for base controller of single chromatic path check reads
            if (!_mthd.IsWavelengthScan && ((_mthd.MeasType & MeasureTypes.WavelengthScan) != MeasureTypes.WavelengthScan))
            {
                base.ParseResponse(msg, out cycS, out cycE, out rowS, out rowE, out colS, out colE, out xrange, out yrange);
                return;
            }

            // In Row mode col stays 0, and in Column mode row stays 0. The chunk processors
            // replace that coordinate for each well from the value's position in the message.
            int col = 0;
            int row = 0;
            int cycle = 0;
            int temp;
            int ptRow = 0, ptCol = 0;
            int ordr = 1;

            int xTotalAxisPts, yTotalAxisPts;

            ProcModes tmpMode = _mthd.ProcessMode;

            switch(tmpMode)
            {
                case ProcModes.Row:
                default:
                    {
                        //Process by row - xAxis = displacement x, yAxis = wavelength
                        int nrRows = SelectedRows;
                        // One cycle spans nrRows × ValuesPerWell × DetectionArea.Y events. With 2
                        // rows, 3 values and a Y of 1, events 1 to 6 are cycle 1 and event 7
                        // starts cycle 2.
                        cycle = (_curEventNr - 1) / (nrRows * _mthd.ValuesPerWell * (int)_mthd.DetectionArea.Y) + 1;
                        // The value slot advances every nrRows × Y events and wraps with modulo,
                        // where a remainder of 0 means the last slot. With 2 rows and 3 values,
                        // events 1–2 give slot 1, events 3–4 give slot 2 and events 5–6 give slot
                        // 3.
                        temp = ((_curEventNr - 1) / (nrRows * (int)_mthd.DetectionArea.Y) + 1) % _mthd.ValuesPerWell;
                        ptCol = temp > 0 ? temp : _mthd.ValuesPerWell;
                        if (_mthd.IsScan)
                        {
                            // For scans a row stays current for Y consecutive events before the
                            // next row follows; without a scan the row changes on every event.
                            temp = (((_curEventNr - 1) / (int) _mthd.DetectionArea.Y) + 1) % nrRows;
                        }
                        else
                        {
                            temp = _curEventNr%nrRows;
                        }
                        row = temp > 0 ? temp : nrRows;
                        // Converts the 1-based index among the selected rows into a plate row by
                        // offsetting it with MinRow.
                        row = row + _plt.MinRow - 1;
                        if (_mthd.IsScan)
                        {
                            temp = _curEventNr%((int) _mthd.DetectionArea.Y);
                            ptRow = temp > 0 ? temp : (int)_mthd.DetectionArea.Y;
                        }
                        else
                        {
                            ptRow = 1;
                        }
                        rowS = rowE = row;
                        cycS = cycE = cycle;
                        colS = _plt.MinCol;
                        colE = _plt.MaxCol;
                        // The x range grows with the slot: slot 2 with an X of 4 reports 8 points.
                        xTotalAxisPts = ptCol*(int) _mthd.DetectionArea.X;
                        yTotalAxisPts = 1;
                        break;
                    }
                case ProcModes.Column:
                    {
                        //Process by column - xAxis = wavelength, yAxis = displacement y
                        int nrCols = SelectedColumns;
                        // One cycle spans nrCols × ValuesPerWell × DetectionArea.X events.
                        cycle = (_curEventNr - 1) / (nrCols * _mthd.ValuesPerWell * (int)_mthd.DetectionArea.X) + 1;
                        if (_mthd.IsKinetic)
                        {
                            ptCol = ((_curEventNr - 1) / nrCols % _mthd.ValuesPerWell) + 1;
                        }
                        else
                        {
                            // With 2 columns and an X of 2, events 1 and 2 give points 1 and 2,
                            // events 3 and 4 give points 1 and 2 again, and event 5 starts at
                            // point 3.
                            ptCol = ((_curEventNr - 1) % (int) _mthd.DetectionArea.X) + 1 +
                                    (((_curEventNr - 1) / (nrCols * (int) _mthd.DetectionArea.X)) *
                                     (int) _mthd.DetectionArea.X);
                        }
                        if (_mthd.IsScan)
                        {
                            temp = (((_curEventNr - 1) / (int) _mthd.DetectionArea.X) + 1) % nrCols;
                        }
                        else
                        {
                            temp = _curEventNr%nrCols;
                        }
                        col = temp > 0 ? temp : nrCols;
                        // Converts the 1-based index among the selected columns into a plate
                        // column by offsetting it with MinCol.
                        col = col + _plt.MinCol - 1;
                        ptRow = 1;
                        colS = colE = col;
                        cycS = cycE = cycle;
                        rowS = _plt.MinRow;
                        rowE = _plt.MaxRow;
                        xTotalAxisPts = ptCol;
                        yTotalAxisPts = (int) _mthd.DetectionArea.Y;
                        break;
                    }
                case ProcModes.EndPoint:
                    {
                        // Process by point Channel 1x3x88
                        Trace.WriteLine("MethodControllerTunable::ParseReponse() - Well Mode");
                        // scanWidth sets how ptRow cycles for scans and, together with
                        // ValuesPerWell, how many consecutive events share one well.
                        int scanWidth = 1;
                        if (_mthd.IsScan)
                        {
                            scanWidth = (int) _mthd.DetectionArea.Y;
                            yTotalAxisPts = (int) _mthd.DetectionArea.Y;
                            xTotalAxisPts = (int) _mthd.DetectionArea.X;
                        }
                        else if (_mthd.IsWavelengthScan)
                        {
                            yTotalAxisPts = DataRows;
                            scanWidth = _mthd.ValuesPerWell;
                            xTotalAxisPts = DataColumns;
                        }
                        else if (_mthd.IsKinetic)
                        {
                            scanWidth = 1;
                            yTotalAxisPts = 1;
                            xTotalAxisPts = ((_curEventNr - 1) % _mthd.ValuesPerWell) + 1;
                        }
                        else
                        {
                            scanWidth = 1;
                            yTotalAxisPts = 1;
                            xTotalAxisPts = _mthd.ValuesPerWell;
                        }
                        Trace.WriteLine(string.Format("scanWidth={0}, yPts={1}, xPts={2}", scanWidth, yTotalAxisPts, xTotalAxisPts));
                        cycle = 1;
                        temp = _curEventNr%scanWidth;
                        ptRow = temp > 0 ? temp : scanWidth;
                        if (_mthd.IsKinetic)
                        {
                            ptCol = ((_curEventNr - 1) % _mthd.ValuesPerWell) + 1;
                            ptRow = 1;
                        }
                        else
                        {
                            // Outside kinetic mode the value slot also becomes the x range, which
                            // replaces the value set by the branches above.
                            xTotalAxisPts = ptCol = ((_curEventNr - 1) % _mthd.ValuesPerWell) + 1;
                        }
                        // Wells are taken in template order and wrap after WellsUsed. In the
                        // non-wavelength case with 3 wells, a scanWidth of 1 and 2 values per
                        // well, events 1–2 go to well 1, events 3–4 to well 2, and event 7 goes
                        // back to well 1.
                        if (_mthd.IsWavelengthScan)
                        {
                            temp = (((_curEventNr - 1) / scanWidth) + 1) % _plt.WellsUsed;
                        }
                        else
                        {
                            temp = (((_curEventNr - 1) / (scanWidth * _mthd.ValuesPerWell)) + 1) % _plt.WellsUsed;
                        }
                        ordr = temp > 0 ? temp : _plt.WellsUsed;
                        Trace.WriteLine(string.Format("ptRow={0}, ordr={1}", ptRow, ordr));
                        // ordr is 1-based, hence the -1. The template entry's X gives the plate
                        // column and its Y the plate row.
                        col = _templWells[ordr - 1].X;
                        row = _templWells[ordr - 1].Y;
                        if (UseEconomRDC)
                        {
                            col = ordr;
                            row = 1;
                        }
                        colS = colE = col;
                        // A kinetic end-point message carries one value per cycle for a single
                        // well, so the reported range spans cycles 1 to NrCycles.
                        if (_mthd.IsKinetic)
                        {
                            cycS = 1;
                            cycE = (int)_mthd.Kinetic.NrCycles;
                        }
                        else
                        {
                            cycS = cycE = cycle;
                        }
                        rowS = rowE = row;
                        break;
                    }
            }

            //Store the data
            try
            {
                // Exceptions from splitting or storing are only traced, so the ranges below are
                // still reported even when the chunk was not stored.
                ParseResponseChunk(msg, col, row, cycle, ptCol, ptRow);
            }
            catch(Exception e)
            {
                Trace.WriteLine("MethodControllerTunable::ParseResponseChunk() throws exception: " + e.Message);
            }

            // NOTE: preferred x and y are reversed
            switch(_mthd.ProcessMode)
            {
                case ProcModes.Row:
                default:
                    {
                        xrange = xTotalAxisPts;
                        yrange = ptRow;
                        break;
                    }

                case ProcModes.Column:
                    {
                        xrange = ptCol;
                        yrange = yTotalAxisPts;
                        break;
                    }

                case ProcModes.EndPoint:
                    {
                        // With several values per well the slot-based x range is reported; with
                        // one value, ptRow and the y extent are reported instead.
                        if (_mthd.ValuesPerWell > 1)
                        {
                            xrange = xTotalAxisPts;
                            yrange = ptRow;
                        }
                        else
                        {
                            xrange = ptRow;
                            yrange = yTotalAxisPts;
                        }
                        break;
                    }
            }
            Trace.WriteLine(string.Format("Received range:({0}-{1},{2}-{3},{4}-{5})[{6},{7}]",
                                          cycS, cycE, colS, colE, rowS, rowE, xrange, yrange));
        }

        protected override void ParseResponseChunk(string msg, int x, int y, int z, int ptCol, int ptRow)
        {
            if (!_mthd.IsWavelengthScan && ((_mthd.MeasType & MeasureTypes.WavelengthScan) != MeasureTypes.WavelengthScan))
            {
                base.ParseResponseChunk(msg, x, y, z, ptCol, ptRow);
                return;
            }

            // In simulation nothing from the message is stored.
            if (_simMode)
            {
                return;
            }

            Trace.WriteLine("MethodControllerTunable::ParseResponseChunk()");
            // The loops below start at index 1, so the first token is never stored as a value.
            string[] arVals = msg.Split(' ');
            // Values are stored only when MeasType carries the WavelengthScan flag. Scans read
            // blocks of values per well, and other methods read one value per token.
            if ((_mthd.MeasType & MeasureTypes.WavelengthScan) == MeasureTypes.WavelengthScan)
            {
                if (_mthd.IsScan)
                {
                    ProcessScanMultichromChunk(x, y, z, ptCol, ptRow, arVals);
                }
                else
                {
                    ProcessNonScanMultichromChunk(x, y, z, ptCol, ptRow, arVals);
                }
            }
        }

        /// <summary>
        /// The message holds consecutive blocks of multiplier values, one block per well along the
        /// line being processed. The values of a block become consecutive points of that well,
        /// placed after the blocks of earlier value slots.
        /// </summary>
        private void ProcessScanMultichromChunk(int x, int y, int z, int ptCol, int ptRow, string[] arVals)
        {
            WellStatus ws;     
            double dVal;     
            int nrDataValues;
            int multiplier;

            // Kinetic end-point reads carry one value per cycle. Scans carry X values per well for
            // absorbance or when Y is 1, and Y values otherwise.
            if (_mthd.ProcessMode == ProcModes.EndPoint && _mthd.IsKinetic)
            {
                multiplier = nrDataValues = (int)_mthd.Kinetic.NrCycles;
            }
            else
            {
                if (_mthd.IsScan)
                {
                    if (((_mthd.MeasType & MeasureTypes.Absorbance) == MeasureTypes.Absorbance)
                        || (_mthd.DetectionArea.Y == 1))
                    {
                        multiplier = (int)_mthd.DetectionArea.X;
                        nrDataValues = (int)_mthd.DetectionArea.X;
                    }
                    else
                    {
                        multiplier = (int)_mthd.DetectionArea.Y;
                        nrDataValues = (int)_mthd.DetectionArea.Y;
                    }
                }
                else
                {
                    multiplier = nrDataValues = _mthd.ValuesPerWell * (int)_mthd.DetectionArea.X;
                }
            }

            int offset = 1;
            for (int i = 1; i < arVals.Length; i += multiplier)
            {
                // store the data spectra
                switch(_mthd.ProcessMode)
                {
                    case ProcModes.Row :
                    default:
                        {
                            // offset is the 1-based position of the block along the line and
                            // becomes the plate column in Row mode or the plate row in Column
                            // mode.
                            x = offset;
                            break;
                        }

                    case ProcModes.Column:
                        {
                            y = offset;
                            break;
                        }

                    case ProcModes.EndPoint:
                        {
                            break;
                        }
                }
                // Blocks of unmeasured wells are skipped, but offset still advances, so each later
                // block keeps its plate position.
                if (_plt.MeasureWell(y, x))
                {
                    int _ptCol = ptCol;
                    int _ptRow = ptRow;

                    for(int detOfs = 0; detOfs < nrDataValues; detOfs++)
                    {
                        ws = InterpretSingleDataValue(arVals[i + detOfs], out dVal);

                        switch(_mthd.ProcessMode)
                        {
                            case ProcModes.Row :
                            default:
                                // With a multiplier of 3, slot 2 fills points 4, 5 and 6.
                                _ptCol = (ptCol - 1) * multiplier + detOfs + 1;
                                _ptRow = ptRow;
                                break;

                            case ProcModes.Column:
                                _ptCol = ptCol;
                                _ptRow = (ptRow - 1) * multiplier + detOfs + 1;
                                break;

                            case ProcModes.EndPoint:
                                _ptRow = ptRow;
                                // ptCol is the value slot, so its block starts after the blocks of
                                // earlier slots.
                                _ptCol = (ptCol - 1) * multiplier + detOfs + 1;
                                break;
                        }

                        try
                        {
                            // A failed store is traced and skipped, so the remaining values of the
                            // block are still written.
                            StoreDataPoint(x, y, z, _ptCol, _ptRow, dVal, ws);
                        }
                        catch(Exception ex)
                        {
                            Trace.WriteLine(string.Format("UNEXPECTED :{0} while puting a value to raw data container", ex.Message));
                        }
                    } // for (int)
                } // if

                offset++;
            } // for(i)
        }

        /// <summary>
        /// Each token after the first is one value. In Row mode it goes to the next column, in
        /// Column mode to the next row, and in kinetic end-point mode to the next cycle of the same
        /// well, all at the same ptCol and ptRow.
        /// </summary>
        void ProcessNonScanMultichromChunk(int x, int y, int z, int ptCol, int ptRow, string[] arVals)
        {
            double dVal;
            WellStatus ws;

            int offset = 1;
            for (int i = 1; i < arVals.Length; i++)
            {
                switch (_mthd.ProcessMode)
                {
                    case ProcModes.Row:
                    default:
                        {
                            x = offset;
                            break;
                        }

                    case ProcModes.Column:
                        {
                            y = offset;
                            break;
                        }

                    case ProcModes.EndPoint:
                        {
                            if (_mthd.IsKinetic)
                            {
                                z = offset;
                            }
                            break;
                        }
                }
                // An unmeasured position still uses up its token.
                if (_plt.MeasureWell(y, x))
                {
                    ws = InterpretSingleDataValue(arVals[i], out dVal);
                    StoreDataPoint(x, y, z, ptCol, ptRow, dVal, ws);
                }
                offset++;
            }
        }

        /// <summary>
        /// Point rows per well: DetectionArea.Y when the WavelengthScan flag is set, otherwise 1.
        /// </summary>
        protected int DataRows
        {
            get
            {
                if ((_mthd.MeasType & MeasureTypes.WavelengthScan) == MeasureTypes.WavelengthScan)
                {
                    return (int)_mthd.DetectionArea.Y;
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Point columns per well: ValuesPerWell slots, each DetectionArea.X points wide, when the
        /// WavelengthScan flag is set, otherwise 1.
        /// </summary>
        protected int DataColumns
        {
            get
            {
                if ((_mthd.MeasType & MeasureTypes.WavelengthScan) == MeasureTypes.WavelengthScan)
                {
                    return _mthd.ValuesPerWell * (int)_mthd.DetectionArea.X;
                }
                else
                {
                    return 1;
                }
            }
        }
    }
}
