/*
 * Extends the V2 method controller for tunable methods. Wavelength scans, multichromatic reads and
 * time-resolved FRET get their own container shape, event count and response parsing; most other
 * methods fall through to the base class. For each response, ParseResponse turns the running event
 * number _curEventNr into a cycle, a well and a point within the well, according to the process
 * mode. It then hands the message to ParseResponseChunk, which splits it and sends it to a scan,
 * non-scan or spectral handler that writes into the shared container _rdc. With UseEconomRDC the
 * container becomes one row of wells addressed by measurement order, and absorbance simulation can
 * load its data from a file that StoreDataToFile writes.
 */
using Apex.Device.Communication;
using Apex.Extensibility.Data;
using Apex.Extensibility.Interfaces;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;

namespace Apex.Device.Methods
{
    public class MethodControllerTunable : MethodControllerV2
    {
        #region construction
        public MethodControllerTunable(DetectMethodBase method, ILayout lt, FluoroNG instr, ICmdConnector connector)
            : base(method, lt, instr, connector)
        {
        }
        #endregion

        #region properties

        /// <summary>
        /// When set, CreateDataContainer builds a single-cycle container addressed by well order,
        /// and absorbance simulation first tries to load WLOptimizerSimFile.
        /// </summary>
        [DefaultValue(false)]
        public bool UseEconomRDC
        {
            get;
            set;
        }

