namespace Apex.Device.Methods
{
  #region Using Directives

  using System;
  using System.Collections;
  using System.Diagnostics;

  using Apex.Device.Communication;
  using Apex.Extensibility.Data;
  using Apex.Extensibility.Interfaces;

  #endregion

  #region Public Methods

  /// <summary>
  /// MethodController class that implements features that are different to V1. These features are filtering the size of readings using counter and area and setting up a chessboard well selection
  /// </summary>
  public class MethodControllerV2 : MethodController, IMethodControllerV2
  {
    /// <summary>
    /// Initializes a new instance of the MethodControllerV2 class.
    /// </summary>
    /// <param name="method">An instance of a methodbase class required by the base constructor</param>
    /// <param name="lt">An instance of a layout class required by the base constructor</param>
    /// <param name="instr">An instance of an instrument class required by the base constructor</param>
    /// <param name="connector">An instance of a CmdConnector class required by the base constructor</param>
    public MethodControllerV2(DetectMethodBase method, ILayout lt, FluoroNG instr, ICmdConnector connector)
      : base(method, lt, instr, connector)
    {
      // A zero starting height is treated as unset and replaced, so the base layout always carries
      // a usable reading height after construction.
      if (lt.StartingReadingHeight == 0)
      {
        lt.StartingReadingHeight = 0.5;
      }
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// Computes the number of events i.e. the number of PMT readings that are expected/(should be) returned for the current method and layout.
    /// </summary>
    public override int EventCount
    {
      get
      {
        int evCnt;
        switch (_mthd.ProcessMode)
        {
          case ProcModes.Row:
          default:
            // Example: 8 selected rows, 3 kinetic points and a detection area Y of 2 give 48
            // events before the later multipliers.
            evCnt = SelectedRows * NrOfKineticPoints * (int)_mthd.DetectionArea.Y;
            break;
          case ProcModes.Column:
            evCnt = SelectedColumns * NrOfKineticPoints * (int)_mthd.DetectionArea.X;
            break;
          // Schraffurmodus
          case ProcModes.Well:
            // Each Well is one event
            evCnt = _plt.WellsUsed * (int)_mthd.DetectionArea.Y;            

            break;
        }

        // Injector FI runs deliver ValuesPerWell readings per position, so each geometric event is
        // multiplied by that count.
        if ((_mthd.MeasType & MeasurementType.FI) != 0 && _mthd.MeasTech == MeasureTech.Injecting)
        {
          evCnt *= _mthd.ValuesPerWell;
        }

        // Chessboard reading and separated dual PMT channels each produce two events per row or
        // column pass, doubling the total.
        if (this.IsChessboardReading || SeparatedChannels)
          evCnt *= 2;

        evCnt *= ZLayers;

        // +Diagnosticpoint
        evCnt++;
        return evCnt;
      }
    }
    /// <summary>
    /// Gets or sets whether the diagnostic reading of the instrument is enabled
    /// </summary>
    public bool DiagnosticModeEnabled
    {
      // Only a FluoroNG instrument carries the V2 configuration; any other instrument reports the
      // diagnostic reading as disabled and ignores writes.
      get { return _instr is FluoroNG ? ((FluoroNG)_instr).V2Config.ReadDiagnostic : false; }
      set { if (_instr is FluoroNG) ((FluoroNG)_instr).V2Config.ReadDiagnostic = value; }
    }
    #endregion

    #region Private properties

    /// <summary>
    /// Chessboard reading mode is, based on the method settings, determining if N/2 rows or columns of the plate are visited per motion run of the reader gantry
    /// </summary>
    protected bool IsChessboardReading
    {
      get
      {
        return _mthd is AlphaMethodV2 && ((AlphaMethodV2)_mthd).CrosstalkSuppression;
      }
    }
    /// <summary>
    /// Gets if the method is the Dual PMT method
    /// </summary>
    protected bool SeparatedChannels
    {
      get
      {
        return _mthd is FIDualMethodV2 && ((FIDualMethodV2)_mthd).SeparatedChannels;
      }
    }
    /// <summary>
    /// Gets the number of zLayers
    /// </summary>
    protected int ZLayers
    {
      get
      {
        return 1;
      }
    }
    /// <summary>
    /// gets the time in seconds that the method will take to run
    /// </summary>
    public override float EstimTime
    {
      get
      {
        // In simulation the estimate is the event count times the per-event delay in milliseconds,
        // converted to seconds.
        if (_simMode)
        {
          // delay per event
          return ((float)EventCount * _simEventDelay) / 1000;
        }
        float plateToMotionDelay = 0;
        if (_instr.FluoroConfig.PlateControl)
        {
          // Plate control adds a fixed two second plate transport delay to every estimate.
          plateToMotionDelay = 2;  // Stacker speed: 60 mm/s
        }
        // Row-Col
        switch (_mthd.ProcessMode)
        {
          case ProcModes.Row:
          default:
            // zeigt Kineticpoints an
            return Convert.ToSingle((double)_mthd.Kinetic.Interval.Value * (NrOfKineticPoints - 1) + plateToMotionDelay + _mthd.InitTime + (SelectedRows * (int)_mthd.DetectionArea.Y) * _mthd.RowTime);
          case ProcModes.Column:
            return Convert.ToSingle((double)_mthd.Kinetic.Interval.Value * (NrOfKineticPoints - 1) + plateToMotionDelay + _mthd.InitTime + (SelectedColumns * (int)_mthd.DetectionArea.X) * _mthd.ColTime);
          case ProcModes.Well:// Schraffur
            return Convert.ToSingle(_mthd.InitTime + plateToMotionDelay + _plt.WellsUsed * _mthd.WellTime * (int)_mthd.DetectionArea.Y);
        }
      }
    }
    #endregion
    #region Protected members

    /// <summary>
    /// Sets virtual cols, rows or wells that get stored per data point including the current corresponding phisical flourecent values. This method also computes accordingly the amounts of raw data returned from the instrument
    /// depending on the area and counter setup for the current method.
    /// </summary>
    /// <param name="cycS">start CycleIndex starting With 1</param>
    /// <param name="cycE">End CycleIndex starting with 1</param>
    /// <param name="rowS">start Row Index with 1</param>
    /// <param name="rowE">End Row Index starting with 1</param>
    /// <param name="colS">start Column Index starting with 1</param>
    /// <param name="colE">end Column index starting with 1</param> 
    /// <param name="xrange">amount of flourescent values that are returned per Cycle zLevel Column and Row </param> 
    /// <param name="yrange">amount of flourescent values that returned per cycle, zlevel, column and row</param>
    protected override void ParseResponse(string msg, out int cycS, out int cycE, out int rowS, out int rowE, out int colS, out int colE, out int xrange, out int yrange)
    {
      int colI = 0, rowI = 0, cycI = 0, ptCol = 0, ptRow = 0;
      int iI, rangeup, rangedown;

      switch (_mthd.ProcessMode)
      {
        case ProcModes.Row:
        default:
          var nRows = SelectedRows;
          // With two events per row pass the cycle index advances only after twice as many events;
          // event numbers are 1-based, hence the - 1 before dividing.
          if (IsChessboardReading || SeparatedChannels)
            cycI = ((_curEventNr - 1) / (2 * nRows * (int)_mthd.DetectionArea.Y)) + 1;
          else
            cycI = ((_curEventNr - 1) / (nRows * (int)_mthd.DetectionArea.Y)) + 1;
          if (SeparatedChannels)
            iI = ((_curEventNr - 1) / (2 * (int)_mthd.DetectionArea.Y) + 1) % nRows;
          else
            iI = ((_curEventNr - 1) / (int)_mthd.DetectionArea.Y + 1) % nRows;
          // A modulo result of 0 means the last selected row, and the offset maps the 1-based
          // selection back onto the plate, e.g. MinRow 3 and iI 2 give row 4.
          rowI = (iI > 0 ? iI : nRows) + _plt.MinRow - 1;
          rowS = rowE = rowI;
          cycS = cycE = cycI;
          colS = _plt.MinCol;
          colE = _plt.MaxCol;
          if (SeparatedChannels)
            iI = ((_curEventNr - 1) / 2 + 1) % (int)_mthd.DetectionArea.Y;
          else
            iI = (_curEventNr) % (int)_mthd.DetectionArea.Y;
          // Same wrap rule for the sub-row inside the detection area: a remainder of 0 denotes the
          // last sub-row, not the first.
          ptRow = iI > 0 ? iI : (int)_mthd.DetectionArea.Y;

          rangeup = (int)_mthd.DetectionArea.X * _mthd.ValuesPerWell;
          rangedown = 1;
          break;
        case ProcModes.Column:
          var nCols = SelectedColumns;
          if (IsChessboardReading || SeparatedChannels)
            cycI = ((_curEventNr - 1) / (2 * nCols * (int)_mthd.DetectionArea.X)) + 1;
          else
            cycI = ((_curEventNr - 1) / (nCols * (int)_mthd.DetectionArea.X)) + 1;
          if (SeparatedChannels)
            iI = ((_curEventNr - 1) / (2 * (int)_mthd.DetectionArea.X) + 1) % nCols;
          else
            iI = ((_curEventNr - 1) / (int)_mthd.DetectionArea.X + 1) % nCols;
          colI = (iI > 0 ? iI : nCols) + _plt.MinCol - 1;
          colS = colE = colI;
          cycS = cycE = cycI;
          rowS = _plt.MinRow;
          rowE = _plt.MaxRow;
          if (SeparatedChannels)
          {
            // For separated channels two consecutive events share one sub-column; the second event
            // of each pair is shifted by area X so PMT2 lands in the upper half of the virtual
            // columns.
            iI = (((_curEventNr) + 1) / 2) % (int)_mthd.DetectionArea.X;
            ptCol = (iI > 0 ? iI : (int)_mthd.DetectionArea.X);
            ptCol = (((_curEventNr - 1) % 2) * (int)_mthd.DetectionArea.X) + ptCol;
          }
          else
          {
            iI = (_curEventNr) % (int)_mthd.DetectionArea.X;
            ptCol = (iI > 0 ? iI : (int)_mthd.DetectionArea.X);
          }
          if ((_mthd.MeasType & MeasurementType.FI) != 0)
          {
            // FI readings reuse the column sub-index as the row sub-index; other measurement types
            // use a single virtual row.
            ptRow = ptCol;
          }
          else
          {
            ptRow = 1;
          }
          rangedown = (int)_mthd.DetectionArea.Y * _mthd.ValuesPerWell;
          rangeup = 1;
          break;
        case ProcModes.Well:
          int scanSteps;
          if (_mthd.IsScan)
          {
            scanSteps = (int)_mthd.DetectionArea.Y;
            rangedown = (int)_mthd.DetectionArea.Y;
            rangeup = (int)_mthd.DetectionArea.X * _mthd.ValuesPerWell;
          }
          else
          {
            scanSteps = 1;
            rangedown = 1;
            rangeup = 1;
          }
          cycI = 1;
          iI = _curEventNr % scanSteps;
          ptRow = iI > 0 ? iI : scanSteps;
          // Wells mode walks the template well list in order; every scanSteps events move to the
          // next well and a remainder of 0 selects the last well.
          iI = ((_curEventNr - 1) / scanSteps + 1) % _plt.WellsUsed;
          int j = iI > 0 ? iI : _plt.WellsUsed;
          colI = _templWells[j - 1].X;
          rowI = _templWells[j - 1].Y;
          colS = colE = colI;
          // Kinetic well reads deliver all kinetic points for one well in one chunk, so the
          // reported cycle range spans every point.
          if (_mthd.IsKinetic)
          {
            cycS = 1;
            cycE = NrOfKineticPoints;
          }
          else
            cycS = cycE = cycI;
          rowS = rowE = rowI;
          break;
      }
      // A malformed chunk is only traced so the run keeps consuming events instead of aborting.
      try
      {
        ParseResponseChunk(msg, colI, rowI, cycI, ptCol, ptRow);
      }
      catch (Exception ex)
      {
        Trace.WriteLine("MethodControllerV2::ParseResponseChunk() throws exception: " + ex.Message);
      }
      switch (_mthd.ProcessMode)
      {
        case ProcModes.Row:
          xrange = rangeup;
          yrange = ptRow;
          break;
        case ProcModes.Column:
          xrange = ptCol;
          yrange = rangedown;
          break;
        case ProcModes.Well:
        default:
          xrange = rangeup;
          yrange = ptRow;
          break;
      }
      Trace.WriteLine(String.Format("Received range:({0}-{1},{2}-{3},{4}-{5})[{6},{7}]", cycS, cycE, colS, colE, rowS, rowE, xrange, yrange));

    }
    #endregion

    #region Private methods
    /// <summary>
    /// Tells the instrument the next chunk of data has arrived
    /// </summary>
    /// <param name="msg">The string with the new data chunk</param>
    /// <param name="x">start col index</param>
    /// <param name="y">end row index</param>
    /// <param name="z">index of z layer</param>
    /// <param name="ptCol">virtual index of column</param>
    /// <param name="ptRow">virtual index of row</param>
    protected override void ParseResponseChunk(string msg, int x, int y, int z, int ptCol, int ptRow)
    {
      // Only FI, luminescence, well scans and chessboard reads are parsed here; everything else
      // keeps the base class parsing.
      if ((_mthd.MeasType & MeasurementType.FI) != 0 || (_mthd.MeasType & MeasurementType.Lum) != 0 || (_mthd.ProcessMode == ProcModes.Well && _mthd.IsScan) || IsChessboardReading)
      {
        if (_simMode)
        {
          return;
        }
        Trace.WriteLine("MethodControllerV2::ParseResponseChunk()");
        double value;
        var valueFlag = WellStatus.OK;
        // Index 0 of the split chunk is not a value; data values start at index 1, which is why
        // the loops below start at 1.
        var arVals = msg.Split(' ');
        // For InjectorPMT the two PMT halves of the chunk are swapped before parsing so values are
        // stored under the opposite channel.
        if (_mthd.MeasTech == MeasureTech.Injecting)
        {
          SwichPMTValues(arVals);
        }

        int wlStep = 0, wl1lo = 0, wl1up = 0, wl2lo = 0, wl2up = 0, wl3lo = 0, wl3up = 0;

        if (_mthd.ProcessMode == ProcModes.Well)
        {
          if (_mthd.IsWavelengthScan)
          {
            GetWavelengthScanParams(out wlStep, out wl1lo, out wl1up, out wl2lo, out wl2up, out wl3lo, out wl3up);
            // Wavelength scans count their virtual column up from zero for each wavelength kept
            // inside one of the ranges.
            ptCol = 0;
          }
        }
        int stepSize;
        if (_mthd.ProcessMode == ProcModes.Column)
        {
          stepSize = (int)_mthd.DetectionArea.Y;
        }
        else
        {
          stepSize = (int)_mthd.DetectionArea.X;
        }
        int colIndex = ptCol;
        for (int i = 1; i < arVals.Length; i += stepSize)
        {
          for (int dataSubIdx = 0; dataSubIdx < stepSize; dataSubIdx++)
          {
            switch (_mthd.ProcessMode)
            {
              case ProcModes.Row:
              default:
                x = (i - 1) / (int)_mthd.DetectionArea.X + 1;
                if (SeparatedChannels)
                  ptCol = ((_curEventNr - 1) % 2) * (int)_mthd.DetectionArea.X + dataSubIdx + 1;
                else
                {
                  ptCol = dataSubIdx + 1;
                  // Values beyond the plate's column count belong to the second detector half, so
                  // the column wraps back and the virtual column moves past area X.
                  if (x > Layout.Cols)
                  {
                    x -= Layout.Cols;
                    ptCol += (int)_mthd.DetectionArea.X;
                  }
                }
                break;
              case ProcModes.Column:
                y = (i - 1) / (int)_mthd.DetectionArea.Y + 1;
                if (SeparatedChannels)
                  ptRow = dataSubIdx + 1;
                else
                {
                  ptRow = dataSubIdx + 1;
                  if (y > Layout.Rows)
                  {
                    y -= Layout.Rows;
                    ptCol = colIndex + (int)_mthd.DetectionArea.X; // Index für dual-PMT-Arrangement
                  }
                }
                break;
              case ProcModes.Well:
                if (_mthd.IsKinetic)
                {
                  // Kinetic well chunks interleave points: e.g. with 4 kinetic points, value index
                  // 6 is point 2 of virtual column 2.
                  z = (i - 1) % NrOfKineticPoints + 1;
                  ptCol = (i - 1) / NrOfKineticPoints + 1;
                }
                else if (_mthd.IsScan)
                {
                  //Punkt abscan
                  ptCol = i + dataSubIdx; 
                }
                else if (_mthd.IsWavelengthScan)
                {
                  // Example: range start 400, step 10 and value index 3 give 420 nm; wavelengths
                  // outside all three ranges are skipped without storing.
                  var actWl = wl1lo + (i - 1) * wlStep;
                  System.Diagnostics.Trace.Write("WL:" + actWl.ToString() + " - ");
                  if (actWl >= wl1lo && actWl <= wl1up)
                  {
                    ptCol++;
                  }
                  else if (actWl >= wl2lo && actWl <= wl2up)
                  {
                    ptCol++;
                  }
                  else if (actWl >= wl3lo && actWl <= wl3up)
                  {
                    ptCol++;
                  }
                  else
                  {
                    continue;
                  }
                }
                else
                {
                  ptCol = i; // for each Well a Measurement
                }
                break;
            }
            if (_plt.MeasureWell(y, x))
            {
              valueFlag = InterpretSingleDataValue(arVals[i + dataSubIdx], out value);
              // NA values are dropped, so a well keeps no data point for that position rather than
              // a placeholder.
              if (valueFlag != WellStatus.NotMeasured)
              {
                StoreDataPoint(x, y, z, ptCol, ptRow, value, valueFlag);
              }
            }
          }
        }
      }
      else
      {
        base.ParseResponseChunk(msg, x, y, z, ptCol, ptRow);
      }
    }

    private void GetWavelengthScanParams(out int wlStep, out int wl1lo, out int wl1up, out int wl2lo, out int wl2up, out int wl3lo, out int wl3up)
    {
      var absMethod = _mthd as AbsMethodV2;
      wlStep = (int)absMethod.Step;
      wl1lo = (int)absMethod.RangeStart;
      wl1up = (int)absMethod.RangeEnd;
      // Unset second and third ranges become 0 to 0, which no positive wavelength can match.
      wl2lo = absMethod.Range2Start != null ? (int)absMethod.Range2Start : 0;
      wl2up = absMethod.Range2End != null ? (int)absMethod.Range2End : 0;
      wl3lo = absMethod.Range3Start != null ? (int)absMethod.Range3Start : 0;
      wl3up = absMethod.Range3End != null ? (int)absMethod.Range3End : 0;
    }

    /// <summary>
    /// Swaps the injector PMT1 and PMT2 Values
    /// </summary>
    /// <param name="arVals">String array that results from a split of the current data chunk string</param>
    private void SwichPMTValues(string[] arVals)
    {
      int steps;
      switch (_mthd.ProcessMode)
      {
        case ProcModes.Row:
        default:
          steps = Layout.Cols * (int)_mthd.DetectionArea.X;
          break;
        case ProcModes.Column:
          steps = Layout.Rows * (int)_mthd.DetectionArea.Y;
          break;
        case ProcModes.Well: //schraffur
          if (_mthd.IsKinetic)
          {
            steps = NrOfKineticPoints;
          }
          else
          {
            steps = (int)_mthd.DetectionArea.X;
          }
          break;
      }
      // Swaps element i with i + steps, so the chunk must hold at least 2 x steps values after
      // index 0.
      for (int i = 1; i <= steps; i++)
      {
        var tmp = arVals[i];
        arVals[i] = arVals[i + steps];
        arVals[i + steps] = tmp;
      }
    }

    /// <summary>
    /// Appends an additional CTO preparational command if necessary due to user settings
    /// </summary>
    /// <param name="cmdQueue">cmd queue</param>
    protected override void SpecialReadingSetup(Queue cmdQueue)
    {
      base.SpecialReadingSetup(cmdQueue);
      AlphaMethodV2 alm = _mthd as AlphaMethodV2;
      // The CTO preparation is queued only for AlphaMethodV2 methods with normalization switched
      // off.
      if (alm == null || alm.Normalization == true)
      {
        return;
      }
      InstrCmd cto = new InstrCmd("CTO", 1, 15, OnCTOResponse);
      // Waits 50 before the next queued command is sent after CTO.
      cto.NextCmdDelay = 50;
      cmdQueue.Enqueue(cto);
    }

    /// <summary>
    /// Appends an additional CONT command if the method is a regular ABS Cont method
    /// </summary>
    /// <param name="cmdQueue">cmd queue</param>
    private void ContTestHack(Queue cmdQueue)
    {
      AbsMethodV2 alm = Method as AbsMethodV2;
      if (alm == null)
      {
        return;
      }
      // A first parameter of 888 marks the method for the extra CONT command, which is given a one
      // hour timeout of 3600000.
      if (alm.Parameters[0] != 888)
      {
        return;
      }
      InstrCmd cto = new InstrCmd("CONT", 2, 3600000, OnContResponse);
      cto.NextCmdDelay = 50;
      cmdQueue.Enqueue(cto);
    }
    /// <summary>
    /// Continue response event handler that must not do anything
    /// </summary>
    /// <param name="args">Response event args</param>
    protected void OnContResponse(CmdResponseEventArgs args)
    {
      Trace.WriteLine("MethodController::Receiving cont response");
      if (args.Error != null)
      {
        OnError(new RunMethodErrorEventArgs(args.Error));
        return;
      }
      return;
    }

    /// <summary>
    /// Header reading CTO (tyrosin signal) response event handler that must not do anything
    /// </summary>
    /// <param name="args">Response event args</param>
    protected void OnCTOResponse(CmdResponseEventArgs args)
    {
      Trace.WriteLine("MethodController::Receiving CTO response");
      if (args.Error != null)
      {
        OnError(new RunMethodErrorEventArgs(args.Error));
        return;
      }
      // Queue processing resumes only after a successful CTO response; on error the run is
      // reported failed and the timer stays stopped.
      _queueTimer.Start();
    }
    #endregion
  }
}
