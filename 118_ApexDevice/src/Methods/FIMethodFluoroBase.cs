/*
 * Fluorescence-intensity read methods that build instrument command strings and estimate how long
 * a plate read takes. FIMethodFluoroBase picks excitation and emission filters from the
 * instrument's carrier pools and emits one FICONST command per call. FITuneMethodV2 uses tunable
 * wavelengths and rebuilds its parameter list for single, multichromatic or wavelength-scan use.
 * In both, the well, row and column time estimates feed RecalcKineticInterval, which sets the
 * lower bound of Kinetic.Interval. Changes to the layout, detection area or shaking re-run that
 * recalculation; kinetic changes only re-check whether scanning is allowed.
 */
using System;
using System.Collections.Generic;
using Apex.Device.Filters;
using Apex.Device.Methods;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using System.Diagnostics;
using Apex.Device.Cartridges;

namespace Apex.Device.Methods
{
    /// <summary>
    /// Abstract because MeasTech is left to subclasses, and ReadsFromTop reads it to choose the "T"
    /// or "B" field of the command.
    /// </summary>
    public abstract class FIMethodFluoroBase: DetectMethodBase{
		public FIMethodFluoroBase(string Name, InstrumentBase instr):this(Name, MeasureTypes.Absorbance, instr){
		}

		/// <summary>
		/// The base is always given MeasureTypes.Absorbance; the requested type is applied
		/// afterwards through the MeasType setter, which rebuilds the parameter list.
		/// </summary>
		public FIMethodFluoroBase(string Name,MeasureTypes mt,InstrumentBase instr):
            base(null,Name,MeasureTypes.Absorbance,new Kinetic(1,-1,14,65535),null,instr){
            _detectArea = new DetectionAreaFluoro(28, 28, this);
			MeasType = mt;
			_AllFormats |= PlateFormats.P96;
			_currResType = _allResTypes = ResultTypes.RFU;
			_AllTypes = MeasureTypes.Absorbance;

			_bCanShake = true;
            // The shaking object calls back into ShkParam_OnChange, so edits to shaking settings
            // recompute the minimum kinetic interval.
            _Shaking = new ShakeMethod(0, instr, ShkParam_OnChange);

			// These subscriptions keep scan availability and the kinetic interval in step with
			// later kinetic and detection-area edits.
			Kinetic.KineticChanged +=new EventHandler(Kinetic_KineticChanged);
			DetectionArea.AreaChanged +=new EventHandler(DetectionArea_AreaChanged);
		}
		
		/// <summary>
		/// Each assignment replaces _params, so any previously chosen filters and integration time
		/// are lost. The index order matters: timing and commands read Parameters[2] as integration
		/// time, and Refresh updates entries 0 and 1.
		/// </summary>
		public override MeasureTypes MeasType { 
			
			set{
				base.MeasType = value;
				object[] allexcit,allem;
				if (_instr!=null){
					allexcit = _instr.GetConfig().ExCarrierPool.GetFilterArray(Filters.FilterMeasureTech.Fluorescence);
					allem = _instr.GetConfig().EmCarrierPool.GetFilterArray(Filters.FilterMeasureTech.Fluorescence);
				}else{
					// Without an instrument both filter choice lists are empty.
					allexcit = allem = new object[0];
				}

                _params = new Apex.Extensibility.Device.MethodParameter[]
                {
                    new MethodParameter("ExcitationFilter", Nordanix.ResourceReader.Resources.Text.GetText("MethodExcitationFilter"), "", allexcit),
	                new MethodParameter("EmissionFilter", Nordanix.ResourceReader.Resources.Text.GetText("MethodEmissionFilter"), "", allem),
	                new MethodParameter("IntegrationTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodIntegrationTime"), 0.4, 0.00005, 3600.0, 0.000001, IntTimeParam_OnChange),
                };

                _allmodes = ProcModes.EndPoint | ProcModes.Kinetic | ProcModes.Scan;
                _bCanKinetic = true;
				// Scanning is re-checked here because it depends on cycle count, instrument and
				// plate format.
				_bCanScan = IsScanAvailable();
			}
		}

