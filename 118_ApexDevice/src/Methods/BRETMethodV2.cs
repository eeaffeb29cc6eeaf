/*
 * Sets up a two-channel luminescence method and builds its command and time estimates. The
 * constructor fixes formats and result type. It sets up shaking and subscribes to kinetic and
 * detection-area events so that scan availability and the minimum kinetic interval follow the
 * user's settings. Assigning MeasType builds a four-entry parameter list: two emission filters,
 * integration time and attenuation. Integration time drives WellPureTime and LedExtraTime, which
 * feed the row, column and well estimates. RecalcKineticInterval turns these into the kinetic
 * interval range. Switching fly mode narrows or restores the integration time limits.
 */
using System;
using static Nordanix.ResourceReader.Resources;

using Apex.Device.Filters;
using Apex.Device.Cartridges;
using Apex.Extensibility.Device;
using Apex.Extensibility.Layouts;
using Apex.Extensibility.Interfaces;
using Apex.Remoting;

namespace Apex.Device.Methods
{
  public class BRETMethodV2 : DetectionMethodV2
  {
    /// <summary>
    /// Default overhead per counting loop, in seconds; a "LoopCountOverhead" custom parameter
    /// replaces it in the MeasType setter.
    /// </summary>
    private double loopCountOverhead = 0.000131;

    /// <summary>
    /// Fixed time added once per well in LedExtraTime; a "PreMeasTime" custom parameter replaces
    /// it.
    /// </summary>
    private double preMeasTime = 0.01196;

    /// <summary>
    /// Kinetic intervals start at 14 s here, and the cycle maximum comes from the first cartridge's
    /// "KineticCycleMaximum".
    /// </summary>
    public BRETMethodV2(string Name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel) :
      base(Name, instr, MeasureTypes.Lumi, new Kinetic(minCycles: 1, maxCycles: (int)(double)dependingCartridges[0].GetCustomParameterMaximum("KineticCycleMaximum", -1), minInterval: 14, maxInterval: 65535),
        detect: null, dependingCartridges: dependingCartridges, methodLabel: methodLabel)
    {
      _detectArea = new DetectionAreaV2(xMax: 28, yMax: 28, parent: this);

      MeasType = MeasureTypes.Lumi;

      // Removes the 1536-by-design flag before adding P96, keeping the other inherited formats.
      _AllFormats &= ~PlateFormats.Plate1536ByDesign;
      _AllFormats |= PlateFormats.P96;   // format 8x12 is always legal

      _currResType = _allResTypes = ResultTypes.RLU;

      _bCanShake = true;
      _Shaking = new ShakeMethod(0, instr, ShkParam_OnChange);

      // These handlers keep scan availability and the minimum interval current after kinetic or
      // area edits.
      Kinetic.KineticChanged += Kinetic_KineticChanged;
      DetectionArea.AreaChanged += DetectionArea_AreaChanged;

      // Fallbacks are ERF 0.5 and EGF 0.3, each ranging 0.01 to 1.0.
      CustomProperties.Add("ERF", GetCustomParameter("ERF", new MethodParameter("ERF", "", 0.5, 0.01, 1.0, 0.01)));
      CustomProperties.Add("EGF", GetCustomParameter("EGF", new MethodParameter("EGF", "", 0.3, 0.01, 1.0, 0.01)));
    }

    public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
    {
      int l, tmp;
      // Splits integration time into the count l and the fraction tmp used in the command.
      Fluoro.TranslateTime(IntegrationTime, out l, out tmp);

      // Attenuation is sent inverted: "0" when it is on, "1" when it is off.
      return new string[] { String.Format("MEAS LUM {0} 0 0 {1} {2} 0 0 {3} {4}",
        GetCommonCommandIntro(x, y),
        l,
        tmp,
        Attenuation ? "0" : "1",  // inverted
        GetCommonCommandEnd(x, y, ordTempl, ordKin)
        )
      };
    }

