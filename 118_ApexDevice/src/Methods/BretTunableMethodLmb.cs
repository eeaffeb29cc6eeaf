/*
 * Luminescence method on the tunable LMB base, limited to Lumi and Multichromatic types and
 * excluding the ULD384 format. Setting MeasType builds either two emission wavelengths plus an
 * integration time, or four interleaved emission pairs, a pair count and an integration time.
 * IntegrationTime and NrOfWavelengthPairs read fixed slots that depend on that order. GetCommands
 * emits a LUM or LUMISCAN command. The timing properties combine integration time, LED overhead
 * and fly mode, and RecalcKineticInterval turns them into the smallest allowed kinetic interval.
 */
using System;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Device;
using Apex.Extensibility.Layouts;
using ResourceList = Nordanix.ResourceReader.Resources;

namespace Apex.Device.Methods
{
  public class BretTunableMethodLmb : TunableMethodLmb
  {
    #region constructor

    public BretTunableMethodLmb(
      string name, 
      FluoroNG instr, 
      Cartridge[] dependingCartridges, 
      string methodLabel) : base(name, instr, dependingCartridges, methodLabel)
    {
      // The allowed types are set before MeasType so that its setter builds the matching
      // parameters.
      _AllTypes = MeasureTypes.Lumi | MeasureTypes.Multichromatic;
      MeasType = MeasureTypes.Lumi;
      _AllFormats &= ~PlateFormats.ULD384;
    }
    #endregion

    public override string[] GetCommands(
      int x, 
      int y, 
      int ordTempl, 
      int ordKin)
    {
      int sec;
      int msec;
      
      // Integration time is split into whole seconds and milliseconds for the command.
      Fluoro.TranslateTime(this.IntegrationTime, out sec, out msec);
      // WLIncrementCommandPars follows the intro directly, then fixed zeros, the seconds and
      // milliseconds, and more zeros before the common ending.
      string[] ret = new string[]
      {
        string.Format("MEAS {0} {1}{2}0 0 {3} {4} 0 0 0 {5}",
          MeasCommand,
          GetCommonCommandIntro(x, y),
          WLIncrementCommandPars,
          sec, msec,
          GetCommonCommandEnd(x, y, ordTempl, ordKin))
      };

      return ret;
    }

    protected string MeasCommand
    {
      get
      {
        if (IsWavelengthScan)
        {
          return "LUMISCAN";
        }
        return "LUM";
      }
    }

    public override MeasureTypes MeasType
    {
      set
      {
        base.MeasType = value;
        // Types other than these two leave the parameters untouched; both cases allow every
        // processing mode and kinetics, and scanning depends on IsScanAvailable.
        switch (_CurrentType)
        {
          case MeasureTypes.Lumi:
            CreateParameters();
            _allmodes = ProcModes.Plate | ProcModes.Column | ProcModes.Row;
            _bCanKinetic = true;
            _bCanScan = IsScanAvailable();
            break;
          case MeasureTypes.Multichromatic:
            CreateMultiChromParameters();
            _allmodes = ProcModes.Plate | ProcModes.Column | ProcModes.Row;
            _bCanKinetic = true;
            _bCanScan = IsScanAvailable();
            break;

        }
      }
    }

    private void CreateMultiChromParameters()
    {
      CreateMultiChromEmParameters();
      CreateMultiChromEm2Parameters();
      string[] dummy;
      string[] lexWLPlusString;
      GetLegalFilterParams(out dummy, out lexWLPlusString);

      // Even slots 0–6 hold the first emission of each pair and odd slots the second; slot 8 is
      // the pair count and slot 9 the integration time (0.14, 0.01–100).
      CreateParametersList(new[]
        {
          multiWLEmissionParams[0],                   //0
          multiWLEmission2Params[0],                  //1
          multiWLEmissionParams[1],                   //2
          multiWLEmission2Params[1],                  //3
          multiWLEmissionParams[2],                   //4
          multiWLEmission2Params[2],                  //5
          multiWLEmissionParams[3],                   //6
          multiWLEmission2Params[3],                  //7
          nrOfMultiWL,                                //8
          new MethodParameter("IntegrationTime", "", 0.14, 0.01, 100, 0.000001)     //9
        });
    }

    private void CreateParameters()
    {
      // Single-mode order: emission 1, emission 2, then integration time in slot 2, which
      // IntegrationTime relies on.
      CreateParametersList(new[]
        {
          new MethodParameter("EmissionFilter", ResourceList.Text.GetText("MethodEmissionWL"), MinEm, new object[] {1}, MinEm, MaxEm, 1    ),
          new MethodParameter("EmissionFilter2", ResourceList.Text.GetText("MethodEmissionWL2"), MinEm, new object[] {1}, MinEm, MaxEm, 1   ),
          new MethodParameter("IntegrationTime", ResourceList.Text.GetText("MethodIntegrationTime"), 0.14, 
            0.01, 100, 0.000001)
        });
    }

    public override MeasureTech MeasTech
    {
      get { return MeasureTech.Luminescence; }
    }
    public MethodParameter IntegrationTime
    {
      get
      {
        // Slot 2 in single mode, slot 9 otherwise; this holds only while the parameters match the
        // current type.
        if (IsSingle)
        {
          return Parameters[2];
        }
        return Parameters[9];       // for multi wav.
      }

    }

    public override MethodParameter NrOfWavelengthPairs
    {
      get
      {
        if (IsMultichromatic)
        {
          return Parameters[8];
        }
        else
        {
          return null;
        }

      }
    }