        public override ProcModes ProcessMode {
            set
            {
                base.ProcessMode = value;
                // Scan mode turns off shaking; every other mode allows it.
                if (value == ProcModes.Scan) {
                    _bCanShake = false;
					
				}else{
					_bCanShake = true;
				}
			}
		}
		
		public override PlateFormats PlateFormat{
			set{
                base.PlateFormat = value;
				// When scanning is not possible, the detection area is reduced to a single point
				// so the timing takes the single-point paths.
				_bCanScan = IsScanAvailable();
				if (!_bCanScan){
					_detectArea.X.Value = 1;
					_detectArea.Y.Value = 1;
				}
			}
		}

        public override float InitTime
        {
            get
            {
                return 40f;
            }
        }
		/// <summary>
		/// A per-format base time plus either the multi-point read time or the in-well kinetic
		/// time. Example with the default format, integration 0.4, Interval 0.1 and 10 cycles:
		/// LedExtraTime is 0.0371, each cycle is 0.1+0.0187+0.0371 = 0.1558, and 10 cycles add
		/// 1.558, giving 2.1.
		/// </summary>
		public override float WellTime { 
			
			get{
                double inter;
				switch(_CurrentFormat){
				case PlateFormats.P24: inter = 0.505f; break;
				case PlateFormats.P48: inter = 0.542f; break;
				default: inter = 0.542f; break;
			}
			
			if ((int)_detectArea.X>1) inter += WellPureTime; 
				else inter += ((double)	Kinetic.Interval.Value+0.0187+LedExtraTime)* (int)Kinetic.NrCycles.Value;

				return (float)inter;			
			}
		}
		
		public override float RowTime { 
			
			get{
                double inter;
                // The plate stops at each well when integration time exceeds the on-the-fly limit
                // or the area has more than one column point; stopping uses the longer base time.
                // P48 uses one value either way.
                bool rowmove = (double)Parameters[2] > MaxOnTheFlyTime || (int)_detectArea.X > 1;

                switch (_CurrentFormat){
				case PlateFormats.P24: inter = rowmove ? 6.075 : 2.35; break;
				case PlateFormats.P48: inter = 9.594; break;
				case PlateFormats.P96: inter = rowmove ? 1.745 : 1.0; break;
				default:  inter = rowmove ? 4.207 : 2.36; break;
			}
			
			// Pure read time is added once for each layout column in the row.
			inter += WellPureTime*Apex.Extensibility.Layouts.Layout.GetCols(_CurrentFormat, _lay); 
			return (float)inter;
			}
		}
		
		public override float ColTime { 
			
			get{
                double inter;
                // Same rule as RowTime, but it checks the area's Y points and adds read time per
                // layout row.
                bool colmove = (double)Parameters[2] > MaxOnTheFlyTime || (int)_detectArea.Y > 1;

                switch(_CurrentFormat){
				case PlateFormats.P24: inter = colmove ? 4.283 : 1.91; break;
				case PlateFormats.P48: inter = 5.792; break;
				case PlateFormats.P96: inter = colmove ? 2.842 : 1.91; break;
				default: inter = colmove ? 2.842 : 1.91; break;
			}
			
			inter += WellPureTime*Apex.Extensibility.Layouts.Layout.GetRows(_CurrentFormat, _lay); 
			
			return (float)inter;
			}
		}

        /// <summary>
        /// Integration times at or below this limit add nothing to WellPureTime.
        /// </summary>
        private double MaxOnTheFlyTime
        {
            get
            {
                switch (_CurrentFormat)
                {
                    case PlateFormats.P48: return 0.004;
                
                    default: return 0.006;
                }
            }
        }

        /// <summary>
        /// Example with integration 0.4 outside P48: 0.035 + 0.0371 + (0.4 - 0.006) = 0.4661. In
        /// scan mode this becomes X.Max × (inter + 0.05), using the area's maximum X rather than
        /// its current value.
        /// </summary>
        private double WellPureTime
        {
            get
            {
                double inter = 0;
                if ((double)Parameters[2] > MaxOnTheFlyTime)
                    inter = 0.035 + LedExtraTime + ((double)Parameters[2] - MaxOnTheFlyTime);
                if (IsScan)
                    inter = _detectArea.X.Max * (inter + 0.05);
                return inter;
            }
        }

