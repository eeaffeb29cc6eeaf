/*
 * Absorbance scan detection method for the FluoroNG instrument. The constructor sets up kinetics,
 * with a cycle limit taken from the first cartridge, a 28×28 detection area and OD results. It
 * also creates a shake method whose changes trigger RecalcKineticInterval. Setting MeasType
 * rebuilds the parameter list around the cartridge's excitation wavelength and enables scanning
 * but not kinetics. GetCommands emits a single MEAS ABSASCAN command. The timing properties feed
 * RecalcKineticInterval, which sets the smallest allowed kinetic interval. TransformRawValue turns
 * a raw reading into OD×1000 against a dark value and two bright references interpolated by
 * measurement position.
 */
using System;
using System.Collections.Generic;


using GALRARIX.Nfc.Common;

using ResourceList = Nordanix.ResourceReader.Resources;

using Cartridges = Apex.Device.Cartridges;
using Interfaces = Apex.Extensibility.Interfaces;
using Apex.Extensibility.Data;
using Apex.Extensibility.Layouts;

namespace Apex.Device.Methods
{
  /// <summary>
  /// This is an absorbance detection method. 
  /// </summary>
  public class AbsScanMethodV2 : DetectionMethodV2
  {
    /// <summary>
    /// Measurement position for each data index; TransformRawValue indexes it by position, so it
    /// must cover every position passed there.
    /// </summary>
    private List<int> _measPos = new List<int>();
    /// <summary>
    /// Positions of the first and last bright reference readings; TransformRawValue interpolates
    /// between them.
    /// </summary>
    private int _firstBMeas = 0;
    private int _lastBMeas = 0;


    public AbsScanMethodV2(string name, FluoroNG instr)
      : this(name, instr, null, "")
    {
    }

    public AbsScanMethodV2(string name, FluoroNG instr, Cartridges.Cartridge[] dependingCartridges, string methodLabel)
      : base(name, instr, Interfaces.MeasureTypes.Absorbance, 
          new Kinetic(1, (dependingCartridges != null && dependingCartridges.Length > 0) ? (int)dependingCartridges[0].GetCustomParameterMaximum("KineticCycleMaximum", -1) : -1, 0, 65535),
          new DetectionAreaV2(), dependingCartridges, methodLabel)
    {

      // Replaces the empty area handed to the base with a 28×28 area tied to this method.
      _detectArea = new DetectionAreaV2(28, 28, this);
      _currResType = _allResTypes = Interfaces.ResultTypes.OD;
      _AllFormats |= Interfaces.PlateFormats.PCR384;
      _bCanShake = false; 
      // Shake settings can't be chosen here, but any change still triggers a recalculation of the
      // kinetic interval.
      _Shaking = new ShakeMethod(0, instr, new Apex.Extensibility.Device.ParameterChangedEventHandler(ShkParam_OnChange));
    }

    public List<int> MeasPositions
    {
      get { return _measPos; }
      set { _measPos = value; }
    }

    public int FirstBrightMeasPosition
    {
      get { return _firstBMeas; }
      set { _firstBMeas = value; }
    }
    
    public int LastBrightMeasPosition
    {
      get { return _lastBMeas; }
      set { _lastBMeas = value; }
    }

    /// <summary>
    /// The type prepares all parameters.
    /// </summary>
    public override Apex.Extensibility.Interfaces.MeasureTypes MeasType
    {
      set
      {
        base.MeasType = value;
        double wlMin;
        double wlMax;
        double wlInc;

        // With an instrument and a cartridge, min and max both equal the first excitation filter's
        // wavelength, so only that value is selectable; otherwise it is fixed at 680 with step 1.
        if ((_instr != null) && (dependCarts.Length > 0))
        {
          wlMin = dependCarts[0].ExFilters[0].Wavelength;
          wlMax = dependCarts[0].ExFilters[0].Wavelength;
          wlInc = dependCarts[0].ExFilters[0].Wavelength;
        }
        else
        {
          wlMin = 680;
          wlMax = 680;
          wlInc = 1;
        }

        Apex.Extensibility.Interfaces.MeasureTypes temp = this._CurrentType;
        
        var flyModeParam = new Apex.Extensibility.Device.MethodParameter("FlyMode",
          ResourceList.Text.GetText("MethodFlyModeDescr"), true, new object[] { true, false },
          Apex.Extensibility.Device.MethodAttributes.Hidden);
        // The whole array is replaced on every type change: excitation wavelength, filter carrier
        // (read-only, hidden), hidden fly mode defaulting to true, and fly-mode optimization
        // defaulting to "Speed".
        _params = new Apex.Extensibility.Device.MethodParameter[] 
        {
          new Apex.Extensibility.Device.MethodParameter("MethodExcitationWL", ResourceList.Text.GetText("MethodExcitationFilter"),
            680, wlMin, wlMax, wlInc),
          new Apex.Extensibility.Device.MethodParameter("FilterCarrier", ResourceList.Text.GetText("FilterCarrier"), 
            GetFilterCarrier(false), new object[] { GetFilterCarrier(true) },
            Apex.Extensibility.Device.MethodAttributes.ReadOnly | Apex.Extensibility.Device.MethodAttributes.Hidden),
          flyModeParam,
          new Apex.Extensibility.Device.MethodParameter("FlyModeOptimized", ResourceList.Text.GetText("MethodFlyModeOptimizedDescr"),
          "Speed", new object[] { "Performance", "Speed" })
        };

        // Plate, column and row modes; scanning is enabled and kinetics are not.
        _allmodes = Interfaces.ProcModes.Plate|Interfaces.ProcModes.Column|Interfaces.ProcModes.Row;
        _bCanKinetic = false;
        _bCanScan = true;
      }
    }

