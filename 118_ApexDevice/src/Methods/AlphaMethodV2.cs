/*
 * Sets up a top-fluorescence intensity method and builds its instrument command and time
 * estimates. The constructor sets a 28x28 detection area, then assigns MeasType. That setter reads
 * cartridge-specific limits and builds the positional parameter list that LedTime,
 * IntegrationTime, Normalization and CrosstalkSuppression index into. GetCommands turns the LED
 * and integration times into one "MEAS ASCREEN" command. WellPureTime and LedExtraTime feed the
 * row, column and well time estimates. RecalcKineticInterval uses those estimates to set the
 * shortest allowed kinetic interval, and changing the shake settings runs it again.
 */
using System;
using System.Linq;
using static Nordanix.ResourceReader.Resources;

using Apex.Device.Filters;
using Apex.Device.Cartridges;
using Apex.Extensibility.Device;
using Apex.Extensibility.Layouts;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
  public class AlphaMethodV2 : DetectionMethodV2
  {
    /// <summary>
    /// With no cartridges, the main constructor's kinetic maxCycles evaluates to -1 and the label
    /// is empty.
    /// </summary>
    public AlphaMethodV2(string name, FluoroNG instr)
      : this(name, instr, null, "")
    {
    }

    /// <summary>
    /// Intra-loop overhead time variable. 
    /// Subtracted from the minimal loop time calculated from loop counter range.
    /// In s.
    /// </summary>
    private double loopCountOverhead = 0.000131;

    /// <summary>
    /// Check pulses number sent before the measurement is performed. No check = 0.
    /// </summary>
    private int ledCheckPulses;

    /// <summary>
    /// Contructor
    /// </summary>
    public AlphaMethodV2(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel)
      : base(name, instr, MeasureTypes.Fluorescence, new Kinetic(minCycles: 1, maxCycles: (int)(dependingCartridges != null && dependingCartridges.Length > 0 ? (double)dependingCartridges[0].GetCustomParameterMaximum("KineticCycleMaximum", -1) : -1), minInterval: 0, maxInterval: 65535),
      detect: new DetectionAreaV2(), dependingCartridges: dependingCartridges, methodLabel: methodLabel)
    {
      // Replaces the area passed to the base with one limited to 28 by 28 points and owned by this
      // method.
      _detectArea = new DetectionAreaV2(xMax: 28, yMax: 28, parent: this);

      // Assigning runs the overridden setter below, so the parameter list and loop overhead exist
      // once this line completes.
      MeasType = MeasureTypes.Fluorescence;

      _currResType = _allResTypes = ResultTypes.RFU;
      // Adds P96 with OR, so formats already allowed by the base stay allowed.
      _AllFormats |= PlateFormats.P96;   // format 8x12 is always legal

      _bCanShake = true;
      // Changes to the shake settings call ShkParam_OnChange, which recomputes the minimum kinetic
      // interval.
      _Shaking = new ShakeMethod(0, instr, ShkParam_OnChange);
    }

    /// <summary>
    /// Установка типа измерения
    /// </summary>
    public override MeasureTypes MeasType
    {
      set
      {
        base.MeasType = value;

        // The fallback limits are value 0.1, min 0.001, max 10. LED time steps by 0.001 and
        // integration time by 0.000001.
        MethodParameter ledLimits = GetCustomParameter("LedTimeLimits", new MethodParameter("LedTimeLimits", "", 0.1, 0.001, 10, 0.001));
        MethodParameter intLimits = GetCustomParameter("IntegrationTimeLimits", new MethodParameter("IntegrationTimeLimits", "", 0.1, 0.001, 10, 0.000001));

        // The fallback's range is 0..0, so without a custom value ledCheckPulses is 0, meaning no
        // check pulses.
        MethodParameter p = GetCustomParameter("LedCheckPulses", new MethodParameter("LedCheckPulses", "LedCheckPulses", 0, 0, 0, 1));
        ledCheckPulses = (int)p;

        // The one-argument lookup may return null, and then the 0.000131 s default stays.
        p = GetCustomParameter("LoopCountOverhead");
        if (!(p is null))
          loopCountOverhead = (double)p;

        MeasureTypes old_type = _CurrentType;
        GetLegalFilterParams(out string[] exFilters, out string[] emFilters);
        // Order matters: LedTime reads index 2, IntegrationTime index 3, Normalization 4 and
        // CrosstalkSuppression 5. Each filter defaults to the first legal entry, so each filter
        // array needs at least one item.
        _params = new MethodParameter[] {
          new MethodParameter("ExcitationFilter", Text.GetText("MethodExcitationWL"), exFilters[0], exFilters), //0
          new MethodParameter("EmissionFilter", Text.GetText("MethodEmissionWL"), emFilters[0], emFilters), // 1
          new MethodParameter("LedTime", Text.GetText("MethodLedExcitTime"), ledLimits.Value, ledLimits.Min, ledLimits.Max, ledLimits.Step), //2
          new MethodParameter("IntegrationTime", Text.GetText("MethodIntegrationTime"), intLimits.Value, intLimits.Min, intLimits.Max, intLimits.Step),//3
          new MethodParameter("Normalization", Text.GetText("MethodNormalization"), false, new object[] { true, false }), // 4
          new MethodParameter("CrosstalkSuppr", Text.GetText("MethodCrosstalkSuppr"), false, new object[] { true, false }, CrosstalkSupprParam_OnChange), //5
          new MethodParameter("FilterCarrier", Text.GetText("FilterCarrier"), GetFilterCarrier(false), new string[] { GetFilterCarrier(true) }, MethodAttributes.Normal)
        };

        // this should be one of last lines in the method, so object ints is in default state before check and the checks are not invalid
        _allmodes = ProcModes.EndPoint | ProcModes.ModeLoop | ProcModes.Kinetic;
        _bCanKinetic = true;
        _bCanScan = true;
      }
    }

    /// <summary>
    /// Uses ledtime measured in seconds
    /// </summary>
    protected MethodParameter LedTime => Parameters[2];

    /// <summary>
    /// Uses integrationwindow measured in seconds
    /// </summary>
    protected MethodParameter IntegrationTime => Parameters[3];

    /// <summary>
    /// Get Alpha commands
    /// </summary>
    /// <returns>Alpha commands</returns>
    public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
    {
      // tmp is overwritten by the second call, so only the integration time's second output
      // reaches the command as the fraction.
      int l, r, tmp;
      Fluoro.TranslateTime((double)LedTime, out l, out tmp);
      Fluoro.TranslateTime((double)IntegrationTime, out r, out tmp);

      // {17}{18} has no space between them, so InfoParameter is appended directly to the
      // result-type parameter.
      return new string[] { String.Format("MEAS ASCREEN {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11} {12} {13} {14} {15} {16} {17}{18}",
              Instrument.GetCartridgeParams(this),
              MeasurementID,
              FluoroNG.GetFilterParams(this, _instr),
              Fluoro.GetCommandParameter(x, y, _lay.Orientation, ProcessMode),
              Fluoro.GetDetectAreaParams(this),
              l,
              0,
              r,
              tmp /*fract*/,
              1 /* always use the smallest integration window possible */,
              0,
              1 /* always parallel with shake */,
              FluoroNG.GetCommandParameter(ProcessMode, _lay.Orientation, this),
              "0", //always use the default gain
              ordTempl,
              ordKin,
              Fluoro.GetKineticIntervalPar(this),
              FluoroNG.GetCommandParameter(ResultType),
              InfoParameter
      )};
    }

    /// <summary>
    /// Crosstalk suppression forces measurement ID "8" for kinetic runs and "7" otherwise.
    /// </summary>
    protected string MeasurementID =>
      // pure crosstalk suppression
      CrosstalkSuppression ? (IsKinetic ? "8" : "7")
        : FluoroNG.GetMeasureID(this);  // else to default logic!

    /// <summary>
    /// Normalization
    /// </summary>
    public bool Normalization => (bool)Parameters[4];

    /// <summary>
    /// Crosstalk suppression
    /// </summary>
    public bool CrosstalkSuppression => ProcessMode == ProcModes.ModeLoop ? false : (bool)Parameters[5];

    /// <summary>
    /// MeasTech
    /// </summary>
    public override MeasureTech MeasTech => MeasureTech.FluorescenceIntensityTop;

    /// <summary>
    /// Init time
    /// </summary>
    public override float InitTime => 20;

    /// <summary>
    /// For a single point, each kinetic cycle is costed at its interval plus 0.0187 s. Example:
    /// interval 2 s and 10 cycles give 1.7 + 2.0187*10 = 21.887 s.
    /// </summary>
    public override float WellTime
    {
      get
      {
        double time = 1.7;

        if (_detectArea.X > 1)
          time += WellPureTime;
        else
          time += ((double)Kinetic.Interval.Value + 0.0187) * (int)Kinetic.NrCycles.Value;

        return (float)time;
      }
    }

    public override float RowTime
    {
      get
      {
        double time = RowDriveTime;

        // Suppression doubles only the drive time; the per-well measurement part is added once.
        if (CrosstalkSuppression)
          time *= 2;
        // One pure well time is added for each column of the current format.
        time += WellPureTime * Layout.GetCols(_CurrentFormat, _lay);

        return (float)time;
      }
    }

    public override float ColTime
    {
      get
      {
        double time = ColDriveTime;

        if (CrosstalkSuppression)
          time *= 2;
        time += WellPureTime * Layout.GetRows(_CurrentFormat, _lay);

        return (float)time;
      }
    }

    private double WellPureTime
    {
      get
      {
        double time;
        if (!FlyMode)
        {
          // Example: LedTime 0.1 and IntegrationTime 0.1 give LedExtraTime 0.0481, so
          // 0.1+0.1+0.0481+0.101 = 0.3491 s.
          time = (double)LedTime + (double)IntegrationTime + LedExtraTime + 0.044 + 0.02 + 0.037;   // integration window + time gap + 2 atd conversions + loop overhead

          // X wins over Y, and only one axis is multiplied, so a 3x3 area costs 3 points, not 9.
          if (_detectArea.X > 1)
            time = _detectArea.X * (time);
          else if (_detectArea.Y > 1)
            time = _detectArea.Y * (time);
        }
        else
        {
          // In fly mode LED and integration times are ignored, and any area larger than one point
          // doubles the time.
          time = OTFWellTime;
          if (_detectArea.X * _detectArea.Y > 1)
            time *= 2;
        }
        return time;
      }
    }

    /// <summary>
    /// extra time to count the loop variable up to the integration time
    /// </summary>
    private double LedExtraTime
    {
      get
      {
        // Counts whole milliseconds and caps at 100. Example: 0.0456 s gives 45 loops, so
        // 45*(0.000131+0.00035) = 0.021645 s.
        var numOfLoops = (int)((double)IntegrationTime / 0.001);
        if (numOfLoops >= 100)
          return 100 * (loopCountOverhead + 0.00035);

        return numOfLoops * (loopCountOverhead + 0.00035);
      }
    }

    /// <summary>
    /// Для обозначения выходных параметров пользовательским именем
    /// </summary>
    public override string[] NamesForValues
    {
      get
      {
        // Tests the Bichromatic flag bit, so other flags combined with it don't matter.
        if ((MeasType & MeasureTypes.Bichromatic) > 0)
          return new string[] { GetEmWLValueName(Parameters[1]), GetEmWLValueName(Parameters[2]) };

        return base.NamesForValues;
      }
    }

    /// <summary>
    /// Число регистрируемых значений на одну лунку
    /// </summary>
    public override int ValuesPerWell
    {
      get
      {
        if ((MeasType & MeasureTypes.Bichromatic) == 0)
          return 1;

        return 2;
      }
    }

    public override FilterMeasureTech FilterTech => FilterMeasureTech.TimeResolved;

    protected void ShkParam_OnChange()
    {
      RecalcKineticInterval();
    }

    public override double KineticAddCycleInitTime => 1;

    /// <summary>
    /// Sets the shortest kinetic interval to the estimated duration of one cycle for the current
    /// layout and mode.
    /// </summary>
    protected override void RecalcKineticInterval()
    {
      // The layout is not set yet, so there is nothing to estimate.
      if (_lay is null)
        return; // не успели еще выставить layout

      int shakeTime = 0;

      if (((ShakeMethod)Shaking).Duration > 0)
      {
        // Copies the shake settings onto the instrument's shaker so that its EstimTime reflects
        // them; this changes instrument state.
        _instr.Shaker.Type = ((ShakeMethod)Shaking).Type;
        _instr.Shaker.Intensity = (ShakeIntensity)((ShakeMethod)Shaking).Intensity.Value;
        _instr.Shaker.Duration = ((ShakeMethod)Shaking).Duration;

        shakeTime = (int)_instr.Shaker.EstimTime;
      }

      double cycTime;
      switch (ProcessMode)
      {
        case ProcModes.EndPoint:
          // EndPoint costs one column time per column in the layout range. Example: ColTime 5 s,
          // columns 1..12, shake 3 s gives 5*12+3+1 = 64 s.
          cycTime = ColTime * (_lay.MaxCol - _lay.MinCol + 1) + shakeTime + KineticAddCycleInitTime;
          break;
        case ProcModes.ModeLoop:
          cycTime = WellPureTime;
          break;
        default:
          cycTime = RowTime * (_lay.MaxRow - _lay.MinRow + 1) + shakeTime + KineticAddCycleInitTime;
          break;
      }
      // The cap applies only when scanning.
      if (IsScan && cycTime > 65535)
        cycTime = 65535;

      // The minimum is rounded up to whole seconds; the maximum stays 65535.
      Kinetic.Interval.RefreshRange(Math.Ceiling(cycTime), 65535);

      if (Kinetic.NrCycles == 1)        // if user defined loop, make sure the interval is in its minimum
        Kinetic.Interval.Value = Kinetic.Interval.Min;
    }

    protected void CrosstalkSupprParam_OnChange()
    {
      // Enabling suppression turns scan and kinetic off, and clearing it turns both back on.
      _bCanScan = _bCanKinetic = !CrosstalkSuppression;
    }
  }
}
