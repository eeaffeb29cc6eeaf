using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Extensibility.Data;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using static Nordanix.ResourceReader.Resources;

namespace Apex.Device.Methods
{
    /// <summary>
    /// Abstract classes tha implements the detection method interface.
    /// </summary>
    /// <ingroup>NordanixDevice</ingroup>
    public abstract class DetectionMethodV2 : DetectMethodBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of method</param>
        /// <param name="instr">Fluoro instrument</param>
        /// <param name="allTypes">Method measure type</param>        
        /// <param name="kinetic">Kinetic parameters</param>
        /// <param name="detect">Detection area paramters</param>
        public DetectionMethodV2(string name, FluoroNG instr, MeasureTypes allTypes, Kinetic kinetic,
            DetectionArea detect, Cartridge[] dependingCartridges, string methodLabel)
            :
            base(null, name, allTypes, kinetic, detect, instr)
        {
            dependCarts = dependingCartridges;
            this.label = methodLabel;            
            // Only the first cartridge decides the plate formats. PlateFormats.None, or no
            // cartridge at all, keeps the formats set by the base class.
            if (this.dependCarts != null && this.dependCarts.Length > 0 && this.dependCarts[0].PlateFormats != PlateFormats.None)
            {
                _AllFormats = this.dependCarts[0].PlateFormats;
            }                        
        }