    public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
    {
      string[] mineCommands;
      // The command is built by joining fields in order, with a fixed literal block between the
      // coordinate parameters and the process-mode parameters, then fly mode, template and kinetic
      // ordinals, kinetic interval and result type.
      mineCommands = new string[] 
      {
        "MEAS ABSASCAN " + Instrument.GetCartridgeParams(this) + " " + FluoroNG.GetMeasureID(this) + " " +
        FluoroNG.GetFilterParams(this, _instr) + " " +
        Fluoro.GetCommandParameter(x, y, this._lay.Orientation, this.ProcessMode)
        + " 1 1 0 1 0 0 0 0 0 1 " + FluoroNG.GetCommandParameter(this.ProcessMode, _lay.Orientation, this) + " " + GetFlyModeParam() +
        " " + ordTempl + " " + ordKin + " " + Fluoro.GetKineticIntervalPar(this) + " " + FluoroNG.GetCommandParameter(ResultType) + InfoParameter
      };
      return mineCommands;
    }

    /// <summary>
    /// The layout was changed.
    /// </summary>
    public override void OnLabwareChanged(Interfaces.ILabware lbw)
    {
      // The plate format changes only for real labware, but the detection area is told about every
      // change, null included.
      if (lbw != null)
      {
        PlateFormat = Apex.LabwareLib.Labware.GetPlateFormat(lbw);        
      }
      _detectArea.OnLabwareChanged(lbw);
    }
    
    public override Apex.Extensibility.Interfaces.MeasureTech MeasTech
    {
      get { return Apex.Extensibility.Interfaces.MeasureTech.Absorbance; }
    }
    public override float InitTime 
    {
      get 
      {
        // 15.0126 when the AbsSpecWL340Min flag is set, 30 otherwise.
        return ((MeasType & Apex.Extensibility.Interfaces.MeasureTypes.AbsSpecWL340Min) != 0) ? 
          15.0126f : 
          30f;
      }
    }
    public override float WellTime
    {
      get
      {
        // 1.7 plus either the spectral-scan time or the kinetic time (interval+0.0187)×cycles;
        // e.g. interval 2, 5 cycles gives 1.7+10.0935 = 11.7935.
        double wellTime =  1.7;
        if (_detectArea.X > 1) // spectral scan
        {
          wellTime += WellPureTime;
        }
        else // Kinetic Scan
        {
          wellTime += ((double)this.Kinetic.Interval.Value + 0.0187) * (int)(this.Kinetic.NrCycles.Value);
        }
        return (float)wellTime;
      }
    }

    public override float RowTime
    {
      get
      {
        double rowTime;
        // Fly mode swaps in the on-the-fly drive time; the per-well part is the same either way.
        if (!this.FlyMode) { rowTime = RowDriveTime; } else { rowTime = OTFRowDriveTime; }

        rowTime += WellPureTime * Layout.GetCols(_CurrentFormat, _lay);
        return (float)rowTime;
      }
    }

    public override float ColTime
    {
      get
      {
        double colTime;
        if (!this.FlyMode) { colTime = ColDriveTime; } else { colTime = OTFColDriveTime; }

        colTime += WellPureTime * Layout.GetRows(_CurrentFormat, _lay);
        return (float)colTime;
      }
    }