        /// <summary>
        /// Null when the method is not a TunableMethodV2; members below dereference it without a
        /// check, so this controller needs a tunable method.
        /// </summary>
        protected TunableMethodV2 TunableMethod
        {
            get
            {
                return _mthd as TunableMethodV2;
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Only absorbance is simulated here. A stored file wins in economy mode; otherwise every
        /// point of every well and cycle gets a random value in [10, 1000000) with status OK. The
        /// point loops take their bounds from well [0,0], so all wells are assumed to have one
        /// size.
        /// </summary>
        protected override void CreateRandomDataContainer()
        {
            if (_mthd.MeasType != MeasureTypes.Absorbance)
            {
                base.CreateRandomDataContainer();
                return;
            }

            if(UseEconomRDC && ReadDataFromFile())
            {
                return;
            }

            int maxValue = 1000000;
            int minValue = 10;
            double dVal = 0;
            // Seeded from the clock's second (0–59), so runs started at the same second get
            // identical data.
            Random r = new Random(DateTime.Now.Second);

            CreateDataContainer();
            for (int i = 0; i < _rdc.Cycles; i++)
            {
                for (int j = 0; j < _rdc.CycleDataArray[i].Rows; j++)
                {
                    for (int k = 0; k < _rdc.CycleDataArray[i].Columns; k++)
                    {
                        _rdc.WellIsUsed[j, k] = true;
                        for (int l = 0; l < _rdc.CycleDataArray[i].WellArray[0, 0].Columns; l++)
                        {
                            for (int m = 0; m < _rdc.CycleDataArray[i].WellArray[0, 0].Rows; m++)
                            {
                                dVal = r.Next(minValue, maxValue);
                                _rdc.CycleDataArray[i].WellArray[j, k].put(m, l, dVal);
                                _rdc.CycleDataArray[i].WellArray[j, k].putStatus(m, l, Apex.Extensibility.Data.WellStatus.OK);
                            }
                        }
                    }
                }
                _rdc.CycleDataArray[i].CycleTime = 0;
            }
        }

        /// <summary>
        /// Only wavelength scans and multichromatic methods get a custom shape: each well holds a
        /// DataRows × DataColumns matrix per kinetic point. Economy mode uses one cycle of 1 × 2
        /// wells, each an excitation × emission matrix.
        /// </summary>
        protected override void CreateDataContainer()
        {
            if (!_mthd.IsWavelengthScan && !TunableMethod.IsMultichromatic)
            {
                base.CreateDataContainer();
                return;
            }
            if (UseEconomRDC)
            {
                _rdc = new RawDataContainer(1, 1, 2, TunableMethod.ExcitationPoints.Length, TunableMethod.EmissionPoints.Length, false, _mthd.MeasType, _mthd.MeasTech, 0);
                return;
            }
            _rdc = new RawDataContainer(NrOfKineticPoints, _plt.Rows, _plt.Cols, DataRows, DataColumns, false, _mthd.MeasType, _mthd.MeasTech, 0);
        }

        /// <summary>
        /// DetectionArea.Y rows for multichromatic reads, the excitation count for a full
        /// excitation/emission matrix, otherwise one row.
        /// </summary>
        protected virtual int DataRows
        {
            get
            {
                if (TunableMethod.IsMultichromatic)
                    return (int)_mthd.DetectionArea.Y;
                if (TunableMethod.ExcitationPoints.Length > 1 && TunableMethod.EmissionPoints.Length > 1)
                    return TunableMethod.ExcitationPoints.Length;
                return 1;
            }
        }
        /// <summary>
        /// Pairs with DataRows. Example: 5 excitation and 1 emission point give 1 × 5; 5 excitation
        /// and 3 emission give 5 × 3; multichromatic with 2 values and DetectionArea.X = 3 gives 6
        /// columns.
        /// </summary>
        protected virtual int DataColumns
        {
            get
            {
                if (TunableMethod.IsMultichromatic)
                    return TunableMethod.ValuesPerWell * (int)_mthd.DetectionArea.X;
                if (TunableMethod.ExcitationPoints.Length > 1 && TunableMethod.EmissionPoints.Length > 1)
                    return TunableMethod.EmissionPoints.Length;
                if (TunableMethod.ExcitationPoints.Length <= 1)
                    return TunableMethod.EmissionPoints.Length;
                return TunableMethod.ExcitationPoints.Length;
            }
        }

        /// <summary>
        /// ParseResponse assumes this event order. Well mode: 8 selected rows, 2 values, 1 kinetic
        /// point and DetectionArea.Y = 1 give 16 events, plus initialisation, 17. Plate mode counts
        /// columns and DetectionArea.X; SRW mode counts used wells, one event per excitation point
        /// in a wavelength scan.
        /// </summary>
        public override int EventCount
        {
            get
            {
                if (!_mthd.IsWavelengthScan && !TunableMethod.IsMultichromatic && TunableMethod.MeasTech != MeasureTech.TimeResolvedFRET)
                {
                    return base.EventCount;
                }

                int eventCount = 0;
                switch (_mthd.ProcessMode)
                {
                    case ProcModes.Well:
                    default:
                        eventCount = SelectedRows * TunableMethod.ValuesPerWell * NrOfKineticPoints * (int)_mthd.DetectionArea.Y;
                        break;
                    case ProcModes.Plate:
                        eventCount = SelectedColumns * TunableMethod.ValuesPerWell * NrOfKineticPoints * (int)_mthd.DetectionArea.X;
                        break;
                    case ProcModes.SRWMode:
                        if (_mthd.IsWavelengthScan)
                        {
                            eventCount = _plt.WellsUsed * TunableMethod.ExcitationPoints.Length;
                        }
                        else
                        {
                            eventCount = _plt.WellsUsed * TunableMethod.ValuesPerWell * (int)_mthd.DetectionArea.Y;
                        }
                        break;
                }
                eventCount++;   // plus one for initialisation event
                return eventCount;
            }
        }

        /// <summary>
        /// Works out which data the response covers from the 1-based event number alone, stores it
        /// and reports the range through the out parameters. The pattern (n-1)/k+1, with a
        /// remainder of 0 meaning the last position, gives 1-based positions.
        /// </summary>
        protected override void ParseResponse(string msg, out int cycS, out int cycE, out int rowS, out int rowE, out int colS, out int colE, out int xrange, out int yrange)
        {
            if (!TunableMethod.IsWavelengthScan && !TunableMethod.IsMultichromatic && TunableMethod.MeasTech != MeasureTech.TimeResolvedFRET)
            {
                base.ParseResponse(msg, out cycS, out cycE, out rowS, out rowE, out colS, out colE, out xrange, out yrange);
                return;
            }

            int col1p = 0;
            int row1p = 0;
            int cycle = 0;
            int work;
            int ptRow = 0;
            int ptCol = 0;
            int ordr = 1;
            int ydim, xdim;
            switch (_mthd.ProcessMode)
            {
                case ProcModes.Well:
                default:
                    int numRows = SelectedRows;
                    // Example with 8 rows, 2 values and DetectionArea.Y = 1: event 9 gives cycle
                    // 8/16+1 = 1, value (8/8+1)%2 = 0, so ptCol 2, and row 9%8 = 1.
                    cycle = (_curEventNr - 1) / (numRows * _mthd.ValuesPerWell * (int)_mthd.DetectionArea.Y) + 1;
                    work = ((_curEventNr - 1) / (numRows * (int)_mthd.DetectionArea.Y) + 1) % _mthd.ValuesPerWell;
                    ptCol = work > 0 ? work : _mthd.ValuesPerWell;

                    if (_mthd.IsScan)
                        work = ((_curEventNr - 1) / (int)_mthd.DetectionArea.Y + 1) % numRows;
                    else
                        work = _curEventNr % numRows;

                    row1p = work > 0 ? work : numRows;
                    // Converts the position within the selection to a plate row.
                    row1p = row1p + _plt.MinRow - 1;
                    if (_mthd.IsScan)
                    {
                        work = _curEventNr % (int)_mthd.DetectionArea.Y;
                        ptRow = work > 0 ? work : (int)_mthd.DetectionArea.Y;
                    }
                    else
                        ptRow = 1;

                    rowS = rowE = row1p;
                    cycS = cycE = cycle;
                    colS = _plt.MinCol;
                    colE = _plt.MaxCol;
                    ydim = ptCol * (int)_mthd.DetectionArea.X;
                    xdim = 1;
                    break;
                case ProcModes.Plate:
                    int numCols = SelectedColumns;
                    // Kinetic runs step the value every numCols events; otherwise ptCol also
                    // carries the DetectionArea.X position of the sweep.
                    cycle = (_curEventNr - 1) / (numCols * _mthd.ValuesPerWell * (int)_mthd.DetectionArea.X) + 1;
                    if (_mthd.IsKinetic)
                        ptCol = (_curEventNr - 1) / numCols % _mthd.ValuesPerWell + 1;
                    else
                        ptCol = (_curEventNr - 1) % (int)_mthd.DetectionArea.X + 1 + ((_curEventNr - 1) /
                        (numCols * (int)_mthd.DetectionArea.X) * (int)_mthd.DetectionArea.X);
                    if (_mthd.IsScan)
                        work = ((_curEventNr - 1) / (int)_mthd.DetectionArea.X + 1) % numCols;
                    else
                        work = _curEventNr % numCols;

                    col1p = work > 0 ? work : numCols;
                    col1p = col1p + _plt.MinCol - 1;
                    ptRow = 1;

                    colS = colE = col1p;
                    cycS = cycE = cycle;
                    rowS = _plt.MinRow;
                    rowE = _plt.MaxRow;
                    xdim = (int)_mthd.DetectionArea.Y;
                    ydim = ptCol;
                    break;
                // Walks the used wells in template order; scanWidth is the number of consecutive
                // events one well takes for each value.
                case ProcModes.SRWMode:
                    Trace.WriteLine("MethodControllerTunable::ParseReponse() - Well Mode");
                    int scanWidth;
                    if (_mthd.IsScan)
                    {
                        scanWidth = (int)_mthd.DetectionArea.Y;
                        xdim = (int)_mthd.DetectionArea.Y;
                        ydim = (int)_mthd.DetectionArea.X;
                    }
                    else if (_mthd.IsWavelengthScan)
                    {
                        xdim = DataRows;
                        scanWidth = TunableMethod.ExcitationPoints.Length;
                        ydim = DataColumns;
                    }
                    else if (_mthd.IsKinetic)
                    {
                        scanWidth = 1;
                        xdim = 1;
                        ydim = (_curEventNr - 1) % _mthd.ValuesPerWell + 1;
                    }
                    else
                    {
                        scanWidth = 1;
                        xdim = 1;
                        ydim = _mthd.ValuesPerWell;
                    }
                    Trace.WriteLine(String.Format("scanWidth={0}, yPts={1}, xPts={2}", scanWidth, xdim, ydim));
                    cycle = 1;
                    work = _curEventNr % scanWidth;
                    ptRow = work > 0 ? work : scanWidth;
                    // With a fixed emission, each event is one excitation point and the column
                    // counts down: 5 points, event 2 gives column 4. A wavelength scan over an
                    // emission range leaves ptCol at 0; CorrectDataColumForWlSweep raises it to 1
                    // before the first store.
                    if (_mthd.IsWavelengthScan && (int)TunableMethod.StartEmission == (int)TunableMethod.EndEmission)
                    {
                        ptCol = scanWidth - ptRow + 1;
                        ptRow = 1;
                    }
                    else if (_mthd.IsKinetic)
                    {
                        ptCol = (_curEventNr - 1) % _mthd.ValuesPerWell + 1;
                        ptRow = 1;
                    }
                    else if (_mthd.IsScan)
                    {
                        ptRow = (_curEventNr - 1) % scanWidth + 1;
                        // ptCol is the last column of the current value's block: with scanWidth 3
                        // and 2 values, events 1–3 give 3 and events 4–6 give 6.
                        ptCol = ydim = ((_curEventNr - 1) % (scanWidth * _mthd.ValuesPerWell) / scanWidth + 1) * scanWidth;
                    }
                    else if(!_mthd.IsWavelengthScan)
                    {
                        ydim = ptCol = (_curEventNr - 1) % _mthd.ValuesPerWell + 1;
                    }

                    // Example with 2 values and 3 used wells: event 4 has value 3%2+1 = 2 and well
                    // order (3/2+1)%3 = 2, the second template well.
                    if (_mthd.IsWavelengthScan)
                        work = ((_curEventNr - 1) / scanWidth + 1) % _plt.WellsUsed;
                    else
                        work = ((_curEventNr - 1) / (scanWidth * _mthd.ValuesPerWell) + 1) % _plt.WellsUsed;

                    ordr = work > 0 ? work : _plt.WellsUsed;
                    Trace.WriteLine(String.Format("ptRow={0}, ordr={1}", ptRow, ordr));
                    col1p = _templWells[ordr - 1].X;
                    row1p = _templWells[ordr - 1].Y;
                    // The economy container keeps the wells in one row, so the order number
                    // replaces the template position.
                    if (UseEconomRDC)
                    {
                        col1p = ordr;
                        row1p = 1;
                    }

                    colS = colE = col1p;
                    // A kinetic SRW response covers every kinetic point of the well, so the cycle
                    // range spans all of them.
                    if (_mthd.IsKinetic)
                    {
                        cycS = 1;
                        cycE = NrOfKineticPoints;
                    }
                    else
                        cycS = cycE = cycle;

                    rowS = rowE = row1p;
                    break;
            }
            // Parse errors are logged and swallowed, so the ranges below are still reported for
            // this event.
            try
            {
                ParseResponseChunk(msg, col1p, row1p, cycle, ptCol, ptRow);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("MethodControllerTunable::ParseResponseChunk() throws exception: " + ex.Message);
            }

            // Size of the updated block within the well; which variable gives each axis depends on
            // the mode and, in SRW mode, on the number of values per well.
            switch (_mthd.ProcessMode)
            {
                case ProcModes.Well:
                default:
                    xrange = ydim;
                    yrange = ptRow;
                    break;
                case ProcModes.Plate:
                    xrange = ptCol;
                    yrange = xdim;
                    break;
                case ProcModes.SRWMode:
                    if (_mthd.ValuesPerWell > 1)
                    {
                        xrange = ydim;
                        yrange = ptRow;
                    }
                    else
                    {
                        xrange = ptRow;
                        yrange = xdim;
                    }
                    break;
            }

            Trace.WriteLine(String.Format("Received range:({0}-{1},{2}-{3},{4}-{5})[{6},{7}]",
                cycS, cycE, colS, colE, rowS, rowE, xrange, yrange));
        }

        /// <summary>
        /// Non-tunable cases go to the base class, and nothing is stored in simulation mode. The
        /// handlers all start at index 1, skipping the first token of the split message.
        /// </summary>
        protected override void ParseResponseChunk(string msg, int x, int y, int z, int ptCol, int ptRow)
        {
            if (!_mthd.IsWavelengthScan && !TunableMethod.IsMultichromatic && TunableMethod.MeasTech != MeasureTech.TimeResolvedFRET)
            {
                base.ParseResponseChunk(msg, x, y, z, ptCol, ptRow);
                return;
            }

            if (_simMode)
                return;

            Trace.WriteLine("MethodControllerTunable::ParseResponseChunk()");

            // Raw Data should have one of the following formats (header/trailer removed already)
            // <x> <y> <f1> <f2> <f3> .. <fx>
            // <overlaod> <f1> <f2> <f3> .. <fx>

            string[] arVals = msg.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (TunableMethod.IsMultichromatic || TunableMethod.MeasTech == MeasureTech.TimeResolvedFRET)
            {
                if (TunableMethod.IsScan)
                {
                    ProcessScanMultichromChunk(x, y, z, ptCol, ptRow, arVals);
                }
                else
                {
                    ProcessNonScanMultichromChunk(x, y, z, ptCol, ptRow, arVals);
                }
            }
            else
            {
                ProcessSpectralChunk(x, y, z, ptCol, ptRow, arVals);
            }
        }

        /// <summary>
        /// Each group of numScanPoints values is one well: successive plate columns in Well mode,
        /// successive rows in Plate mode, the given well in SRW mode. An unmeasured well is skipped
        /// but still uses up its group.
        /// </summary>
        private void ProcessScanMultichromChunk(int x, int y, int z, int ptCol, int ptRow, string[] arVals)
        {
            WellStatus ws;
            double dVal;
            int numScanPoints, dataColumnPerSweep;
            if ((_mthd.ProcessMode == ProcModes.SRWMode) && _mthd.IsKinetic)
            {
                dataColumnPerSweep = numScanPoints = NrOfKineticPoints;
            }
            else if (_mthd.IsScan)
            {
                if ((_mthd.MeasType & MeasureTypes.FP) != 0 || _mthd.DetectionArea.Y == 1)
                {
                    dataColumnPerSweep = (int)_mthd.DetectionArea.X;
                    numScanPoints = (int)_mthd.DetectionArea.X;
                }
                else
                {
                    dataColumnPerSweep = (int)_mthd.DetectionArea.Y;
                    numScanPoints = (int)_mthd.DetectionArea.Y;
                }
            }
            else
            {
                dataColumnPerSweep = numScanPoints = _mthd.ValuesPerWell * (int)_mthd.DetectionArea.X;
            }

            int sweepColumn = 1;
            for (int index = 1; index < arVals.Length; index = index + dataColumnPerSweep) // skiping of overload
            {
                switch (_mthd.ProcessMode)
                {
                    case ProcModes.Well:
                    default:
                        x = sweepColumn;
                        break;
                    case ProcModes.Plate:
                        y = sweepColumn;
                        break;
                    case ProcModes.SRWMode:
                        break;
                }

                if (_plt.MeasureWell(y, x))
                {
                    int absCol = ptCol;
                    int absRow = ptRow;
                    for (int dataPointCountInMultichrom = 0; dataPointCountInMultichrom < numScanPoints; ++dataPointCountInMultichrom)
                    {
                        ws = InterpretSingleDataValue(arVals[index + dataPointCountInMultichrom], out dVal);
                        switch (_mthd.ProcessMode)
                        {
                            case ProcModes.Well:
                            default:
                                // Example: ptCol 2 with 3 points per sweep puts points 0–2 into
                                // columns 4–6.
                                absCol = (ptCol - 1) * dataColumnPerSweep + dataPointCountInMultichrom + 1;
                                absRow = ptRow;
                                break;
                            case ProcModes.Plate:
                                absCol = ptCol;
                                absRow = (ptRow - 1) * dataColumnPerSweep + dataPointCountInMultichrom + 1;
                                break;
                            case ProcModes.SRWMode:
                                absRow = ptRow;
                                // Here ptCol is the block's last column, so ptCol 6 with 3 points
                                // fills columns 4–6.
                                absCol = ptCol - dataColumnPerSweep + dataPointCountInMultichrom + 1;
                                break;
                        }

                        // A failed store is logged, and the remaining points are still stored.
                        try
                        {
                            StoreDataPoint(x, y, z, absCol, absRow, dVal, ws);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(String.Format("UNEXPECTED :{0} while puting a value to raw data container", ex.Message));
                        }
                    }
                }
                sweepColumn++;
            }
        }

        /// <summary>
        /// Each value after the first token is its own position: a column in Well mode, a row in
        /// Plate mode, a kinetic cycle in SRW kinetic mode. All values share ptCol and ptRow.
        /// </summary>
        private void ProcessNonScanMultichromChunk(int x, int y, int z, int ptCol, int ptRow, string[] arVals)
        {
            double val;
            WellStatus ws;
            int dataPointCountInMultichrom = 1;
            for (int index = 1; index < arVals.Length; ++index)
            {
                switch (_mthd.ProcessMode)
                {
                    case ProcModes.Well:
                    default:
                        x = dataPointCountInMultichrom;
                        break;
                    case ProcModes.Plate:
                        y = dataPointCountInMultichrom;
                        break;
                    case ProcModes.SRWMode:
                        if (_mthd.IsKinetic)
                        {
                            z = dataPointCountInMultichrom;
                        }
                        break;
                }

                if (_plt.MeasureWell(y, x))
                {
                    ws = InterpretSingleDataValue(arVals[index], out val);
                    StoreDataPoint(x, y, z, ptCol, ptRow, val, ws);
                }
                dataPointCountInMultichrom++;
            }
        }

        /// <summary>
        /// The values are reversed (keeping the first token) before they are stored. ptCol is
        /// advanced before each value, so a start of 0 puts the first value into column 1.
        /// Incorrect values are skipped but still advance the column.
        /// </summary>
        protected virtual void ProcessSpectralChunk(int x, int y, int z, int ptCol, int ptRow, string[] arVals)
        {
            arVals = ReorderValuesBottomTop(arVals);

            double val;
            WellStatus ws;
            int sweep = 1;
            for (; sweep < arVals.Length; sweep++)
            {
                CorrectDataColumForWlSweep(ref ptCol, sweep);
                ws = InterpretSingleDataValue(arVals[sweep], out val);
                if (ws != Apex.Extensibility.Data.WellStatus.Incorrect)
                {
                    Trace.WriteLine(String.Format("Adding:({0},{1},{2})[{4},{5}]={3}", z, x, y, val, ptCol, ptRow));
                    _rdc.CycleDataArray[z - 1].WellArray[y - 1, x - 1].put(ptRow - 1, ptCol - 1, val);
                    _rdc.CycleDataArray[z - 1].WellArray[y - 1, x - 1].putStatus(ptRow - 1, ptCol - 1, ws);
                }
            }
        }

        /// <summary>
        /// The emission wavelength is only traced. ptCol advances only when the emission range is
        /// non-zero, so with a fixed emission every value goes to the same column.
        /// </summary>
        protected virtual void CorrectDataColumForWlSweep(ref int ptCol, int sweepIndex)
        {
            int wlInNm = WlEmStart + (sweepIndex - 1) * WlStepEm;
            Trace.WriteLine("Emission WL:" + wlInNm.ToString(CultureInfo.InvariantCulture));
            if (WlEmEnd - WlEmStart != 0)
                ptCol++;
        }

        /// <summary>
        /// Keeps element 0 and reverses the rest: [ov, a, b, c] becomes [ov, c, b, a].
        /// </summary>
        protected static string[] ReorderValuesBottomTop(string[] arVals)
        {
            int j = 1;
            string[] arReversedVals = new string[arVals.Length];
            arReversedVals[0] = arVals[0]; // copy overload
            for (int i = arVals.Length - 1; i > 0; i--)
                arReversedVals[j++] = arVals[i];
            arVals = arReversedVals;
            return arVals;
        }

        private int WlStepEm
        {
            get { return (int)TunableMethod.EmissionIncrement; }
        }
        private int WlEmStart
        {
            get { return (int)TunableMethod.StartEmission; }
        }
        private int WlEmEnd
        {
            get { return (int)TunableMethod.EndEmission; }
        }

        /// <summary>
        /// Luminescence gives wloptimlumisimdata.bin, time-resolved fluorescence
        /// wloptimtrfsimdata.bin, all else wloptimfisimdata.bin, in the skins directory.
        /// </summary>
        private string WLOptimizerSimFile
        {
            get
            {
                string fitOrTRF = TunableMethod.MeasTech == MeasureTech.TimeResolvedFluorescence ? "trf" : "fi";
                return
                    String.Format("{0}wloptim{1}simdata.bin",
                        Nordanix.ResourceReader.DirectoryLookup.GetSkinsDir,
                        TunableMethod.MeasTech == MeasureTech.Luminescence ? "lumi" : fitOrTRF);
            }
        }

        /// <summary>
        /// Replaces _rdc even when the load returns null; CreateRandomDataContainer then builds a
        /// random container.
        /// </summary>
        private bool ReadDataFromFile()
        {
            _rdc = RawDataContainerDeSerializationUtil.LoadFromFile(WLOptimizerSimFile);
            if(_rdc != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Saves only complete data, so a partial run leaves the simulation file as it was.
        /// </summary>
        public void StoreDataToFile()
        {  
            if (Data != null && Data.IsComplete)
            {
                RawDataContainerDeSerializationUtil.SerializeAndSaveRawDataContainer(Data, WLOptimizerSimFile);
            }
        }

        #endregion
    }
}