    public override float InitTime
    {
      get { return 20; }
    }

    public override float WellTime
    {
      get
      {
        double ret;
        // Scan: (0.5 + integration) × emission points × excitation points; e.g. 0.14 with 10×1
        // points gives 6.4, then scaled by ValuesPerWell.
        if (IsWavelengthScan)
        {
          ret = (0.5 + (double)IntegrationTime) *
            EmissionPoints.Length * ExcitationPoints.Length;
        }
        else
        {
          // 1.7 plus either the spectral pure time or the kinetic time per cycle, which includes
          // the LED overhead.
          ret = 1.7;
          if (_detectArea.X > 1)
          {
            ret += WellPureTime;
          }
          else
          {
            // Kinetic Scan(Single read)
            ret += ((double)this.Kinetic.Interval.Value + 0.0187 + LedExtraTime) * (int)(this.Kinetic.NrCycles.Value);
          }
        }
        return (float)ret * ValuesPerWell;
      }
    }
    public override float RowTime
    {
      get
      {
        double rowTime;
        if (!this.FlyMode) { rowTime = RowDriveTime; } else { rowTime = OTFRowDriveTime; }

        rowTime += WellPureTime * Layout.GetCols(_CurrentFormat, _lay);
        // The whole row, drive time included, is scaled by ValuesPerWell.
        return (float)rowTime * ValuesPerWell;
      }
    }

    public override float ColTime
    {
      get
      {
        double colTime;
        if (!this.FlyMode) { colTime = ColDriveTime; } else { colTime = OTFColDriveTime; }

        colTime += WellPureTime * Layout.GetRows(_CurrentFormat, _lay);
        return (float)colTime * ValuesPerWell;
      }
    }

    private double WellPureTime
    {
      get
      {
        // Without fly mode: integration plus LED overhead, and each detection point adds 0.037,
        // e.g. X=3 gives 3×(integration+overhead+0.037). With fly mode: OTFWellTime, doubled when
        // there is more than one detection point.
        double temp = IntegrationTime;
        if (!this.FlyMode)
        {
          temp += LedExtraTime;
          if (_detectArea.X > 1)
          {
            temp = ((int)_detectArea.X) * (temp + 0.037);
          }
          else if (_detectArea.Y > 1)
          {
            temp = ((int)_detectArea.Y) * (temp + 0.037);
          }
        }
        else
        {
          temp = OTFWellTime;
          if (((int)_detectArea.X) * (int)_detectArea.Y > 1)
          {
            temp *= 2.0;
          }
        }
        return temp;
      }
    }

    private double LedExtraTime
    {
      get
      {
        // Counts 1 ms steps of integration time, capped at 100; e.g. 0.14 s is over the cap, so
        // 100 loop overheads plus PreMeasTime.
        int times = (int)((double)IntegrationTime / 0.001);
        if (times >= 100)
        {
          return 100 * LoopCountOverhead + PreMeasTime;
        }
        return times * LoopCountOverhead + PreMeasTime;
      }
    }

    public override FilterMeasureTech FilterTech
    {
      get { return FilterMeasureTech.Luminescence; }
    }

    protected override void RecalcKineticInterval()
    {
      if (this._lay == null)
      {
        return;
      }
      // Base margin of 2, plus the shaker's estimated time when shaking is on.
      int postTime = 2;

      if (Shaking.Duration > 0)
      {
        _instr.Shaker.Type = Shaking.Type;
        _instr.Shaker.Intensity = (ShakeIntensity)Shaking.Intensity.Value;
        _instr.Shaker.Duration = (int)Shaking.Duration;
        postTime += (int)this._instr.Shaker.EstimTime;
      }

      double val;

      // calculate value
      switch (this.ProcessMode)
      {


        case Apex.Extensibility.Interfaces.ProcModes.Row:
        default:
          val = this.RowTime * (this._lay.MaxRow - this._lay.MinRow + 1);
          val += postTime;
          break;

        case Apex.Extensibility.Interfaces.ProcModes.Column:
          val = this.ColTime * (this._lay.MaxCol - this._lay.MinCol + 1);
          val += postTime;
          break;

        case Apex.Extensibility.Interfaces.ProcModes.Plate:
          // Plate mode: the interval is the integration time but never less than
          // FastKineticMinInterval, and no shake time is added.
          if (this.IntegrationTime < Fluoro.FastKineticMinInterval)
          {
            val = Fluoro.FastKineticMinInterval;
          }
          else
          {
            val = (double)this.IntegrationTime;
          }
          break;
      }

      // take into account thaht a scan can not be longer than 65535 ms
      if (this.IsScan && (val > 65535))
      {
        val = 65535;
      }

      // round to entire values
      if (ProcessMode == ProcModes.Plate)
      {
        this.Kinetic.Interval.RefreshRange(val, 65535);
      }
      else
      {
        this.Kinetic.Interval.RefreshRange(Math.Ceiling(val), 65535);
      }
      if (this.Kinetic.NrCycles == 1)
      {
        // A single cycle fixes the interval at its minimum.
        this.Kinetic.Interval.Value = this.Kinetic.Interval.Min;
      }
    }
    protected override void OnFlyModeChanged(bool enabled)
    {
      base.OnFlyModeChanged(enabled);
      if (enabled)
      {
        // Fly mode hides integration time, since WellPureTime then uses OTFWellTime.
        IntegrationTime.ApplyAttribute(MethodAttributes.Hidden);
      }
      else
      {
        IntegrationTime.RemoveAttribute(MethodAttributes.Hidden);
      }
    }
  }
}