    private double WellPureTime
    {
      get
      {
        // OTFWellTime plus 47.8 ms for each point along X, or along Y when X is not above 1; e.g.
        // X=28 adds 1.3384.
        double temp = OTFWellTime;
        if (_detectArea.X > 1)
        {
          temp += ((int)_detectArea.X) * 47.8 / 1000; //+47.8 ms measure again
        }
        else if (_detectArea.Y > 1)
        {
          temp += ((int)_detectArea.Y) * 47.8 / 1000; //+47.8 ms measure again
        }
        return temp;
      }
    }

    protected double OTFDualWellTime
    {
      get
      {
        // Looks up a custom parameter whose name combines the FlyModeOptimized value and the
        // current format; if there is none, 1 is used.
        var timeParameter = GetCustomParameter(
          string.Format("OTFDual{0}WellTime{1}", FlyModeOptimized.Value.ToString(), _CurrentFormat), null);

        if (timeParameter != null)
        {
          return (double)timeParameter;
        }
        return 1;
      }
    }

    public override Apex.Device.Filters.FilterMeasureTech FilterTech
    {
      get { return Apex.Device.Filters.FilterMeasureTech.Absorbance; }
    }

    protected void ShkParam_OnChange()
    {
      RecalcKineticInterval();
    }
    protected override void RecalcKineticInterval()
    {
      // Without a layout there is no row or column count, so the interval range is left unchanged.
      if (_lay == null)
      {
        return;
      }
      int postTime = 0;

      // A positive shake duration configures the instrument shaker and adds its estimated time
      // after each pass.
      if (this.Shaking.Duration > 0)
      {
        this._instr.Shaker.Type = this.Shaking.Type;
        this._instr.Shaker.Intensity = (Apex.Extensibility.Interfaces.ShakeIntensity)this.Shaking.Intensity.Value;
        this._instr.Shaker.Duration = (int)this.Shaking.Duration;
        postTime = (int)this._instr.Shaker.EstimTime;
      }

      double val;
      switch (this.ProcessMode)
      {
        case Apex.Extensibility.Interfaces.ProcModes.Row:
        default:
          // Row mode: row time × rows in the layout span + shake time; e.g. rows 1–8 at 3 each
          // plus 5 gives 29. Plate mode uses only WellPureTime, without shaking.
          val = this.RowTime * (this._lay.MaxRow - this._lay.MinRow + 1) + postTime;
          break;

        case Apex.Extensibility.Interfaces.ProcModes.Column:
          val = this.ColTime * (this._lay.MaxCol - this._lay.MinCol + 1) + postTime;
          break;

        case Apex.Extensibility.Interfaces.ProcModes.Plate:
          val = this.WellPureTime;
          break;
      }
      // A scan interval is capped at 65535.
      if (this.IsScan && (val > 65535))
      {
        val = 65535;
      }

      // The minimum is rounded up to a whole value; with a single cycle the interval is fixed at
      // that minimum.
      this.Kinetic.Interval.RefreshRange(Math.Ceiling(val), 65535);
      if (this.Kinetic.NrCycles == 1)
      {
        this.Kinetic.Interval.Value = this.Kinetic.Interval.Min;
      }
    }

    protected override void OnFlyModeChanged(bool enabled)
    {
    }

    public override int ValuesPerWell
    {
      get { return 1; }
    }

    #region transform methods
    internal WellStatus TransformRawValue(out double d, string dataValue, int position, double dark, double bright1, double bright2)
    {
      // double.Parse follows the current culture.
      d = double.Parse(dataValue);
      // A reading at or below dark is reported as overflow with 4500.
      if (d <= dark)
      {
        d = 4500;
        return WellStatus.Overflow;
      }

      // evaluate value based on bright values
      if ((d > bright1) && (d > bright2))
      {
        d = 0;
        return WellStatus.OK;
      }

      // Linear interpolation of the bright reference: bright1 1000 at position 0, bright2 900 at
      // position 10 and a measurement position of 5 give 1000-(-5×100)/(-10) = 950.
      double denoi = bright1 - (FirstBrightMeasPosition - _measPos[position]) * (bright1 - bright2) / ((FirstBrightMeasPosition - LastBrightMeasPosition));
      
      // OD×1000 = log10((reference-dark)/(reading-dark))×1000, rounded to 0.1; dark 100, reference
      // 950 and reading 185 give log10(10)×1000 = 1000.
      d = System.Math.Round(System.Math.Log10(1 / ((d - dark) / (denoi - dark))) * 1000, 1);
      
      // Results at or above 4500 are capped as overflow; negative results, from readings above the
      // reference, are clamped to 0.
      if (d >= 4500)
      {
        d = 4500;
        return WellStatus.Overflow;
      }

      if (d < 0)
      {
        d = 0;
      }
      return WellStatus.OK;
    }
  
    #endregion
  }
}