        private double LedExtraTime
        {
            get
            {
                // Adds 0.0007 for each whole 0.0075 of integration time, with truncation; 0.4
                // gives 53 steps and 0.0371.
                return ((int)((double)Parameters[2] / 0.0075)) * 0.0007;
            }
        }

        protected virtual bool ReadsFromTop {
            get { return MeasTech == MeasureTech.FluorescenceIntensityTop; }
        }

        protected virtual string FilterPart() {
            return Fluoro.GetFilterParams(this, _instr);
        }

        /// <summary>
        /// Integration time is split into a significand and an exponent for the command. Field
        /// order is fixed by the format string, and the two literal zeros sit between the
        /// detection-area fields and the time.
        /// </summary>
        public override string[] GetCommands(int x,int y,int ordTempl,int ordKin){
            int intTimeSignificant;
            int intTimeExp;
            Fluoro.TranslateTime((double)Parameters[2].Value,out intTimeSignificant,out intTimeExp);
            return new string[] { String.Format(
                "FICONST {0} {1} {2} {3} {4} 0 0 {5} {6} {7} {8} {9} {10} {11} INFO",
                ReadsFromTop ? "T" : "B", Fluoro.GetMeasureID(this), 
                FilterPart(), Fluoro.GetCommandParameter(x, y, _lay.Orientation, ProcessMode), 
                Fluoro.GetDetectAreaParams(this), intTimeSignificant, intTimeExp,
                Fluoro.GetCommandParameter(ProcessMode, _lay.Orientation,this), 
                ordTempl,ordKin,Fluoro.GetKineticIntervalPar(this), Fluoro.GetCommandParameter(ResultType))

            };
        }

        public override FilterMeasureTech FilterTech {
            get { return FilterMeasureTech.Fluorescence; }
        }

		/// <summary>
		/// Reloads the choice lists of the two filter parameters from the instrument's current
		/// carrier pools; nothing happens without an instrument.
		/// </summary>
		public override void Refresh()
		{
            if (_instr != null)
            {
				_params[0].RefreshRange(_instr.GetConfig().ExCarrierPool.GetFilterArray(FilterTech));
                _params[1].RefreshRange(_instr.GetConfig().EmCarrierPool.GetFilterArray(FilterTech));
			}
		}
		
		public override void OnLayoutChanged(ILayout lyt) {
            Trace.WriteLine("FIMethodFluoro::OnLayoutChanged");
            // The base handler runs first, and _lay is checked only afterwards, before the
            // recalculation reads layout bounds.
            base.OnLayoutChanged(lyt);
            if (_lay == null)
                return;
            
			RecalcKineticInterval();
		}
		
        public override void OnLabwareChanged(ILabware lbw) {
			Trace.WriteLine("FIMethodFluoro::OnLabwareChanged");
            base.OnLabwareChanged(lbw);
            // The detection area receives the labware as well, so it can adjust itself to the new
            // plate.
            _detectArea.OnLabwareChanged(lbw);
        }

        protected void IntTimeParam_OnChange() {
            // do nothing
        }

        protected void ShkParam_OnChange() {
			Trace.WriteLine("FIMethodFluoro::ShkParam_OnChange");
            RecalcKineticInterval();
        }

