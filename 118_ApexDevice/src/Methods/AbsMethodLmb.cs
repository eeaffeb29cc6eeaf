/*
 * Absorbance method for this reader type, built on AbsMethodV2, that adjusts how flash counts are
 * chosen, how time is estimated and how optimized parameters are applied. SetLWOptimizationParams
 * reads a flash count from a space-separated string. It turns fly mode on, writes that count into
 * the first cartridge's SpeedReadFlashCount and saves the old count in mTempFlashParameter. The
 * next GetCommands builds its commands with the optimized count and then writes the saved count
 * back, so the override lasts for one command set. WellPureTime turns flashes and flash frequency
 * into a per-well time, which RowTime, ColTime and the scan WellTime build on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;


using GALRARIX.Nfc.Common;

using ResourceList = Nordanix.ResourceReader.Resources;
using Interfaces = Apex.Extensibility.Interfaces;
using Cartridges = Apex.Device.Cartridges;
using Apex.Extensibility.Device;
using Apex.Device.Filters;
using Apex.LabwareLib;
using Apex.Extensibility.Layouts;
using Apex.Extensibility.Data;

namespace Apex.Device.Methods
{
  public class AbsMethodLmb : AbsMethodV2
  {
    private bool mSpeedRead;
    /// <summary>
    /// Cartridge SpeedReadFlashCount value saved by SetLWOptimizationParams before it is
    /// overridden; zero means GetCommands has nothing to restore.
    /// </summary>
    private int mTempFlashParameter;
    private readonly LmbParameterList mLmbParameterList = new LmbParameterList();
    /// <summary>
    /// Time charged for each wavelength setting in KineticAddCycleInitTime.
    /// </summary>
    private const double SetWavelengthTime = 3.8f;

    public AbsMethodLmb(string name, FluoroNG instr, Cartridges.Cartridge[] dependingCartridges, string methodLabel) : base(name, instr, dependingCartridges, methodLabel)
    {
      StandardInitTime = 3.5f;
    }

    public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
    {
      // The base builds the commands while the optimized flash count is still in place; only after
      // that is the saved count put back.
      string[] ret = base.GetCommands(x, y, ordTempl, ordKin);
      if (mTempFlashParameter > 0 && 
        DependingCartridges[0].GetCustomParameter("SpeedReadFlashCount").IsValueLegal(mTempFlashParameter))
      {
        DependingCartridges[0].GetCustomParameter("SpeedReadFlashCount").Value = mTempFlashParameter;
      }
      // Cleared so a later GetCommands without a new optimization restores nothing.
      mTempFlashParameter = 0;
      return ret;
    }

    public override WellStatus JudgeValue(ref double d)
    {
      WellStatus ret = base.JudgeValue(ref d);
      // Overflowing readings are reported as 4, and the status stays Overflow.
      if (ret == WellStatus.Overflow)
      {
        d = 4;
      }
      return ret;
    }

    public override Apex.Extensibility.Interfaces.MeasureTypes MeasType
    {
      set
      {
        // Keeps the FlyMode parameter from before the base setter runs, then copies its value onto
        // FlyMode afterwards, so the fly-mode choice survives a change of measurement type.
        var speedRead = FlyMode;
        base.MeasType = value;
        FlyMode.Value = speedRead.Value;
      }
    }

    public override void SetLWOptimizationParams(string parameters)
    {
      base.SetLWOptimizationParams(parameters);
      // Null, empty or "65535"-prefixed input means no optimization; the base has still processed
      // the string.
      if ((parameters == null) || (parameters == string.Empty) || parameters.StartsWith("65535")) { return; }

      try
      {
        // Saved first so GetCommands can restore it; if parsing below throws, this saved value is
        // already set.
        mTempFlashParameter = (int)DependingCartridges[0].GetCustomParameter("SpeedReadFlashCount");
        var optimized = parameters.Split(' ');
        // The fifth token (index 4) is the flash count, e.g. "a b c d 8" gives 8; fewer tokens or
        // a non-number throws and is caught below.
        var flyMode = int.Parse(optimized[4]);

        if (FlyMode.IsValueLegal(true)) { FlyMode.Value = true; }
        if (DependingCartridges[0].GetCustomParameter("SpeedReadFlashCount").IsValueLegal(flyMode))
        {
          DependingCartridges[0].GetCustomParameter("SpeedReadFlashCount").Value = flyMode;
        }
      }
      catch (Exception e)
      {
        // Failures are only traced; no exception leaves this method.
        Trace.WriteLine("DetectionMethodV2::SetLWOptimizationParams: Cannot Set Optimized Parameter: " +
          parameters + " " + e.Message);
      }
    }

    protected override string GetFlashCount
    {
      // Invariant culture keeps the number free of locale formatting in the command text.
      get { return GetNumberOfFlashes().ToString(CultureInfo.InvariantCulture); }
    }

    private int GetNumberOfFlashes()
    {
      Apex.Extensibility.Device.MethodParameter flashCountParameter = null;

      // In fly mode the speed-read count is used, with a supplied default parameter of 6 in 1–10;
      // otherwise the normal-read count is used, with a default of 20 in 10–30.
      if (FlyMode)
      {
        flashCountParameter = GetCustomParameter(
          "SpeedReadFlashCount", 
          new MethodParameter(
            "SpeedReadFlashCount", 
            "SpeedReadFlashCount", 6, 1, 10, 1));
      }
      else
      {
        flashCountParameter = GetCustomParameter(
          "NormalReadFlashCount", 
          new MethodParameter(
            "NormalReadFlashCount", 
            "NormalReadFlashCount", 20, 10, 30, 1));
      }

      // If the lookup yields nothing, one flash is assumed.
      if(flashCountParameter == null)
      {
        return 1;
      }
      return (int)flashCountParameter;
    }

    private double GetFlashFrequence()
    {
      // Flash frequency, with a default of 60 within 1–200; it divides the flash count in
      // WellPureTime.
      var parameter = GetCustomParameter(
        "FlashFrequence", 
        new MethodParameter(
          "FlashFrequence", 
          "FlashFrequence",
          60, 
          1, 
          200,
          1));

      return parameter.ToDouble();
    }

    protected override string CommandFilterParameters
    {
      get
      {
        // Adds bandwidth parameters to the base filter command text through the shared
        // mLmbParameterList.
        return mLmbParameterList.AddBandwithParametersToFiltersCommand(base.CommandFilterParameters, this, null);
      }
    }

    protected override void SetCorrectOTFParam()
    {
    }

    #region simulation members

    public Apex.Extensibility.Device.MethodParameter StartExcitation
    {
      get { return new MethodParameter("", "", 1, 1, 1, 1); }
    }

    public Apex.Extensibility.Device.MethodParameter EndExcitation
    {
      get { return new MethodParameter("", "", 1, 1, 1, 1); }
    }

    public Apex.Extensibility.Device.MethodParameter StartEmission
    {
      get 
      {
        // During a wavelength scan, emission start, end and increment come from Parameters slots
        // 5, 6 and 4; otherwise each returns a constant parameter of 1.
        if (IsWavelengthScan)
        {
          return Parameters[5];
        }
        return new MethodParameter("", "", 1, 1, 1, 1);      
      }
    }

    public Apex.Extensibility.Device.MethodParameter EndEmission
    {
      get 
      {
        if (IsWavelengthScan)
        {
          return Parameters[6];
        }
        return new MethodParameter("", "", 1, 1, 1, 1);      
      }
    }

    public Apex.Extensibility.Device.MethodParameter ExcitationIncrement
    {
      get { return new MethodParameter("", "", 1, 1, 1, 1); }
    }

    public Apex.Extensibility.Device.MethodParameter EmissionIncrement
    {
      get 
      {
        if (IsWavelengthScan)
        {
          return Parameters[4];
        }
        return new MethodParameter("", "", 1, 1, 1, 1);      
      }
    }

    public int[] ExcitationPoints
    {
      get { return new[] { 1 }; }
    }

    public int[] EmissionPoints
    {
      get
      {
        // Turns labels such as "520 nm" into 520; a label that still isn't a number after removing
        // " nm" throws FormatException.
        var tmp = NamesForValues;
        var emOut = new List<int>(tmp.Length);
        foreach (string value in tmp)
        {
          emOut.Add(int.Parse(value.Replace(" nm", "")));
        }
        return emOut.ToArray();
      }
    }

    #endregion
    
    public bool IsMultichromatic
    {
      get { return (MeasType & Interfaces.MeasureTypes.Multichromatic) != 0; }
    }

    public override float RowTime
    {
      get
      {
        // Drive time plus the per-well time for every column of the format; in multichromatic mode
        // the whole row, drive included, is multiplied by ValuesPerWell. Example: drive 2, well
        // 0.11, 12 columns gives 3.32, or 6.64 for two values.
        double rowTime = RowDriveTime;
        rowTime += WellPureTime * Layout.GetCols(_CurrentFormat, _lay);
        if ((MeasType & Interfaces.MeasureTypes.Multichromatic) != 0)
        {
          rowTime *= ValuesPerWell;
        }
        return (float) rowTime;
      }
    }
    
    public override float ColTime
    {
      get
      {
        double colTime = ColDriveTime;
        colTime += WellPureTime * Layout.GetRows(_CurrentFormat, _lay);
        if ((MeasType & Interfaces.MeasureTypes.Multichromatic) != 0)
        {
          colTime *= ValuesPerWell;
        }
        return (float) colTime;
      }
    }

    private double WellPureTime
    {
      get
      {
        // Flashes divided by frequency plus 10%, e.g. 20/60×1.1 ≈ 0.367; it is multiplied by the
        // truncated detection-area X, or by Y only when X is not above 1.
        double temp = GetNumberOfFlashes() / GetFlashFrequence() * 1.1;
        if (_detectArea.X > 1)
        {
          temp *= (int)_detectArea.X;
        }
        else if (_detectArea.Y > 1)
        {
          temp *= (int)_detectArea.Y;
        }
        return temp;
      }
    }
    
    public override float WellTime
    {
      get
      {
        // Scans add 1 to the pure well time; other reads keep the base estimate.
        if (IsScan) {return (float)WellPureTime + 1; }
        return base.WellTime;        
      }
    }

    public override double KineticAddCycleInitTime
    {
      // One wavelength setting per value in a multichromatic read, e.g. 3 values give 3×3.8 ≈
      // 11.4.
      get { return ((IsMultiChromatic) ? ValuesPerWell : 1) * SetWavelengthTime; }
    }

    protected override void OnFlyModeChanged(bool enabled)
    {
      // Fly mode changes the flash count and so the row and column times, so the kinetic interval
      // is recalculated.
      RecalcKineticInterval();
    }
  }
}