    /// <summary>
    /// Устанавливает тип измерения
    /// </summary>
    public override MeasureTypes MeasType
    {
      set
      {
        base.MeasType = value;

        MethodParameter p = GetCustomParameter("LoopCountOverhead");
        if (!(p is null))
          loopCountOverhead = (double)p;

        p = GetCustomParameter("PreMeasTime");
        if (!(p is null))
          preMeasTime = (double)p;

        MeasureTypes old_type = _CurrentType;
        GetLegalFilterParams(out string[] exFilters, out string[] emFilters, out string[] emGFilters);
        // Positions fix the meaning: Attenuation reads [3], IntegrationTime [2], and
        // NamesForValues reads [0] and [1]. Integration time defaults to 0.14 s within 0.01..100.
        CreateParametersList(new MethodParameter[] {
          new MethodParameter("EmissionFilter1", Text.GetText("MethodEmissionWL"), emFilters[0], emFilters), // 0
          new MethodParameter("EmissionFilter2", Text.GetText("MethodEmissionWL2"), emGFilters[0], emGFilters), // 1
          new MethodParameter("IntegrationTime", Text.GetText("MethodIntegrationTime"), 0.14, 0.01, 100.0, 0.000001), // 2
          new MethodParameter("Attenuation", Text.GetText("MethodAttenuationDescr"), false, new object[] { true, false })//3
        });

        // this should be one of last lines in the method, so object ints is in default state before check and the checks are not invalid
        _allmodes = ProcModes.EndPoint | ProcModes.ModeLoop | ProcModes.Kinetic;
        _bCanKinetic = true;
        _bCanScan = true;
      }
    }

    public bool Attenuation => (bool)Parameters[3];

    /// <summary>
    /// Устанавливает мод обработки
    /// </summary>
    public override ProcModes ProcessMode
    {
      set
      {
        base.ProcessMode = value;
        // Shaking is unavailable in loop mode and restored for every other mode.
        if (value == ProcModes.ModeLoop)
          _bCanShake = false;
        else
          _bCanShake = true;
      }
    }

    // Ограничение по формату
    public override PlateFormats PlateFormat
    {
      set
      {
        base.PlateFormat = value;

        // When scanning becomes unavailable, the area is reset to one point so no scan area
        // remains set.
        _bCanScan = IsScanAvailable();
        if (!_bCanScan)
        {
          _detectArea.X.Value = 1;
          _detectArea.Y.Value = 1;
        }
      }
    }

    /// <summary>
    /// MeasTech
    /// </summary>
    public override MeasureTech MeasTech => MeasureTech.Luminescence;

    /// <summary>
    /// Число регистрируемых значений на одну лунку
    /// </summary>
    public override int ValuesPerWell => 2;

    /// <summary>
    /// Для обозначения выходных параметров пользовательским именем
    /// </summary>
    public override string[] NamesForValues => new string[] { GetEmWLValueName(Parameters[0]), GetEmWLValueName(Parameters[1]) };

    public override float InitTime => 20;

    public override float WellTime
    {
      get
      {
        double time = 1.7;

        // LedExtraTime is added to every cycle as well as the interval and 0.0187 s.
        if (_detectArea.X > 1)
          time += WellPureTime;
        else
          time += ((double)Kinetic.Interval.Value + 0.0187 + LedExtraTime) * (int)Kinetic.NrCycles.Value;

        return (float)time;
      }
    }

    public override float RowTime
    {
      get
      {
        double time;
        // Fly mode uses separate drive times.
        if (!FlyMode)
          time = RowDriveTime;
        else
          time = OTFRowDriveTime;

        time += WellPureTime * Layout.GetCols(_CurrentFormat, _lay);
        return (float)time;
      }
    }

    public override float ColTime
    {
      get
      {
        double time;
        if (!FlyMode)
          time = ColDriveTime;
        else
          time = OTFColDriveTime;

        time += WellPureTime * Layout.GetRows(_CurrentFormat, _lay);
        return (float)time;
      }
    }

