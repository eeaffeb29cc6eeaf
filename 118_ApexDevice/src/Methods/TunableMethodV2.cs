/*
 * Builds the tunable excitation and emission wavelength parameters of a detection method and keeps
 * them consistent as they are edited. GetWavelengthParams reads the instrument's custom ranges and
 * minimum spread first, and CreateTunableParams then bounds the start, end and increment
 * parameters by them, so that order is required. Change handlers chain the parameters: moving a
 * start or end narrows the allowed range of its partner, and emission start keeps at least the
 * minimum spread above excitation start. MeasType flags choose monochromatic, wavelength scan or
 * multichromatic mode, and CommandFilterParameters turns the chosen mode into the filter part of a
 * command. Shake, kinetic and detection-area changes trigger either an interval recalculation or a
 * new scan-availability check.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Apex.Device.Cartridges;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using System.Diagnostics;


namespace Apex.Device.Methods
{
	public abstract class TunableMethodV2 : DetectionMethodV2, ITunableWL
	{
		private MethodParameter exWlRange;
		private MethodParameter emWlRange;
		private MethodParameter exemMinSpread;
		private MethodParameter exemOptimumSpread;

		private MethodParameter exStartWl;
		private MethodParameter exEndWl;
		private MethodParameter emStartWl;
		private MethodParameter emEndWl;
		private MethodParameter exWlIncrement;
		private MethodParameter emWlIncrement;

		protected MethodParameter nrOfMultiWL;
		protected List<MethodParameter> multiWLExcitationParams = new List<MethodParameter>();
		protected List<MethodParameter> multiWLEmissionParams = new List<MethodParameter>();
		protected List<MethodParameter> multiWLEmission2Params = new List<MethodParameter>();

		/// <summary>
		/// The kinetic maximum comes from the first depending cartridge, so the array must hold at
		/// least one cartridge.
		/// </summary>
		protected TunableMethodV2(string name, FluoroNG instr, MeasureTypes allTypes, DetectionArea detect, Cartridge[] dependingCartridges, string methodLabel)
			: base(name, instr, allTypes, new Kinetic(1, (int)dependingCartridges[0].GetCustomParameterMaximum("KineticCycleMaximum", -1), 0, 65535), detect, dependingCartridges, methodLabel)
		{
			// Must run before CreateTunableParams, which reads exWlRange, emWlRange and the
			// Min/Max properties built on them.
			GetWavelengthParams();
			CreateTunableParams();

			this._detectArea = new DetectionAreaV2(28, 28, this);

			this._AllTypes = MeasureTypes.Monochromatic | MeasureTypes.WavelengthScan | MeasureTypes.Multichromatic;
			this.MeasType = MeasureTypes.Monochromatic;

			this._AllFormats = this._AllFormats | Apex.Extensibility.Interfaces.PlateFormats.Area;
			this._bCanShake = true;
			// The shaker gets ShkParam_OnChange, so edits to shake duration or intensity
			// recalculate the kinetic interval.
			this._Shaking = new ShakeMethod(0, instr, ShkParam_OnChange);
			this.Kinetic.KineticChanged += new EventHandler(Kinetic_KineticChanged);
			this.DetectionArea.AreaChanged += new EventHandler(DetectionArea_AreaChanged);
		}

		private void CreateTunableParams()
		{
			// Excitation start defaults to the range's Value and end to its Max; the defaults for
			// the built-in range are 360 and 790.
			exStartWl = new MethodParameter("ExStartWL", Nordanix.ResourceReader.Resources.Text.GetText("MethodExWLStart"), exWlRange.Value, MinEx, MaxEx, 1, ExWLStartParam_OnChange, MethodAttributes.EvenValueOnly);
			exEndWl = new MethodParameter("ExEndWL", Nordanix.ResourceReader.Resources.Text.GetText("MethodExWLEnd"), MaxEx, MinEx, MaxEx, 1, ExWLEndParam_OnChange, MethodAttributes.EvenValueOnly);
			emStartWl = new MethodParameter("EmStartWL", Nordanix.ResourceReader.Resources.Text.GetText("MethodEmWLStart"), emWlRange.Value, MinEm, MaxEm, 1, EmWLStartParam_OnChange, MethodAttributes.EvenValueOnly);
			emEndWl = new MethodParameter("EmEndWL", Nordanix.ResourceReader.Resources.Text.GetText("MethodEmWLEnd"), MaxEm, MinEm, MaxEm, 1, EmWLEndParam_OnChange, MethodAttributes.EvenValueOnly);
			exWlIncrement = new MethodParameter("ExWLIncrement", Nordanix.ResourceReader.Resources.Text.GetText("ExWLIncrementDescr"), 1, 1, 1000, 1, ExIncrement_OnChange, MethodAttributes.EvenValueOnly);
			emWlIncrement = new MethodParameter("EmWLIncrement", Nordanix.ResourceReader.Resources.Text.GetText("EmWLIncrementDescr"), 1, 1, 1000, 1, EmIncrement_OnChange, MethodAttributes.EvenValueOnly);
		}

		private void GetWavelengthParams()
		{
			// Each custom parameter falls back to the built-in default given here; the excitation
			// name comes from a virtual property so subclasses can read a different range.
			exWlRange = GetCustomParameter(TuneExRangeParamName, new MethodParameter("TuneExRange", "TuneExRange", 360, 360, 790, 1));
			emWlRange = GetCustomParameter("TuneEmRange", new MethodParameter("TuneEmRange", "TuneEmRange", 400, 400, 850, 1));
			// For luminescence, a separate emission range is used if present, otherwise the range
			// read above stays.
			if (MeasTech == MeasureTech.Luminescence)
				emWlRange = GetCustomParameter("TuneEmRangeLumi", emWlRange);
			exemMinSpread = GetCustomParameter("TuneExEmMinSpread", new MethodParameter("TuneExEmMinSpread", "TuneExEmMinSpread", 20, 1, 100, 1));
			exemOptimumSpread = GetCustomParameter("TuneExEmOptimumSpread", new MethodParameter("TuneExEmOptimumSpread", "TuneExEmOptimumSpread", 40, 1, 100, 1));
		}

		protected virtual string TuneExRangeParamName
		{
			get { return "TuneExRange"; }
		}

		protected int MinEx
		{
			get { return (int)this.exWlRange.Min; }
		}

		protected int MaxEx
		{
			get { return (int)exWlRange.Max; }
		}

		protected int MinEm
		{
			get { return (int)emWlRange.Min; }
		}

		protected int MaxEm
		{
			get { return (int)emWlRange.Max; }
		}

		protected int ExEmMinSpread
		{
			get { return (int)exemMinSpread; }
		}

		protected int ExEmOptimumSpread
		{
			get { return (int)exemOptimumSpread; }
		}

		protected MethodParameter ExStartWL
		{
			get { return exStartWl; }
		}

		protected MethodParameter ExEndWL
		{
			get { return exEndWl; }
		}
		protected MethodParameter EmStartWL
		{
			get { return emStartWl; }
		}

		protected MethodParameter EmEndWL
		{
			get { return emEndWl; }
		}

		protected MethodParameter ExWLIncrement
		{
			get { return exWlIncrement; }
		}

		protected MethodParameter EmWLIncrement
		{
			get { return emWlIncrement; }
		}
		/// <summary>
		/// Used to set the filter values when the filter is not present.
		/// </summary>
		public MethodParameter NoFilter
		{
			get { return new MethodParameter("NoFilter", "", 0, 0, 0, 0); }
		}

		/// <summary>
		/// Checks if the measurement is emission-only based on whether the excitation parameters are not available.
		/// </summary>
		internal bool EmissionOnly
		{
			get
			{
				if(this.IsMultichromatic)
					return multiWLExcitationParams.Count == 0;
				// A zero excitation start marks an emission-only single or scan measurement; in
				// multichromatic mode the test is instead whether any excitation parameters were
				// created.
				return exStartWl == 0;
			}
		}

		protected int ExWavelengthRange
		{
			get
			{
				if (EmissionOnly)
					return 0;
				// Inclusive count of nanometres, ignoring the increment: start 400 and end 402
				// give 3.
				return ((int)ExEndWL - (int)ExStartWL) + 1;
			}
		}

		protected int EmWavelengthRange
		{
			get { return ((int)EmEndWL - (int)EmStartWL) + 1; }
		}

		protected void ExWLStartParam_OnChange()
		{
			Trace.WriteLine("TunableMethodV2::ExWLStartParam_OnChange");
			// Raising excitation start raises the lower bound of excitation end, and emission
			// start's lower bound moves with it because it depends on excitation start plus the
			// spread.
			exEndWl.RefreshRange(exStartWl, MaxEx);
			RefreshEmStartRange();
			// Emission end's lower bound is taken from emission start's Min, not its value.
			emEndWl.RefreshRange(emStartWl.Min, MaxEm);
		}

		protected void ExWLEndParam_OnChange()
		{
			Trace.WriteLine("TunableMethodV2::ExWLEndParam_OnChange");
			exStartWl.RefreshRange(MinEx, exEndWl);
		}

		protected void EmWLStartParam_OnChange()
		{
			Trace.WriteLine("TunableMethodV2::EmWLStartParam_OnChange");
			emEndWl.RefreshRange(emStartWl, MaxEm);
		}

		protected void EmWLEndParam_OnChange()
		{
			Trace.WriteLine("TunableMethodV2::EmWLEndParam_OnChange");
			RefreshEmStartRange();
		}

		private void RefreshEmStartRange()
		{
			// Lower bound is the larger of MinEm and excitation start plus the minimum spread,
			// upper bound is emission end. With MinEm 400 and spread 20: excitation 360 gives 380,
			// so 400 is used; excitation 500 gives 520.
			emStartWl.RefreshRange(((int)exStartWl + ExEmMinSpread < MinEm) ? MinEm : (int)exStartWl + ExEmMinSpread, emEndWl);
		}

		protected void ExIncrement_OnChange()
		{
			Trace.WriteLine("TunableMethodV2::ExIncrement_OnChange");
			// This handler and EmIncrement_OnChange copy each value to the other, so the
			// excitation and emission increments stay equal.
			EmissionIncrement.Value = ExcitationIncrement.Value;
		}

		protected void EmIncrement_OnChange()
		{
			Trace.WriteLine("TunableMethodV2::EmIncrement_OnChange");
			ExcitationIncrement.Value = EmissionIncrement.Value;
		}

		#region ITunableWL Members

		public MethodParameter StartExcitation
		{
			get { return this.ExStartWL; }
		}

		public MethodParameter EndExcitation
		{
			get { return this.ExEndWL; }
		}

		public MethodParameter StartEmission
		{
			get { return this.EmStartWL; }
		}

		public MethodParameter EndEmission
		{
			get { return this.EmEndWL; }
		}

		public int MinimumSpread
		{
			get { return this.ExEmMinSpread; }
		}

		public virtual int OptimumSpread
		{
			get { return this.ExEmOptimumSpread; }
		}

		public MethodParameter ExcitationIncrement
		{
			get { return this.ExWLIncrement; }
		}

		public MethodParameter EmissionIncrement
		{
			get { return this.EmWLIncrement; }
		}

		public int[] ExcitationPoints
		{
			get
			{
				// Descending, from end down to start.
				return GetWavelengthsInRangeDesc(StartExcitation, EndExcitation, ExcitationIncrement).ToArray();
			}
		}

		public int[] EmissionPoints
		{
			get 
			{
				List<int> lstEmPoints = GetWavelengthsInRangeDesc(StartEmission, EndEmission, EmissionIncrement);
				// The helper gives descending order, so reversing makes emission points ascending.
				lstEmPoints.Reverse();
				return lstEmPoints.ToArray();
			}
		}

		public int MinExcitation
		{
			get { return this.MinEx; }
		}

		public int MaxExcitation
		{
			get { return this.MaxEx; }
		}

		public int MinEmission
		{
			get { return this.MinEm; }
		}

		public int MaxEmission
		{
			get { return this.MaxEm; }
		}

		public virtual MethodParameter ExcitationBandwidth
		{
			get { return null; }
		}

		public virtual MethodParameter EmissionBandwidth
		{
			get { return null; }
		}

		public virtual bool UnfilteredEmission
		{
			get { return false; }
			// Not settable here; subclasses that support it override both accessors.
			set { throw new InvalidOperationException(); }
		}

		// Returns a list of all wavelengths in range, in descending order
		private List<int> GetWavelengthsInRangeDesc(MethodParameter startWl, MethodParameter endWl, MethodParameter wlIncrement)
		{
			List<int> lstPoints = new List<int>();
			// Steps down from end by the increment, so start is only included when the span
			// divides evenly: start 400, end 410, increment 4 give 410, 406, 402. End below start
			// gives an empty list. The increment parameter's minimum of 1 keeps the loop moving.
			for (int i = (int)endWl; i >= (int)startWl; i -= (int)wlIncrement)
				lstPoints.Add(i);
			return lstPoints;
		}

		#endregion

		public override double KineticAddInitTime
		{
			get { return 5; }
		}

		public override double KineticAddCycleInitTime
		{
			get { return 5; }
		}

		public override bool CanSingle
		{
			get
			{
				// Single reads are allowed only while the wavelength-scan flag is clear.
				return (MeasType & MeasureTypes.WavelengthScan) == 0;
			}
		}

		public override bool IsSingle
		{
			get { return (MeasType & MeasureTypes.Monochromatic) > 0; }
		}

		public override bool CanWavelengthScan
		{
			get
			{
				if ((MeasType & MeasureTypes.WavelengthScan) == 0)
					return false;
				else
					return true;
			}
		}

		public override bool IsWavelengthScan
		{
			get
			{
				return CanWavelengthScan;
			}
		}

		public override bool CanMultiWavelengthScan
		{
			get
			{
				return true;
			}
		}

		// Mark the check box if true and wavelength range is more than 1.
		public override bool IsMultiWavelengthScan
		{
			// Uses the inclusive counts, so start equal to end counts as 1 and does not mark the
			// box; emission-only makes the excitation count 0.
			get { return ((ExWavelengthRange > 1) || (EmWavelengthRange > 1)); }
		}

        public override bool SupportsGeneralUsage
        {
            get { return CanSingle; }
        }

		public override ProcModes ProcessMode
		{
			set
			{
				base.ProcessMode = value;
				// Shaking is disallowed for end-point processing and allowed for every other mode.
				if (value == ProcModes.EndPoint)
					_bCanShake = false;
				else
					_bCanShake = true;
			}
		}

		public override PlateFormats PlateFormat
		{
			set
			{
				base.PlateFormat = value;
				this._bCanScan = IsScanAvailable();
				// If scan is not available for a given plate then one position in the plate is scanned.
				if (!_bCanScan)
				{
					// A plate that can't be scanned is measured at a single 1 by 1 position.
					_detectArea.X.Value = 1;
					_detectArea.Y.Value = 1;
				}
			}
		}

		public bool CanMultichromatic
		{
			get
			{
				if ((MeasType & (MeasureTypes.Multichromatic)) == 0)
					return false;
				else
					return true;
			}
		}

		public bool IsMultichromatic
		{
			get{ return CanMultichromatic;}
		}

		protected bool IsScanAvailable()
		{
			// Scanning is possible only with at most one kinetic cycle.
			if (_Kinetic.NrCycles > 1)
				return false;
			else
				return true;
		}

		protected string WLIncrementCommandPars
		{
			get
			{
				// Results are padded with spaces on both sides so they can be placed straight into
				// a command string; outside a scan a single space is returned.
				if (IsWavelengthScan)
				{
					if (EmissionOnly)
						return string.Format(" {0} ", EmWLIncrement.Value);
					else
						return string.Format(" {0} {1} ", ExWLIncrement.Value, EmWLIncrement.Value);
				}
				else
					return " ";
			}
		}
		
		protected override string CommandFilterParameters
		{
			get
			{
				if (this.IsWavelengthScan)
				{
					if (EmissionOnly)
						return String.Format("2 {0} {1}", StartEmission.Value, EndEmission.Value);
					else
						return String.Format("4 {0} {1} {2} {3}", StartExcitation.Value, EndExcitation.Value, StartEmission.Value, EndEmission.Value);
				}
				else if (IsMultichromatic)
				{
					StringBuilder builder = new StringBuilder();
					// The count is the number of pairs, doubled when excitation values are also
					// sent. With 2 pairs, excitation 400 and 450 and emission 500 and 550, the
					// result is "4 400 450 500 550"; emission-only gives "2 500 550". nrOfMultiWL
					// exists only after CreateMultiChromEmParameters, and its maximum of 4 matches
					// the four entries in each list.
					builder.Append(EmissionOnly ? nrOfMultiWL.Value : (int)nrOfMultiWL * 2);

					if(!EmissionOnly)
						for (int i = 0; i < nrOfMultiWL; i++)
						{
							builder.AppendFormat(" {0}", multiWLExcitationParams[i].Value.ToString());
						}
					// Only the first emission list is sent; multiWLEmission2Params is not part of
					// this string.
					for (int i = 0; i < nrOfMultiWL; i++)
					{
						builder.AppendFormat(" {0}", multiWLEmissionParams[i].Value.ToString());
					}

					return builder.ToString();
				}
				else
					return Fluoro.GetFilterParams(this, _instr);
			}
		}

		protected void CreateMultiChromExParameters()
		{
			multiWLExcitationParams.Clear();
			// Each of the four excitation entries starts at MinEx and has its own handler, which
			// updates the emission entry at the same index.
			multiWLExcitationParams.Add(new MethodParameter("ExcitationFilter", "", MinEx, MinEx, MaxEx, 1, ExWL1_OnChange, MethodAttributes.FilterWavelength));
			multiWLExcitationParams.Add(new MethodParameter("ExcitationFilter2", "", MinEx, MinEx, MaxEx, 1, ExWL2_OnChange, MethodAttributes.FilterWavelength));
			multiWLExcitationParams.Add(new MethodParameter("ExcitationFilter3", "", MinEx, MinEx, MaxEx, 1, ExWL3_OnChange, MethodAttributes.FilterWavelength));
			multiWLExcitationParams.Add(new MethodParameter("ExcitationFilter4", "", MinEx, MinEx, MaxEx, 1, ExWL4_OnChange, MethodAttributes.FilterWavelength));
		}

		protected void CreateMultiChromEmParameters()
		{
			multiWLEmissionParams.Clear();
			multiWLEmissionParams.Add(new MethodParameter("EmissionFilter", "", MinEm, new object[] { 1 }, MinEm, MaxEm, 1, MethodAttributes.FilterWavelength));
			multiWLEmissionParams.Add(new MethodParameter("EmissionFilter2", "", MinEm, new object[] { 1 }, MinEm, MaxEm, 1, MethodAttributes.FilterWavelength));
			multiWLEmissionParams.Add(new MethodParameter("EmissionFilter3", "", MinEm, new object[] { 1 }, MinEm, MaxEm, 1, MethodAttributes.FilterWavelength));
			multiWLEmissionParams.Add(new MethodParameter("EmissionFilter4", "", MinEm, new object[] { 1 }, MinEm, MaxEm, 1, MethodAttributes.FilterWavelength));
			
			// One to four wavelength pairs; a change recalculates the kinetic interval.
			nrOfMultiWL = new MethodParameter("NrOfWavelengthPairs", "", 1, 1, 4, 1, NrOfWLPairs_OnChange);
		}
		
		protected void CreateMultiChromEm2Parameters()
		{
			multiWLEmission2Params.Clear();
			multiWLEmission2Params.Add(new MethodParameter("Emission2Filter", "", MinEm, new object[] { 1 }, MinEm, MaxEm, 1, MethodAttributes.FilterWavelength));
			multiWLEmission2Params.Add(new MethodParameter("Emission2Filter2", "", MinEm, new object[] { 1 }, MinEm, MaxEm, 1, MethodAttributes.FilterWavelength));
			multiWLEmission2Params.Add(new MethodParameter("Emission2Filter3", "", MinEm, new object[] { 1 }, MinEm, MaxEm, 1, MethodAttributes.FilterWavelength));
			multiWLEmission2Params.Add(new MethodParameter("Emission2Filter4", "", MinEm, new object[] { 1 }, MinEm, MaxEm, 1, MethodAttributes.FilterWavelength));
		}

		protected void NrOfWLPairs_OnChange()
		{
			RecalcKineticInterval();
		}
		
		protected void ExWL1_OnChange()
		{
			// The matching emission's lower bound becomes excitation plus the minimum spread, with
			// no clamp to MinEm: excitation 400 and spread 20 give 420. The emission list must
			// already be filled, while the second emission list is updated only when it has an
			// entry at this index.
			multiWLEmissionParams[0].RefreshRange((int)multiWLExcitationParams[0] + ExEmMinSpread, MaxEm);
			if(multiWLEmission2Params.Count > 0)
				multiWLEmission2Params[0].RefreshRange((int)multiWLExcitationParams[0] + ExEmMinSpread, MaxEm);
		}

		protected void ExWL2_OnChange()
		{
			multiWLEmissionParams[1].RefreshRange((int)multiWLExcitationParams[1] + ExEmMinSpread, MaxEm);
			if (multiWLEmission2Params.Count > 1)
				multiWLEmission2Params[1].RefreshRange((int)multiWLExcitationParams[1] + ExEmMinSpread, MaxEm);
		}

		protected void ExWL3_OnChange()
		{
			multiWLEmissionParams[2].RefreshRange((int)multiWLExcitationParams[2] + ExEmMinSpread, MaxEm);
			if (multiWLEmission2Params.Count > 2)
				multiWLEmission2Params[2].RefreshRange((int)multiWLExcitationParams[2] + ExEmMinSpread, MaxEm);
		}

		protected void ExWL4_OnChange()
		{
			multiWLEmissionParams[3].RefreshRange((int)multiWLExcitationParams[3] + ExEmMinSpread, MaxEm);
			if (multiWLEmission2Params.Count > 3)
				multiWLEmission2Params[3].RefreshRange((int)multiWLExcitationParams[3] + ExEmMinSpread, MaxEm);
		}

		protected double TuningOverheadTimePerPoint
		{
			get
			{
				MethodParameter tmParam = GetCustomParameter("TuningOverheadTimePerPoint", null);
				if (tmParam != null)
					return tmParam;
				else
					return 0.124D;
			}
		}

		protected double FilterTuningTimePerNM
		{
			get
			{
				MethodParameter tmParam = GetCustomParameter("FilterTuningTimePerNM", null);
				if (tmParam != null)
					return tmParam;
				else
					return 0.02075D;
			}
		}

		/// <summary>
		/// Returns the number of points where the spread between Excitation and Emission is less than the Min Spread.
		/// </summary>
		public int NrOfPointInProtectedArea
		{
			get
			{
				int count = 0;
				
				foreach (int ex in this.ExcitationPoints)
				{
					foreach (int em in this.EmissionPoints)
					{
						// Every excitation/emission pair is tested, so the cost is the product of
						// both counts. Excitation 400 with emission 410, 420 and 430 and spread 20
						// counts only 410, because the difference of 20 for 420 is not below the
						// spread.
						if(em-ex < this.ExEmMinSpread)
							count++;
					}
				}

				return count;
			}
		}

		// Method to recalculate kinetic interval.
		protected void ShkParam_OnChange()
		{
			RecalcKineticInterval();
		}

		// Check if scan is available when the number of cycles change value.
		void Kinetic_KineticChanged(object sender, EventArgs e)
		{
			// Registered in the constructor, so changing the number of cycles re-decides whether
			// scanning is possible.
			this._bCanScan = IsScanAvailable();
		}

		void DetectionArea_AreaChanged(object sender, EventArgs e)
		{
			// A changed detection area recalculates the kinetic interval.
			RecalcKineticInterval();
		}

	}
}