        /// <summary>
        /// Computes the shortest allowed kinetic interval and makes it the lower bound of
        /// Kinetic.Interval. End point scans rows and kinetic scans columns; in both, 7.7 plus
        /// shaking time and the fixed kinetic overheads are added. Scan mode uses the integration
        /// time, raised to at least Fluoro.FastKineticMinInterval.
        /// </summary>
        private void RecalcKineticInterval() {
            Trace.WriteLine("FIMethodFluoro::RecalcKineticInterval");
            if (_lay == null)
                return;

            double shaket=7.7;
            shaket += GetShakingTime();

            double kineticInt;
            switch (ProcessMode)
            {
				case ProcModes.EndPoint: default: kineticInt = ( RowTime * (_lay.MaxRow-_lay.MinRow+1)*(int)_detectArea.Y) + shaket + KineticAddInitTime + KineticParkPlateTime + KineticLastRowTime; break;
				case ProcModes.Kinetic: kineticInt = ( ColTime * (_lay.MaxCol-_lay.MinCol+1)*(int)_detectArea.Y) + shaket + KineticAddInitTime + KineticParkPlateTime + KineticLastRowTime; break;
				case ProcModes.Scan: if ((double)_params[2] < Fluoro.FastKineticMinInterval) kineticInt = Fluoro.FastKineticMinInterval; else kineticInt = (double)_params[2]; break;
			}

            // Only scan mode is capped at 65535, the upper bound passed to RefreshRange.
            if (IsScan && kineticInt > 65535)
                kineticInt = 65535;
            // Scan keeps the fractional minimum; the other modes round it up to a whole number,
            // e.g. 31.2 becomes 32.
            if (ProcessMode == ProcModes.Scan) 
                Kinetic.Interval.RefreshRange(kineticInt, 65535);
			else 
				Kinetic.Interval.RefreshRange(Math.Ceiling(kineticInt),65535);
            // With a single cycle the interval has no real use, so it is pinned to the new
            // minimum.
            if (Kinetic.NrCycles == 1)
                Kinetic.Interval.Value = Kinetic.Interval.Min;
        }

		private void DetectionArea_AreaChanged(object sender, EventArgs e) {
			Trace.WriteLine("FIMethodFluoro::DetectArea_Changed");
			RecalcKineticInterval();
        }

		private void Kinetic_KineticChanged(object sender, EventArgs e) {
			Trace.WriteLine("FIMethodFluoro::Kinetic_Changed");
			_bCanScan = IsScanAvailable();
		}
		