    private double WellPureTime
    {
      get
      {
        // Example: 0.14 s gives LedExtraTime 0.02506, so one point costs 0.16506 s, and X=3 costs
        // 3*(0.16506+0.037) = 0.60618 s.
        double time = IntegrationTime;

        if (!FlyMode)
        {
          time += LedExtraTime;

          if (_detectArea.X > 1)
            time = _detectArea.X * (time + 0.037 /* 2 atd */);
          else if (_detectArea.Y > 1)
            time = _detectArea.Y * (time + 0.037);
        }
        else
        {
          // In fly mode integration time is ignored, and any area larger than one point doubles
          // the time.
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
        // Unlike the loop term, preMeasTime is added once, not per loop. Loops are capped at 100.
        var numOfLoops = (int)(IntegrationTime / 0.001);
        if (numOfLoops >= 100)
          return 100 * loopCountOverhead + preMeasTime;

        return numOfLoops * loopCountOverhead + preMeasTime;
      }
    }

    public override FilterMeasureTech FilterTech => FilterMeasureTech.Luminescence;

    /// <summary>
    /// Adds 10 s per cycle only on the two instrument families listed below.
    /// </summary>
    public override double KineticAddCycleInitTime => IsSinglePmtInstrument ? 10 : 0;

    private bool IsSinglePmtInstrument =>
      _instr.Config.InstrumentIdentity.Family == InstrumentFamily.EMax ||
      _instr.Config.InstrumentIdentity.Family == InstrumentFamily.EMaxPlus;

    protected override void RecalcKineticInterval()
    {
      if (_lay is null)
        return; // не успели еще выставить layout

      int shakeTime = 0;

      if (((ShakeMethod)Shaking).Duration > 0)
      {
        _instr.Shaker.Type = ((ShakeMethod)Shaking).Type;
        _instr.Shaker.Intensity = (ShakeIntensity)((ShakeMethod)Shaking).Intensity.Value;
        _instr.Shaker.Duration = ((ShakeMethod)Shaking).Duration;

        shakeTime = (int)_instr.Shaker.EstimTime;
      }

      // ValuesPerWell is always 2 here, so the factor depends only on the instrument family. It
      // doubles the scan part but not the shake or init time.
      double dualWellFactor = (IsSinglePmtInstrument && ValuesPerWell > 1) ? 2 : 1;
      double cycTime;
      switch (ProcessMode)
      {
        case ProcModes.EndPoint:
          cycTime = ColTime * dualWellFactor * (_lay.MaxCol - _lay.MinCol + 1) + shakeTime + KineticAddCycleInitTime;
          break;
        case ProcModes.ModeLoop:
          // Loop mode uses the integration time, raised to Fluoro.FastKineticMinInterval if it is
          // shorter.
          cycTime = IntegrationTime < Fluoro.FastKineticMinInterval ? Fluoro.FastKineticMinInterval : IntegrationTime;
          break;
        default:
          cycTime = RowTime * dualWellFactor * (_lay.MaxRow - _lay.MinRow + 1) + shakeTime + KineticAddCycleInitTime;
          break;
      }
      if (IsScan && cycTime > 65535)
        cycTime = 65535;

      // Loop mode keeps a fractional minimum; other modes round up to whole seconds.
      if (ProcessMode == ProcModes.ModeLoop)
        Kinetic.Interval.RefreshRange(cycTime, 65535);
      else
        Kinetic.Interval.RefreshRange(Math.Ceiling(cycTime), 65535);

      if (Kinetic.NrCycles == 1)        // if user defined loop, make sure the interval is in its minimum
        Kinetic.Interval.Value = Kinetic.Interval.Min;
    }

    private void DetectionArea_AreaChanged(object sender, EventArgs e)
    {
      RecalcKineticInterval();
    }

    protected void ShkParam_OnChange()
    {
      RecalcKineticInterval();
    }

    private void Kinetic_KineticChanged(object sender, System.EventArgs e)
    {
      // Any kinetic change can alter the cycle count, which decides whether scanning is allowed.
      _bCanScan = IsScanAvailable();
    }

    /// <summary>
    /// Время интегрирования
    /// </summary>
    private double IntegrationTime => (double)Parameters[2].Value;

    /// <summary>
    /// Scanning requires exactly one kinetic cycle and an instrument.
    /// </summary>
    protected bool IsScanAvailable()
    {
      if (_Kinetic.NrCycles > 1)
        return false;

      if (_instr is null)
        return false;

      return true;
    }

    /// <summary>
    /// Switches the limits of certain method params depending on the OTF mode:
    /// - in the OTF mode the integration time range is set to be narrower
    /// </summary>
    /// <param name="enabled">New state of the fly mode.</param>
    protected override void OnFlyModeChanged(bool enabled)
    {
      // The TimeResAtuneLimits attribute on the integration time parameter is added in fly mode
      // and removed otherwise.
      base.OnFlyModeChanged(enabled);
      if (enabled)
        Parameters[2].ApplyAttribute(MethodAttributes.TimeResAtuneLimits);
      else
        Parameters[2].RemoveAttribute(MethodAttributes.TimeResAtuneLimits);
    }
  }
}