        /// <summary>
        /// Called to set the optimized LW parameter.
        /// </summary>
        /// <param name="parameters"></param>
        public override void SetLWOptimizationParams(string parameters)
        {
            // set default paramtere, if optimized completely not set
            if (parameters == null || parameters == string.Empty || parameters.StartsWith(ushort.MaxValue.ToString()))
            {
                // An empty, null or unset string (one starting with 65535, the ushort maximum) is
                // replaced by a default set. TRF gets a shorter integration field than every other
                // technique.
                switch (MeasTech)
                {
                    case MeasureTech.TimeResolvedFluorescence:
                        parameters = "100 10 890 0 40 10 0"; break;
                    default:
                        parameters = "100 10 50000 0 40 10 0"; break;
                }
            }

            // Any parse failure or missing field (fewer than six entries) leaves every parameter
            // as it was, with nothing logged. Only failures while assigning a single parameter are
            // traced below.
            try
            {
                string[] param = parameters.Split(' ');

                // The optimisation string is space separated in microseconds: field 0 is LED time,
                // 1 idle time, 2 integration time, 4 number of pulses, 5 pulse delay. Field 3 and
                // any field after 5 are not read. Times are divided by 1,000,000 to get seconds,
                // so "100 10 890" gives 0.0001 s, 0.00001 s and 0.00089 s.
                double ledTime = (double.Parse(param[0]) / 1000000.0);
                double idleTime = (double.Parse(param[1]) / 1000000.0);
                double intDuration = (double.Parse(param[2]) / 1000000.0);
                // int.Parse is used for the pulse count, so a decimal such as "40.5" throws here.
                // The outer catch then swallows it and no parameter is changed.
                int nrOfPulses = (int.Parse(param[4]));
                double pulseDelayTime = (double.Parse(param[5]) / 1000000.0);

                // Disable Fly Mode.
                foreach (MethodParameter par in this.Parameters)
                    if (par.Name == "FlyMode")
                        par.Value = false;

                // Fly mode is switched off before the timing values are written, so the optimised
                // timings always apply to a non-fly-mode measurement.
                foreach (MethodParameter par in this.Parameters)
                {
                    try
                    {
                        // -10.0 is a sentinel meaning "this parameter is not an optimisation
                        // target". A real value of exactly -10.0 would also be skipped.
                        double d = -10.0;
                        if (par.Name == "LedTime")
                            d = ledTime;
                        if (par.Name == "NrOfPulses")
                            d = nrOfPulses;
                        if (par.Name == "PulseDelay")
                            d = pulseDelayTime;
                        // StartsWith is used so that every numbered variant of these names (one
                        // per channel) gets the same value. Note the parameter name is spelled
                        // "Deley2MeasTime" and must match exactly.
                        if (par.Name.StartsWith("Deley2MeasTime"))
                            d = idleTime;
                        if (par.Name.StartsWith("IntegrationTime"))
                            d = intDuration;
                        if (d != -10.0)
                        {
                            // Values are clamped into the parameter's own range rather than
                            // rejected. A pulse count of 500 with Max 100 becomes 100.
                            if (d < par.Min) d = par.Min;
                            if (d > par.Max) d = par.Max;
                            par.Value = d;
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(String.Format("DetectionMethodV2::SetLWOptimizationParams: Cannot Set Optimized Parameter: {0} {1}",
                            parameters, e.Message));
                    }
                }
            }
            catch
            { 
            }
        }

        /// <summary>
        /// After adding kinetic cycle, this time is to be added to kinetic interval
        /// </summary>
        public override double KineticAddInitTime
        {
            // One second is added to each kinetic interval after a cycle is added.
            get { return 1.0; }
        }

        /// <summary>
        /// Gets the names of selected carriers as string.
        /// </summary>
        public override string FilterCarriers
        {
            get
            {
                if (dependCarts == null || dependCarts.Length == 0) return "n/a";
                else return dependCarts[0].Name;
            }
        }

        internal FilterChannels UsedChannel
        {
            get
            {
                if (dependCarts == null ||
                        dependCarts.Length == 0 || label == "")
                {
                    // With no cartridge or no label, one channel is assumed: Channel1.
                    return FilterChannels.Channel1;
                }
                else
                {
                    return dependCarts[0].GetFilterSet(label).UsedChannel;
                }
            }
        }

        internal int NrOfChannels
        {
            get
            {
                if (dependCarts == null ||
                        dependCarts.Length == 0 || label == "")
                {
                    return 1;
                }
                else
                {
                    return dependCarts[0].NrOfChannels;
                }
            }
        }

        internal virtual String InfoParameter
        {
            get
            {
                return (((FluoroNG)_instr).V2Config.ReadDiagnostic ? " INFO" : "");
            }
        }
        /// <summary>
        /// Gets the legal ex und em filter params of current filter carrier(s).
        /// </summary>
        protected void GetLegalFilterParams(out string[] ex, out string[] em)
        {
            if (dependCarts != null && dependCarts.Length != 0)
            {
                if (this.Label == "")
                {
                    // The unlabelled single-detector path uses the simple filter format, while the
                    // dual-detector overloads use GetFilterArray with true.
                    ex = dependCarts[0].ExFilters.GetFilterArraySimpleFormat(MeasFilter.GetTech4Tech(this.MeasTech));
                    em = dependCarts[0].EmFilters.GetFilterArraySimpleFormat(MeasFilter.GetTech4Tech(this.MeasTech));
                }
                else
                {
                    ex = dependCarts[0].GetFilterSet(Label).GetFilters(FilterType.Excitation);
                    em = dependCarts[0].GetFilterSet(Label).GetFilters(FilterType.Emission);                    
                }
            }
            else
            {                
                if (_instr != null)
                {
                    ((FluoroNG)_instr).GetFilterArrays(this.MeasTech, out ex, out em);
                }
                else
                {
                    // Without an instrument or cartridges, both outputs share one empty array.
                    em = ex = new string[0];
                }
            }
        }

        /// <summary>
        /// Gets the legal ex und em filter params for double emission detector of current filter carrier(s).
        /// </summary>
        protected void GetLegalFilterParams(out string[] ex, out string[] em1, out string[] em2)
        {
            if (_instr != null)
            {
                if (dependCarts == null || dependCarts.Length == 0)
                {
                    ((FluoroNG)_instr).GetFilterArrays(this.MeasTech, out ex, out em1);
                    em2 = em1;
                }
                else
                {
                    if (Label == "")
                    {
                        ex = dependCarts[0].ExFilters.GetFilterArray(MeasFilter.GetTech4Tech(this.MeasTech),true);
                        em1 = em2 = dependCarts[0].EmFilters.GetFilterArray(MeasFilter.GetTech4Tech(this.MeasTech), true);
                    }
                    else
                    {
                        ex = dependCarts[0].GetFilterSet(Label).GetFilters(FilterType.Excitation);
                        string[] ems = dependCarts[0].GetFilterSet(Label).GetFilters(FilterType.Emission);
                        // With a filter label, the set must hold at least two emission filters:
                        // the first goes to detector 1 and the second to detector 2.
                        em1 = new string[] { ems[0] };
                        em2 = new string[] { ems[1] };
                    }
                }
            }
            else
            {
                em1 = ex = em2 = new string[0];
            }
        }

        /// <summary>
        /// Gets the legal ex und em filter params for single emission detector in dual ex version.
        /// </summary>
        protected void GetLegalFilterParams(out string[] ex1, out string[] ex2, out string[] em1, out string[] em2)
        {           
            if (_instr != null)
            {
                if (dependCarts == null || dependCarts.Length == 0)
                {
                    ((FluoroNG)_instr).GetFilterArrays(this.MeasTech, out ex1, out em1);
                    ex2 = ex1; em2 = em1;
                }
                else if (Label == "")
                {
                    ex1 = ex2 = dependCarts[0].ExFilters.GetFilterArray(MeasFilter.GetTech4Tech(this.MeasTech), true);
                    em1 = em2 = dependCarts[0].EmFilters.GetFilterArray(MeasFilter.GetTech4Tech(this.MeasTech), true);
                }
                else
                {
                    string[] exs = dependCarts[0].GetFilterSet(Label).GetFilters(FilterType.Excitation);
                    string[] ems = dependCarts[0].GetFilterSet(Label).GetFilters(FilterType.Emission);
                    // The dual-excitation variant needs two excitation and two emission entries in
                    // the labelled set, otherwise indexing throws.
                    ex1 = new string[] {exs[0]}; ex2 = new string[] { exs[1] };
                    em1 = new string[] { ems[0] }; em2 = new string[] { ems[1] };

                }
            }
            else
            {
                ex1 = ex2 = em1 = em2 = new string[0];
            }
        }
        /// <summary>
        /// Represents the depending cartridges.
        /// </summary>
        internal Cartridge[] DependingCartridges
        {
            get { return dependCarts; }
        }

        /// <summary>
        /// Returns the first carrier in the depending carrier list.
        /// </summary>
        public Cartridge MainCartridge
        {
            get
            {
                if (dependCarts == null || dependCarts.Length == 0)
                    return null;
                else
                    return dependCarts[0];
            }
        }

        /// <summary>
        /// Builds up the full commad code for selcted filter carriers
        /// </summary>
        /// <param name="withWildcard"></param>
        /// <returns></returns>
        protected string GetFilterCarrier(bool withWildcard)
        {
            if (_instr != null &&
                 dependCarts != null && dependCarts.Length > 0)
            {
                if (withWildcard)
                {
                    // The wildcard form uses the short coded name with "*" and is offered as the
                    // only option of the FilterCarrier parameter. The long coded name is its
                    // value.
                    return dependCarts[0].ShortCodedName + "*";
                }
                else
                {
                    return dependCarts[0].LongCodedName;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Method to create the parameter list. Adds 3 parameters at the end.
        /// </summary>
        /// <param name="list">array of params</param>
        protected void CreateParametersList(params MethodParameter[] list)
        {
            // Three slots are reserved after the caller's parameters: FilterCarrier, FlyMode and
            // FlyModeOptimized, in that order. The last one uses i without incrementing it, so the
            // array is exactly full.
            this._params = new MethodParameter[list.Length + 3];
            list.CopyTo(_params, 0);
            int i = list.Length;

            // set filter parameter with options filled based on selected 
            // combination (only carriers with given em and ex will appear)
            _params[i++] = new MethodParameter(
                "FilterCarrier",
                Text.GetText("FilterCarrier"),
                GetFilterCarrier(false),
                new[] { GetFilterCarrier(true) },
                MethodAttributes.ProtocolEditable | MethodAttributes.Hidden);

			// add fly mode
            string currTxt;
            // TRF and the polarisation techniques use a different fly-mode description text. The
            // parameter itself is the same.
            if(MeasTech == MeasureTech.TimeResolvedFluorescence || MeasTech == MeasureTech.FluorescencePolarization)
            {
				currTxt = "MethodTRFFlyModeDescr";
            }
            else
            {
				currTxt = "MethodFlyModeDescr";
            }
			// addd fly mode
            _params[i++] = new MethodParameter("FlyMode",
                    Text.GetText(currTxt),
                    false,
                    new object[] { true, false },
                    new ParameterChangedEventHandler(FlyModeParam_OnChange),
                    MethodAttributes.Restricted);

			// addd fly mode optimized for
			_params[i] = new MethodParameter("FlyModeOptimized",
                   Text.GetText("MethodFlyModeOptimizedDescr"),
                   "Performance",
                   new object[] { "Performance", "Speed" },
                   new ParameterChangedEventHandler(FlyModeOptimParam_OnChange),
                   MethodAttributes.ProtocolEditable);
        }
        /// <summary>
        /// Called if Fly mode parameter is changed. 
        /// </summary>
        protected void FlyModeParam_OnChange()
        {
            OnFlyModeChanged((bool)this.FlyMode);
        }
        /// <summary>
        /// Called if FlyModeOptimized parameter is changed. 
        /// </summary>
        protected void FlyModeOptimParam_OnChange()
        {
            OnFlyModeOptimizedChanged(this.FlyModeOptimized.Value.ToString());
        }
        /// <summary>
        /// devived class may create a list of depending params
        /// </summary>
        /// <param name="optimizedFor"></param>
        protected virtual void OnFlyModeOptimizedChanged(string optimizedFor)
        {
        }

        /// <summary>
        /// devived class may create a list of depending params
        /// </summary>
        /// <param name="enabled"></param>
        protected virtual void OnFlyModeChanged(bool enabled)
        {
            // FlyModeOptimized is editable only while fly mode is off. Turning fly mode on removes
            // the editable attribute.
            if (enabled)
            {
                this.FlyModeOptimized.RemoveAttribute(MethodAttributes.ProtocolEditable);
            }
            else
            {
                this.FlyModeOptimized.ApplyAttribute(MethodAttributes.ProtocolEditable);
            }
        }
        /// <summary>
        /// Devived class may hanlde this method, if depending parameters has changed. 
        /// </summary>
        protected virtual void SetCorrectOTFParam()
        {
        }

        /// <summary>
        /// Gets OTF parameter Speed / Performance
        /// </summary>
        protected MethodParameter FlyModeOptimized
        {
            get
            {
                // _params is not checked for null here, unlike in FlyMode.
                foreach (MethodParameter p in this._params)
                {
                    if (p.Name.Equals("FlyModeOptimized"))
                    {
                        return p;
                    }
                }
                // Without a stored parameter, a new default is returned each time, so changes to
                // it are lost. Its option order differs from the one created in
                // CreateParametersList.
                return new MethodParameter(
                      "FlyModeOptimized",
                      Text.GetText("MethodFlyModeOptimizedDescr"),
                      "Performance",
                      new object[] { "Speed", "Performance" },
                      MethodAttributes.ProtocolEditable);
            }
        }

        /// <summary>
        /// Gets fly mode param
        /// </summary>
        protected MethodParameter FlyMode
        {
            get
            {
                if (this._params != null)
                {
                    foreach (MethodParameter p in this._params)
                    {
                        if (p.Name.Equals("FlyMode"))
                        {
                            return p;
                        }
                    }
                }
                // The fallback fly mode is false and allows only false, so GetFlyModeParam yields
                // "0" when no parameter list exists.
                return new MethodParameter(
                    "FlyMode",
                    Text.GetText("MethodFlyModeDescr"),
                    false,
                    new object[] { false },
                    MethodAttributes.ProtocolEditable);
            }
        }

        /// <summary>
        /// Gets fly mode param commad code
        /// </summary>
        protected string GetFlyModeParam()
        {
            MethodParameter flyMode = this.FlyMode;
            MethodParameter flyModeOpt = this.FlyModeOptimized;
            if (flyMode != null && (bool)flyMode)
            {
                // "1" is sent only when fly mode is on and optimised for Speed. "0" is sent in
                // every other case.
                if (flyModeOpt != null && flyModeOpt.Value.ToString() == "Speed")
                    return "1";
                else return "0";
            }
            return "0";
        }
        /// <summary>
        /// Called if layout changes.
        /// </summary>
        public override void OnLayoutChanged(ILayout lyt)
        {
            if (lyt != null)
                _lay = lyt;
            // If a null layout is passed and none was stored before, _lay is null and this line
            // throws before the null check further down is reached.
            this.ProcessMode = _lay.MeasurementDirection;
            if ((this.MeasType & MeasureTypes.Kinetic) != 0)
            {
                switch (this.ProcessMode)
                {
                    case ProcModes.Well:
                    case ProcModes.Row:
                        // In kinetic mode the detection area is folded onto the scan axis:
                        // scanning by rows keeps one row, scanning by columns keeps one column. An
                        // area of 1 x 4 by rows becomes 4 x 1.
                        if ((int)this.DetectionArea.Y > 1)
                        {
                            this.DetectionArea.X.Value = this.DetectionArea.Y.Value;
                            this.DetectionArea.Y.Value = 1;
                        }
                        break;
                    case ProcModes.Column:
                        if ((int)this.DetectionArea.X > 1)
                        {
                            this.DetectionArea.Y.Value = this.DetectionArea.X.Value;
                            this.DetectionArea.X.Value = 1;
                        }
                        break;
                }
            }

            // RecalcKineticInterval runs only after the process mode and the detection area have
            // been updated, because the interval depends on both.
            if (this._lay == null)
                return;

            RecalcKineticInterval();
        }

        /// <summary>
        /// Called if labware changes
        /// </summary>
        public override void OnLabwareChanged(Apex.Extensibility.Interfaces.ILabware lbw)
        {
            base.OnLabwareChanged(lbw);
            _detectArea.OnLabwareChanged(lbw);

            // Only scans in fly mode take the resolution and points per well from the cartridge's
            // per-format custom parameters. Their names are built from the plate format without
            // "P", for example OTFScan96WellRes.
            if ((bool)FlyMode && IsScan)
            {
                // set the custom res, and max. well points.
                MethodParameter res = null;
                try
                {
                    string format = PlateFormat.ToString().Replace("P", "");
                    res = this.GetCustomParameter(string.Format("OTFScan{0}WellRes", format), null);
                    if (res == null)
                    {
                        // When the cartridge has no resolution entry, a temporary parameter pins
                        // the range to the current X resolution, so the value stays as it is.
                        res = new MethodParameter("temp", "", _detectArea.XRes.Value, (double)_detectArea.XRes, (double)_detectArea.XRes, 1);
                    }
                    _detectArea.XRes.Value = res.Value; _detectArea.XRes.RefreshRange(res.Min, res.Max);
                    _detectArea.YRes.Value = res.Value; _detectArea.YRes.RefreshRange(res.Min, res.Max);

                    res = this.GetCustomParameter(string.Format("OTFScan{0}WellPts", format), new MethodParameter("temp", "", 1, 1, 1, 1));
                    // The range is refreshed before the value is assigned, so the new value is
                    // checked against the new limits.
                    _detectArea.X.RefreshRange(res.Min, res.Max);
                    _detectArea.Y.RefreshRange(res.Min, res.Max);
                    _detectArea.X.Value = res.Value;
                    _detectArea.Y.Value = res.Value;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("DetectionMethodV2::OnLabwareChanged() error on setting scan OTF parameters: " + ex.Message);
                    // On failure the well points are limited to a single point, while the
                    // resolution stays as it was.
                    _detectArea.X.RefreshRange(1, 1);
                    _detectArea.Y.RefreshRange(1, 1);
                }

            }
        }

        /// <summary>
        /// Gets for OTF parameters.
        /// </summary>
        public MethodParameter GetCustomParameter(string paramName, MethodParameter defaultParam = null)
        {
            // Any failure, including an empty or null cartridge array, falls back to defaultParam.
            // This returns null when the caller passes null.
            try
            {
                MethodParameter res = dependCarts[0].GetCustomParameter(paramName);
                if (res != null)
                    return res;
            }
            catch
            {
            }
            return defaultParam;
        }

        /// <summary>
        /// Makes judgment on value.
        /// </summary>    
		/// <param name="d">Raw value returned from LWs.</param>
        public override WellStatus JudgeValue(ref double d)
        {
            // Negative raw values are status codes, not readings. -3 means above the linear range
            // and leaves d unchanged. Any other negative value is below range: absorbance reports
            // 3.5 instead, and every other technique reports NaN.
            if (d < 0)
            {
                if (d == -3) // out of linear range
                    return WellStatus.Overflow;
                if (this.MeasTech == MeasureTech.Absorbance)
                    d = 3.5;
                else
                    d = Double.NaN;
                return WellStatus.Underflow;
            }
            return WellStatus.OK;
        }

        /// <summary>
        /// Returns a string formatted as textblock, which describes all important settings lile filter name etc. in a human readable way. 
        /// Editable parameters are not created.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (MethodParameter par in _params)
            {
                // Only parameters that are both visible and not protocol-editable are listed.
                // Booleans appear only when true, as "Enabled".
                if (!par.Hidden &&
                    (!par.ProtocolEditable
                    ))
                {
                    string parValue = string.Empty;
                    if (par.Value is bool)
                    {
                        if (par.Value.ToString().ToLower() == bool.TrueString.ToLower())
                            parValue = Text.GetText("Enabled");
                    }
                    else
                        if (par.Name.ToLower().Contains("time") || par.Name.ToLower().Contains("delay"))
                        {
                            // Values are in seconds and shown in the largest unit that is at least
                            // 1. For example, 0.0025 shows as "2.50 ms" and 0.00004 shows as "40
                            // µs". Double.Parse uses the current culture.
                            double val = Double.Parse(par.Value.ToString());  // already in seconds
                            if (val >= 1.0)
                                parValue = val.ToString("0.00") + " s";
                            else
                                if ((val * 1000.0) >= 1.0)
                                    parValue = (val * 1000.0).ToString("0.00") + " ms";
                                else
                                    if ((val * 1000000.0) >= 1.0)
                                        parValue = (val * 1000000.0).ToString("0") + " µs";
                                    else parValue = val.ToString("0.00");
                        }
                        else
                        {
                            parValue = par.Value.ToString();
                        }
                    if (parValue != string.Empty)
                    {
                        sb.AppendFormat("{0}: {1}", MethodParameter.GetReadableParameterName(par), parValue);
                        // Lines are separated by a lone carriage return, not CRLF.
                        sb.AppendFormat("\r");
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gets the OTF commad code of row drive time.
        /// </summary>
        protected double OTFRowDriveTime
        {
            get
            {
                // The custom key combines the FlyModeOptimized value and the plate format. When
                // the cartridge has no entry, the fixed fallback applies to every format.
                MethodParameter par = GetCustomParameter(string.Format("OTF{0}RowDriveTime{1}", this.FlyModeOptimized.Value.ToString(), this._CurrentFormat), null);
                if (par != null)
                {
                    return (double)par;
                }
                return 4.0;
            }
        }
        /// <summary>
        /// Gets the OTF commad code of col drive time.
        /// </summary>
        protected double OTFColDriveTime
        {
            get
            {
                MethodParameter par = GetCustomParameter(string.Format("OTF{0}ColDriveTime{1}", this.FlyModeOptimized.Value.ToString(), this._CurrentFormat), null);
                if (par != null)
                {
                    return (double)par;
                }
                return 4.0;
            }
        }
        /// <summary>
        /// Gets the OTF commad code of well time.
        /// </summary>
        protected double OTFWellTime
        {
            get
            {
                MethodParameter par = GetCustomParameter(string.Format("OTF{0}WellTime{1}", this.FlyModeOptimized.Value.ToString(), this._CurrentFormat), null);
                if (par != null)
                {
                    return (double)par;
                }
                return 1.0;
            }
        }
        /// <summary>
        /// Gets the row row drive time.
        /// </summary>
        protected double RowDriveTime
        {
            get
            {
                MethodParameter par = GetCustomParameter(string.Format("RowDriveTime{0}", this._CurrentFormat), null);
                if (par != null)
                {
                    return (double)par;
                }
                // Per-format drive time defaults apply when the cartridge has no override. A
                // format that is not listed, such as P6 here, gets the 24-well value.
                switch (this._CurrentFormat)
                {
                    case PlateFormats.P24:
                        return 1.28;
                    case PlateFormats.P48:
                        return 1.927;
                    case PlateFormats.P96:
                        return 3.13;
                    case PlateFormats.P384:
                        return 0.888;
                }
                return 1.28;
            }
        }

        /// <summary>
        /// Gets the col drive time.
        /// </summary>
        protected double ColDriveTime
        {
            get
            {
                MethodParameter par = GetCustomParameter(string.Format("ColDriveTime{0}", this._CurrentFormat), null);
                if (par != null)
                {
                    return (double)par;
                }
                switch (this._CurrentFormat)
                {
                    case PlateFormats.P6:
                        return 0.85;
                    case PlateFormats.P24:
                        return 0.85;
                    case PlateFormats.P48:
                        return 1.291;
                    case PlateFormats.P96:
                        return 2.101;
                    case PlateFormats.P384:
                        return 1.745;
                }
                return 0.85;
            }
        }

        /// <summary>
        /// Gets EmWLValueName
        /// </summary>
        protected string GetEmWLValueName(MethodParameter emWL)
        {
            return string.Format("Em{0}nm", emWL.Value.ToString());
        }

        /// <summary>
        /// Gets ExWLValueName
        /// </summary>
        protected string GetExWLValueName(MethodParameter emWL)
        {
            return string.Format("Ex{0}nm", emWL.Value.ToString());
        }

        /// <summary>
        /// Translates double to time string into microsecond units.
        /// </summary>        
        public string TranslateTime(double dSeconds)
        {
            // The value is converted to microseconds, rounded to 3 decimals and formatted with
            // en-US, so the decimal point is always '.'. For example, 0.0000125 s becomes "12.5".
            return Math.Round(dSeconds * 1000000.0, 3).ToString(new CultureInfo("en-US", false));
        }


        /// <summary>
        /// Represents label name of current filter carrier.
        /// </summary>
        public string Label
        {
            get
            {
                return label;
            }
        }

        /// <summary>
        /// Checks if methods has same depending filter carrier
        /// </summary>
        public static bool DependsOnSameCartridges(DetectionMethodV2 dt1, DetectionMethodV2 dt2)
        {
            if (dt1 == null || dt2 == null)
                return false;
            // The loop runs over dt1's cartridges only, so dt2 needs at least as many. Extra
            // cartridges in dt2 are not compared.
            for (int i = 0; i < dt1.DependingCartridges.Length; i++)
            {
                if (!dt1.DependingCartridges[i].IsSame(dt2.DependingCartridges[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Recalculates the kinetic interval.
        /// </summary>
        protected abstract void RecalcKineticInterval();


        /// <summary>
        /// Stores an array of the cartridges are used by this method.
        /// </summary>
        protected Cartridge[] dependCarts;

        // Define the Filter label specified  
        // by this detection method.  
        private string label;
        #region Build Report

        /// <summary>
        /// Overwrite to suppport OTF and Speedscan
        /// </summary>
        public virtual bool SupportsOTFSpeedScan
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Represents actual instrument in stronly typed format
        /// </summary>
        public FluoroNG Instrument
        {
            get
            {
                return this._instr as FluoroNG;
            }
        }

        /// <summary>
        /// Creates the comm commad sequence, which will be added after the template id.
        /// </summary>
        /// <param name="x">well pt x</param>
        /// <param name="y">well pt y</param>
        /// <returns></returns>
        public virtual string GetCommonCommandIntro(int x, int y)
        {
            // The order of the fields in the command is fixed: cartridge, measure id, filter,
            // orientation/process, then detection area.
            string commonCommands = string.Format("{0} {1} {2} {3} {4}",
                CommandCartridgeParameters,
                MeasureIdParameter,
                CommandFilterParameters,
                Fluoro.GetCommandParameter(x, y, _lay.Orientation, this.ProcessMode),
                DetectionAreaParamters);
            return commonCommands;
        }

        /// <summary>
        /// Overwrite to add cartridge commands
        /// </summary>
        protected virtual string CommandCartridgeParameters
        {
            get
            {
                return Instrument.GetCartridgeParams(this);
            }
        }

        /// <summary>
        /// Overwrite to add measid command
        /// </summary>
        protected virtual string CommandFilterParameters
        {
            get
            {
                return FluoroNG.GetFilterParams(this, this._instr);
            }
        }

        /// <summary>
        /// Overwrite to add measid command
        /// </summary>
        protected virtual string MeasureIdParameter
        {
            get
            {
                return FluoroNG.GetMeasureID(this);
            }
        }

        /// <summary>
        /// Overwrite to add detection area commands
        /// </summary>
        protected virtual string DetectionAreaParamters
        {
            get
            {
                return Fluoro.GetDetectAreaParams(this);
            }
        }
        /// <summary>
        /// Can be overwriten in order to add an sendcommand pointer to template
        /// </summary>
        protected virtual string EmbeddedCommand(int x, int y, bool addCommand)
        {
            return string.Empty;
        }

        /// <summary>
        /// Creates the commad code.
        /// </summary>
        /// <returns></returns>
        public virtual string GetCommonCommandEnd(int x, int y, int ordTempl, int ordKin)
        {
            // The embedded command is added on every non-kinetic run, but in a kinetic run only on
            // the last cycle, when ordKin equals NrCycles.
            addEmbeddedCommand = !this.IsKinetic || ordKin == (int)this.Kinetic.NrCycles;
            // Fields 6 and 7 are joined without spaces, so EmbeddedCommand and InfoParameter must
            // carry their own leading space when non-empty. InfoParameter returns " INFO" for that
            // reason.
            return string.Format("{0} {1} {2} {3} {4} {5}{6}{7}",
                (_instr is FluoroLmb) ? FluoroLmb.GetCommandParameter(this.ProcessMode, this._lay.Orientation, this) :
                    FluoroNG.GetCommandParameter(this.ProcessMode, this._lay.Orientation, this),
                GetFlyModeParam(),
                ordTempl,
                GetKineticOrdinal(ordKin),
                Fluoro.GetKineticIntervalPar(this),
                FluoroNG.GetCommandParameter(this.ResultType),
                EmbeddedCommand(x, y, addEmbeddedCommand),
                InfoParameter);
        }

        /// <summary>
        /// overwrite to manipulate ordinal number
        /// </summary>
        protected virtual int GetKineticOrdinal(int kinOrdinalPassed)
        {
            return kinOrdinalPassed;
        }

        private bool addEmbeddedCommand;

        #endregion
    }
}