		/// <summary>
		/// Scanning is refused with more than one kinetic cycle, with no instrument, or on a P24
		/// plate when the instrument has no Z transport.
		/// </summary>
		protected bool IsScanAvailable(){
			if ((int)_Kinetic.NrCycles>1) 
				return false;
			
			if (_instr == null) 
				return false;
			
			if ((_instr as Fluoro).HasZTrasport == false && _CurrentFormat == PlateFormats.P24)
				return false;
			
			return true;
		}
	}

	/// <summary>
	/// Concrete top-reading form of the filter-based method; it only fixes MeasTech.
	/// </summary>
	public class FITopMethodFluoro:FIMethodFluoroBase{
		public FITopMethodFluoro(string name,InstrumentBase instr):base(name,instr){}
		public FITopMethodFluoro(string name,MeasureTypes mt,InstrumentBase instr):base(name,mt,instr){}
		public override MeasureTech MeasTech { get{return MeasureTech.FluorescenceIntensityTop;}}
    }

    /// <summary>
    /// Top-reading form of FIMethodBaseV2 for FluoroNG instruments.
    /// </summary>
    public class FITopMethodV2 : FIMethodBaseV2
    {
        public FITopMethodV2(string name, FluoroNG instr) : this(name, instr, null, "") { }
        public FITopMethodV2(string name, FluoroNG instr, Cartridge[] dependingCartridges, String methodLabel) : base(name, instr, dependingCartridges, methodLabel) { }

        public override MeasureTech MeasTech { get { return MeasureTech.FluorescenceIntensityTop; } }
    }

    /// <summary>
    /// Top-reading form of the tunable method; it only supplies MeasTech.
    /// </summary>
    public class FITopTuneMethodV2 : FITuneMethodV2
    {
        public FITopTuneMethodV2(string name, FluoroNG instr, Cartridge[] dependingCartridges, String methodLabel) : base(name, instr, dependingCartridges, methodLabel) { }
        public override MeasureTech MeasTech { get { return MeasureTech.FluorescenceIntensityTop; } }
    }

    /// <summary>
    /// Tunable-wavelength method; MeasType decides which of three parameter layouts is active, and
    /// the timing and command code reads parameters by index against that layout.
    /// </summary>
    public abstract class FITuneMethodV2 : TunableMethodV2
    {
        /// <summary>
        /// Overhead for each integration loop in LedExtraTime; a custom parameter can replace it
        /// when MeasType is set.
        /// </summary>
        double loopCountOverhead = 131e-6;
        /// <summary>
        /// Fixed pre-measurement time added in LedExtraTime; it can also be replaced by a custom
        /// parameter.
        /// </summary>
        double preMeasTime = 11.96e-3;
        protected FITuneMethodV2(string name, FluoroNG instr, Cartridge[] dependingCartridges, String methodLabel) :
            base(name, instr, MeasureTypes.Absorbance, null, dependingCartridges, methodLabel)
        {
            _currResType = _allResTypes = ResultTypes.RFU;
        }

        /// <summary>
        /// Builds one MEAS command. The measurement keyword and the wavelength-increment fields
        /// come from properties, so a single format serves both constant and scan reads.
        /// </summary>
        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {

            int intTimeSignificant;
            int intTimeExp;
            Fluoro.TranslateTime((double)IntegrationTime, out intTimeSignificant, out intTimeExp);

            return new string[] { String.Format(
                  "MEAS {0} {1}{2}0 0 {3} {4} 0 0 0 {5}",
                    MeasCommand,
                    GetCommonCommandIntro(x, y), 
                    WLIncrementCommandPars,
                    intTimeSignificant,
                    intTimeExp,
                    GetCommonCommandEnd(x, y, ordTempl, ordKin)
 ) };
        }


        protected String MeasCommand
        {
            get
            {
                // A wavelength scan sends FISCAN; every other type sends FICONST.
                if (IsWavelengthScan)
                    return "FISCAN";
                else
                    return "FICONST";
            }
        }
 
        public override MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;
                // Custom overrides are read before the parameters are rebuilt, so later timing
                // uses them.
                var loopCountOverheadPar = GetCustomParameter("LoopCountOverhead", null);
                if (loopCountOverheadPar != null)
                    loopCountOverhead = (double)loopCountOverheadPar;
                var preMeasTimePar = GetCustomParameter("PreMeasTime", null);
                if (preMeasTimePar != null)
                    preMeasTime = (double)preMeasTimePar;

                switch (_CurrentType)
                {
                    case MeasureTypes.Absorbance:
                        {
                            CreateParameters(); 
                            _allmodes = ProcModes.EndPoint | ProcModes.Kinetic | ProcModes.Scan;
                            _bCanKinetic = true;
                            _bCanScan = IsScanAvailable();
                            break;
                        }
                    case MeasureTypes.Multichromatic:
                        {
                            CreateMultiChromParameters();
                            _allmodes = ProcModes.EndPoint | ProcModes.Kinetic | ProcModes.Scan;
                            _bCanKinetic = true;
                            _bCanScan = IsScanAvailable();
                            break;
                        }
                    case MeasureTypes.WavelengthScan:
                    default:
                        {
                            // Scan layout: indices 0-3 are wavelength limits, 4 the carrier, 5-8
                            // start and end wavelengths, 9 the hidden integration time, and 10-11
                            // the increments. IntegrationTime reads index 9 for this layout.
                            _params = new MethodParameter[]
                                   {
                                        new MethodParameter("ExMinWL", Nordanix.ResourceReader.Resources.Text.GetText("MethodExWLMin"),MinEx,0,1000,1,MethodAttributes.Info),
                                        new MethodParameter("ExMaxWL", Nordanix.ResourceReader.Resources.Text.GetText("MethodExWLMax"),MaxEx,0,1000,1,MethodAttributes.Info),
                                        new MethodParameter("EmMinWL", Nordanix.ResourceReader.Resources.Text.GetText("MethodEmWLMin"),MinEm,MinEm,MaxEm,1,MethodAttributes.Info),
                                        new MethodParameter("EmMaxWL", Nordanix.ResourceReader.Resources.Text.GetText("MethodEmWLMax"),MaxEm,0,1000,1,MethodAttributes.Info),
                                        new MethodParameter("FilterCarrier",Nordanix.ResourceReader.Resources.Text.GetText("FilterCarrier"),GetFilterCarrier(false),new String[] {GetFilterCarrier(true) },MethodAttributes.ReadOnly|MethodAttributes.Normal),
                                        ExStartWL, ExEndWL, EmStartWL, EmEndWL, 
                                        new MethodParameter("IntegrationTime",Nordanix.ResourceReader.Resources.Text.GetText("MethodIntegrationTime"),0.14, 0.01, 100.0 , 0.000001, MethodAttributes.Hidden),
                                        ExWLIncrement,EmWLIncrement
                                   };
                            ExWLStartParam_OnChange();
                            // A wavelength scan allows only Scan mode and no kinetics.
                            _allmodes = ProcModes.Scan;
                            _bCanKinetic = false;
                            _bCanScan = IsScanAvailable();
                            break;
                        }

                }
            }
        }

        /// <summary>
        /// Places excitation and emission pairs one after another at indices 0-7, the pair count at
        /// 8 and integration time at 9, matching NrOfWavelengthPairs and IntegrationTime.
        /// </summary>
        private void CreateMultiChromParameters()
        {
            CreateMultiChromExParameters();
            CreateMultiChromEmParameters();

            string[] waveExPar, waveEmPar;
            GetLegalFilterParams(out waveExPar, out waveEmPar);

            CreateParametersList(new MethodParameter[]{
                    multiWLExcitationParams[0],multiWLEmissionParams[0],
                    multiWLExcitationParams[1],multiWLEmissionParams[1],
                    multiWLExcitationParams[2],multiWLEmissionParams[2],
                    multiWLExcitationParams[3],multiWLEmissionParams[3],
                    nrOfMultiWL,
                    new MethodParameter("IntegrationTime","",0.14,0.01,100.0,0.000001)});
            // Each pair's handler runs once on the fresh list, so its effects apply to the initial
            // values without waiting for an edit.
            ExWL1_OnChange();
            ExWL2_OnChange();
            ExWL3_OnChange();
            ExWL4_OnChange();

        }

        private void CreateParameters()
        {
            // Without a custom filter set, the wavelengths are choices from the legal filter lists
            // and default to the first entry, which requires both lists to be non-empty. With a
            // custom set, they are numeric ranges that start at the start-wavelength values.
            if (!MethodProvider.IsCustomFilterSet(base.Label))
            {
                string[] exParam, emParam;
                GetLegalFilterParams(out exParam, out emParam);
                CreateParametersList(new MethodParameter[]{
                    new MethodParameter("ExcitationFilter",Nordanix.ResourceReader.Resources.Text.GetText("MethodExcitationWL"),exParam[0],exParam),
                    new MethodParameter("EmissionFilter",Nordanix.ResourceReader.Resources.Text.GetText("MethodEmissionWL"),emParam[0],emParam),
                     new MethodParameter("IntegrationTime",Nordanix.ResourceReader.Resources.Text.GetText("MethodIntegrationTime"),0.14, 0.01, 100.0 , 0.000001)});
            }
            else
            {
                CreateParametersList(new MethodParameter[]{
                    new MethodParameter("ExcitationFilter",Nordanix.ResourceReader.Resources.Text.GetText("MethodExcitationWL"),ExStartWL.Value,MinEx,MaxEx,1,ExWL_OnChange,MethodAttributes.Custom),
                    new MethodParameter("EmissionFilter",Nordanix.ResourceReader.Resources.Text.GetText("MethodEmissionWL"),EmStartWL.Value,MinEm,MaxEm,1,MethodAttributes.Custom),
                     new MethodParameter("IntegrationTime",Nordanix.ResourceReader.Resources.Text.GetText("MethodIntegrationTime"),0.14, 0.01, 100.0 , 0.000001)});
                // Applies the emission lower bound for the starting excitation value at once.
                ExWL_OnChange();
            }
        }

        protected void ExWL_OnChange()
        {
            // The emission lower bound follows the excitation by ExEmMinSpread; with excitation
            // 485 and a spread of 20, emission may range from 505 to MaxEm.
            this.Parameters[1].RefreshRange((int)Parameters[0] + this.ExEmMinSpread, MaxEm);
        }

        public MethodParameter IntegrationTime
        {
            get
            {
                // Single layouts keep integration time at index 2; the multichromatic and scan
                // layouts keep it at index 9.
                if (IsSingle)
                    return Parameters[2];
                else
                    return Parameters[9];
            }
        }

        public MethodParameter NrOfWavelengthPairs
        {
            get
            {
                // Null outside multichromatic mode; ValuesPerWell reads it only in that mode.
                if (IsMultichromatic)
                    return Parameters[8];
                else
                    return null;
            }
        }

        public override float InitTime
        {
            get
            {
                return 20f;
            }
        }

        public override float WellTime
        {
            get
            {
                // Scan time per well is (per-point overhead + integration time + tuning time for
                // one emission increment) times the point count, excluding points in the protected
                // area. For example, 3 excitation and 20 emission points with 5 protected give 55
                // points.
                if (IsWavelengthScan)
                {
                    return (float)(((TuningOverheadTimePerPoint + (double)IntegrationTime)
                        + (FilterTuningTimePerNM * (double)this.EmissionIncrement))
                        * (EmissionPoints.Length * ExcitationPoints.Length - NrOfPointInProtectedArea));
                }
                else
                {
                    // Non-scan wells start from 1.7 and then follow the same multi-point or
                    // kinetic rule as the filter-based method.
                    double inter = 1.7;
                    if ((int)_detectArea.X > 1)
                        inter += WellPureTime;
                    else
                        inter += ((double)Kinetic.Interval.Value + 0.0187 + LedExtraTime) * (int)Kinetic.NrCycles.Value;
                    return (float)inter;
                }
            }
        }

        public override float RowTime
        {

            get
            {
                double inter;
                // On-the-fly mode uses its own drive time in place of the stop-and-go drive time.
                if (!(bool)FlyMode)
                    inter = RowDriveTime;
                else
                    inter = OTFRowDriveTime;

                inter += WellPureTime * Apex.Extensibility.Layouts.Layout.GetCols(_CurrentFormat, _lay);
                return (float)inter;
            }
        }

        public override float ColTime
        {

            get
            {
                double inter;

                if (!(bool)FlyMode)
                    inter = ColDriveTime;
                else
                    inter = OTFColDriveTime;

                inter += WellPureTime * Apex.Extensibility.Layouts.Layout.GetRows(_CurrentFormat, _lay);

                return (float)inter;
            }
        }

        private double WellPureTime
        {
            get
            {
                double inter = (double)IntegrationTime;


                // Stop-and-go multiplies by the area's X points, or by its Y points when X is 1,
                // with 0.037 added per point. Example with integration 0.5 and X = 3: (0.5 +
                // 0.02506 + 0.037) × 3 = 1.68618. On-the-fly uses OTFWellTime, doubled for any
                // multi-point area.
                if (!(bool)this.FlyMode)
                {
                    inter += LedExtraTime;

                    if ((int)_detectArea.X > 1)
                        inter = (int)_detectArea.X * (inter + 0.037);
                    else if ((int)_detectArea.Y > 1)
                        inter = (int)_detectArea.Y * (inter + 0.037);
                }
                else
                {

                    inter = OTFWellTime;
                    if ((int)_detectArea.X * (int)_detectArea.Y > 1)
                        inter *= 2;

                }

                return inter;
            }
        }

        private double LedExtraTime
        {
            get
            {
                // Loops are counted in whole milliseconds of integration and capped at 100. Using
                // the default fields, 0.5 gives 500 loops, capped to 100, so the result is 100 ×
                // 131e-6 + 11.96e-3 = 0.02506.
                int loopCount = (int)((double)IntegrationTime / 1.0e-3);
                if (loopCount >= 100)
                    return 100 * loopCountOverhead + preMeasTime;
                else
                    return loopCount * loopCountOverhead + preMeasTime;
            }
        }


        public override FilterMeasureTech FilterTech
        {
            get { return FilterMeasureTech.Fluorescence; }
        }

        /// <summary>
        /// Nothing to reload here, because the wavelength parameters are built in MeasType.
        /// </summary>
        public override void Refresh()
        {

        }

        protected override void OnFlyModeChanged(bool enabled)
        {
            base.OnFlyModeChanged(enabled);
            // On-the-fly locks integration time at 0.01, the lower bound of its definitions;
            // switching back unlocks it and restores the 0.14 default.
            if (enabled)
            {
                IntegrationTime.ApplyAttribute(MethodAttributes.ReadOnly);
                IntegrationTime.Value = 0.01;
            }
            else
            {
                IntegrationTime.RemoveAttribute(MethodAttributes.ReadOnly);
                IntegrationTime.Value = 0.14;
            }
        }

        public override double KineticAddCycleInitTime
        {
            get
            {
                // Fixed time added once per cycle in RecalcKineticInterval.
                return 1.0;
            }
        }

        protected override void RecalcKineticInterval()
        {


            if (_lay == null)
                return;


            int shaket = 2;
            // Copies the method's shaking settings onto the instrument shaker to read its
            // estimated time, so this changes the shaker's state.
            if ((int)Shaking.Duration > 0 && _instr != null)
            {
                _instr.Shaker.Type = Shaking.Type;
                _instr.Shaker.Intensity = (ShakeIntensity)Shaking.Intensity.Value;
                _instr.Shaker.Duration = (int)Shaking.Duration;
                shaket += (int)_instr.Shaker.EstimTime;
            }

            double kineticInt;

            switch (ProcessMode)
            {
                // In multichromatic mode each pair repeats the cycle, and 4 is added for every
                // pair after the first. For example, a 10 s cycle with 3 pairs gives 30 + 8 = 38
                // before shaking is added.
                case ProcModes.EndPoint: default: kineticInt = ( RowTime * (_lay.MaxRow-_lay.MinRow+1)*(int)_detectArea.Y) + KineticAddCycleInitTime;
                    if (IsMultichromatic)
                        kineticInt = kineticInt  * ValuesPerWell + (ValuesPerWell * 4 - 4);
                    kineticInt += shaket;
                    break;
                               
                case ProcModes.Kinetic:  kineticInt = ( ColTime * (_lay.MaxCol-_lay.MinCol+1)*(int)_detectArea.Y) + KineticAddCycleInitTime;
                    if (IsMultichromatic)
                        kineticInt = kineticInt  * ValuesPerWell + (ValuesPerWell * 4 - 4);
                    kineticInt +=  shaket;
                    break;
                    
                // Scan mode adds no shaking time; multichromatic scans multiply the clamped time
                // by the pair count.
                case ProcModes.Scan: if ((double)IntegrationTime < Fluoro.FastKineticMinInterval) kineticInt = Fluoro.FastKineticMinInterval; else kineticInt = (double)IntegrationTime;
                        if (IsMultichromatic)
                            kineticInt = kineticInt*ValuesPerWell;
                        break;
                 }

            if (IsScan && kineticInt > 65535)
                kineticInt = 65535;
            
			if (ProcessMode == ProcModes.Scan) 
				Kinetic.Interval.RefreshRange(kineticInt, 65535);
			else 
				Kinetic.Interval.RefreshRange(Math.Ceiling(kineticInt),65535);
            if (Kinetic.NrCycles == 1)
                Kinetic.Interval.Value = Kinetic.Interval.Min;


        }


        /// <summary>
        /// A wavelength scan yields one value per excitation-emission combination, and
        /// multichromatic mode yields one value per wavelength pair.
        /// </summary>
        public override int ValuesPerWell
        {
            get
            {
                if (IsWavelengthScan)
                    return ExcitationPoints.Length * EmissionPoints.Length;
                else if (IsMultichromatic)
                    return (int)NrOfWavelengthPairs;
                else
                    return base.ValuesPerWell;
            }
        }

        public override string[] NamesForValues
        {
            get
            {
                if (IsWavelengthScan)
                {
                    String[] inter = new String[ValuesPerWell];
                    int pos = 0;
                    // Names are ordered with excitation outer and emission inner, so the names for
                    // one excitation are adjacent, like "Ex485nm/Em520nm" followed by
                    // "Ex485nm/Em530nm". This matches the count in ValuesPerWell.
                    foreach (int ex in ExcitationPoints)
                    {
                        foreach (int em in EmissionPoints)
                        {
                            inter[pos++] = String.Format("Ex{0}nm/Em{1}nm", ex, em);
                        }
                    }
                    return inter;

                }
                else
                {
                    return base.NamesForValues;
                }
            }
        }
    }
}
