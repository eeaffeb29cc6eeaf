/*
 * Defines a luminescence variant of the tunable method. Assigning MeasType builds the parameter
 * list for monochromatic, multichromatic or wavelength-scan measurement and sets the allowed modes
 * and capabilities. The other members index into that list by position, so MeasType must be
 * assigned before IntegrationTime, NrOfWavelengths or any timing is read. GetCommands turns the
 * integration time into a LUM or LUMISCAN MEAS command. The timing properties estimate well, row
 * and column times from the integration time plus overheads, and RecalcKineticInterval turns those
 * into the kinetic interval's lower bound.
 */
namespace Apex.Device.Methods
{
    using Apex.Device.Cartridges;
    using Apex.Device.Filters;
    using Apex.Extensibility;
    using Apex.Extensibility.Data;
    using Apex.Extensibility.Device;
    using Apex.Extensibility.Interfaces;
    using Apex.Extensibility.Layouts;
    using Apex.LabwareLib;
    using static Nordanix.ResourceReader.Resources;
    using System;

    public class LumiTunableMethodV2 : TunableMethodV2
    {
        /// <summary>
        /// Value given to every emission parameter when UnfilteredEmission is turned on; the
        /// constructor sets it to 1.
        /// </summary>
        protected int FilterPositionForUnfilteredDetection;
        private bool mUnfilteredEmission;
        /// <summary>
        /// Default overheads for LedExtraTime; the MeasType setter replaces them with the custom
        /// parameters LoopCountOverhead and PreMeasTime when those exist.
        /// </summary>
        private double loopCountOverhead = 0.000131;
        private double preMeasTime = 0.01196;

        /// <summary>
        /// The method is created as monochromatic without kinetic settings.
        /// </summary>
        public LumiTunableMethodV2(string Name, FluoroNG instr, Apex.Device.Cartridges.Cartridge[] dependingCartridges, string methodLabel) : base(Name, instr, MeasureTypes.Monochromatic, null, dependingCartridges, methodLabel)
        {
            // The NH format is removed from the allowed formats, and Kinetic becomes both the only
            // allowed and the current result type.
            this._AllFormats &= ~PlateFormats.NH;
            this._currResType = this._allResTypes = ResultTypes.Kinetic;
            this.FilterPositionForUnfilteredDetection = 1;
        }

        /// <summary>
        /// Fluoro.TranslateTime splits the integration time into two integers, which go between
        /// fixed zero fields. The intro, increment and end parts come from the base class.
        /// </summary>
        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            int num;
            int num2;
            Fluoro.TranslateTime((double) this.IntegrationTime, out num, out num2);
            return new string[] { 
                $"MEAS {this.MeasCommand} {base.GetCommonCommandIntro(x, y)}{base.WLIncrementCommandPars}0 0 {num} {num2} 0 0 0 {base.GetCommonCommandEnd(x, y, ordTempl, ordKin)}"
             };
        }

        /// <summary>
        /// Produces six entries: four emission parameters, the wavelength count at index 4, and
        /// IntegrationTime at index 5, the indexes that NrOfWavelengths and IntegrationTime read.
        /// </summary>
        private void CreateMultiChromParameters()
        {
            base.CreateMultiChromEmParameters();
            string[] strArray;
            string[] strArray2;
            this.GetLegalFilterParams(out strArray, out strArray2);
            base.CreateParametersList(new MethodParameter[] { this.multiWLEmissionParams[0], this.multiWLEmissionParams[1], this.multiWLEmissionParams[2], this.multiWLEmissionParams[3], this.nrOfMultiWL, new MethodParameter("IntegrationTime", "", 0.14, 0.01, 100.0, 1E-06) });
        }

        /// <summary>
        /// Produces two entries, EmissionFilter then IntegrationTime, so IntegrationTime sits at
        /// index 1.
        /// </summary>
        private void CreateParameters()
        {
            // Without a custom filter set, the emission filter is chosen from the legal string
            // list returned by GetLegalFilterParams. With one, it is a numeric parameter bounded
            // by MinEm and MaxEm.
            if (!MethodProvider.IsCustomFilterSet(base.Label))
            {
                string[] strArray;
                string[] strArray2;
                this.GetLegalFilterParams(out strArray, out strArray2);
                base.CreateParametersList(new MethodParameter[] { new MethodParameter("EmissionFilter", Text.GetText("MethodEmissionWL"), "", strArray2), new MethodParameter("IntegrationTime", Text.GetText("MethodIntegrationTime"), 0.14, 0.01, 100.0, 1E-06) });
            }
            else
            {
                object[] integerValueList = new object[] { 0, 1 };
                base.CreateParametersList(new MethodParameter[] { new MethodParameter("EmissionFilter", Text.GetText("MethodEmissionWL"), this.MinEm, integerValueList, this.MinEm, this.MaxEm, 1.0), new MethodParameter("IntegrationTime", Text.GetText("MethodIntegrationTime"), 0.14, 0.01, 100.0, 1E-06) });
            }
        }

        /// <summary>
        /// Keeps the upper bound of the start wavelength's range at the current end wavelength.
        /// </summary>
        protected void EmWLEndParam_OnChange()
        {
            this.EmStartWL.RefreshRange(this.MinEm, (double) this.EmEndWL);
        }

        public override float InitTime =>
            20f;

        /// <summary>
        /// Index 1 matches the two-entry list from CreateParameters. Index 5 matches the
        /// multichromatic and wavelength-scan lists.
        /// </summary>
        public MethodParameter IntegrationTime =>
            (this.IsSingle ? base.Parameters[1] : base.Parameters[5]);

        public override FilterMeasureTech FilterTech =>
            FilterMeasureTech.Luminescence;

        /// <summary>
        /// The extra per-measurement time grows with integration time up to a cap of 100 ms.
        /// </summary>
        private double LedExtraTime
        {
            get
            {
                // The integration time in seconds becomes whole milliseconds, with the fraction
                // truncated.
                int integrationMs = (int) (((double) this.IntegrationTime) / 0.001);
                // For example, 0.14 s gives 140 ms, which caps to 100 and yields 100 * 0.000131 +
                // 0.01196 = 0.02506.
                if (integrationMs >= 100)
                {
                    return ((100.0 * this.loopCountOverhead) + this.preMeasTime);
                }
                return ((integrationMs * this.loopCountOverhead) + this.preMeasTime);
            }
        }

        /// <summary>
        /// A wavelength scan uses LUMISCAN, and every other type uses LUM.
        /// </summary>
        protected virtual string MeasCommand =>
            (this.IsWavelengthScan ? "LUMISCAN" : "LUM");

        /// <summary>
        /// Index 4 holds the wavelength count only in the multichromatic list; other types get
        /// null.
        /// </summary>
        public MethodParameter NrOfWavelengths =>
            (this.IsMultichromatic ? base.Parameters[4] : null);

        public override MeasureTech MeasTech =>
            MeasureTech.Luminescence;

        /// <summary>
        /// Only the setter is overridden, so reads use the base getter.
        /// </summary>
        public override MeasureTypes MeasType
        {
            set
            {
                // The base setter runs first. It validates the value, strips the derived flags and
                // stores _CurrentType, which the switch below reads.
                base.MeasType = value;
                // The overrides are read before the parameters are rebuilt, so the new parameter
                // set's timings use them.
                MethodParameter customParameter = base.GetCustomParameter("LoopCountOverhead", null);
                if (customParameter != null)
                {
                    this.loopCountOverhead = (double) customParameter;
                }
                customParameter = base.GetCustomParameter("PreMeasTime", null);
                if (customParameter != null)
                {
                    this.preMeasTime = (double) customParameter;
                }
                // The default branch also catches any type not listed here and builds the
                // monochromatic parameters.
                switch (base._CurrentType)
                {
                    case MeasureTypes.Monochromatic:
                    default:
                        this.CreateParameters();
                        this._allmodes = ProcModes.Well | ProcModes.Column | ProcModes.Row;
                        this._bCanKinetic = true;
                        this._bCanScan = base.IsScanAvailable();
                        break;

                    case MeasureTypes.Multichromatic:
                        this.CreateMultiChromParameters();
                        this._allmodes = ProcModes.Well | ProcModes.Column | ProcModes.Row;
                        this._bCanKinetic = true;
                        this._bCanScan = base.IsScanAvailable();
                        break;

                    // Wavelength scan has no excitation range, allows only well mode and no
                    // kinetic measurement. The parameter list is assigned directly with
                    // IntegrationTime at index 5.
                    case MeasureTypes.WavelengthScan:
                    {
                        this.ExStartWL.RefreshRange(0.0, 0.0);
                        this.ExEndWL.RefreshRange(0.0, 0.0);
                        base._params = new MethodParameter[] { new MethodParameter("EmMinWL", Text.GetText("MethodEmWLMin"), this.MinEm, 0.0, 1000.0, 1.0, MethodAttributes.Hidden), new MethodParameter("EmMaxWL", Text.GetText("MethodEmWLMax"), this.MaxEm, 0.0, 1000.0, 1.0, MethodAttributes.Hidden), new MethodParameter("FilterCarrier", Text.GetText("FilterCarrier"), base.GetFilterCarrier(false), new string[] { base.GetFilterCarrier(true) }, MethodAttributes.ReadOnly), this.EmStartWL, this.EmEndWL, new MethodParameter("IntegrationTime", Text.GetText("MethodIntegrationTime"), 0.14, 0.01, 100.0, 1E-06, MethodAttributes.Normal), this.ExWLIncrement, this.EmWLIncrement };
                        this._allmodes = ProcModes.Well;
                        this._bCanKinetic = false;
                        this._bCanScan = base.IsScanAvailable();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The getter returns only the stored flag; the setter writes the parameter values.
        /// </summary>
        public override bool UnfilteredEmission
        {
            get
            {
                return this.mUnfilteredEmission;
            }
            set
            {
                // Every parameter whose name contains "Emission" is set, either to the unfiltered
                // position or back to its Min.
                foreach (MethodParameter parameter in base.Parameters)
                {
                    if (parameter.Name.Contains("Emission"))
                    {
                        parameter.Value = value ? this.FilterPositionForUnfilteredDetection : parameter.Min;
                    }
                }
                this.mUnfilteredEmission = value;
            }
        }

        /// <summary>
        /// A wavelength scan names one value per emission point. For example, points 500 and 510
        /// give "Em500nm" and "Em510nm".
        /// </summary>
        public override string[] NamesForValues
        {
            get
            {
                string[] strArray = new string[this.ValuesPerWell];
                int index = 0;
                // The array size comes from ValuesPerWell, which equals the emission point count
                // for a wavelength scan.
                if (this.IsWavelengthScan)
                {
                    foreach (int emissionPoint in this.EmissionPoints)
                    {
                        strArray[index++] = $"Em{emissionPoint}nm";
                    }
                    return strArray;
                }
                return base.NamesForValues;
            }
        }

        /// <summary>
        /// The drive time is chosen by fly mode and added to the pure well time multiplied by the
        /// layout's column count.
        /// </summary>
        public override float RowTime
        {
            get
            {
                double rowDriveTime;
                if (!(bool) base.FlyMode)
                {
                    rowDriveTime = base.RowDriveTime;
                }
                else
                {
                    rowDriveTime = base.OTFRowDriveTime;
                }
                return (float) (rowDriveTime + (this.WellPureTime * Layout.GetCols(base._CurrentFormat, this._lay)));
            }
        }

        public override float ColTime
        {
            get
            {
                double colDriveTime;
                if (!(bool) base.FlyMode)
                {
                    colDriveTime = base.ColDriveTime;
                }
                else
                {
                    colDriveTime = base.OTFColDriveTime;
                }
                // The same formula as RowTime, using the column drive time and the layout's row
                // count.
                return (float) (colDriveTime + (this.WellPureTime * Layout.GetRows(base._CurrentFormat, this._lay)));
            }
        }

        /// <summary>
        /// Per-well time estimate used by RowTime-style timing and reporting.
        /// </summary>
        public override float WellTime
        {
            get
            {
                double num;
                // Example: integration 0.14 with 3 emission points and 1 excitation point gives
                // (0.5 + 0.14) * 3 * 1 = 1.92.
                if (this.IsWavelengthScan)
                {
                    num = ((0.5 + (double) this.IntegrationTime) * this.EmissionPoints.Length) * base.ExcitationPoints.Length;
                }
                else
                {
                    // Starts from a fixed 1.7 overhead.
                    num = 1.7;
                    // With more than one point in X the area time is added; otherwise the kinetic
                    // cycles are added. For example, interval 1, 10 cycles and integration 0.14
                    // give 1.7 + (1 + 0.0187 + 0.02506) * 10 = 12.1366.
                    if ((int) base._detectArea.X > 1)
                    {
                        num += this.WellPureTime;
                    }
                    else
                    {
                        num += (((double) this.Kinetic.Interval.Value + 0.0187) + this.LedExtraTime) * ((int) this.Kinetic.NrCycles.Value);
                    }
                }
                return (float) num;
            }
        }

        /// <summary>
        /// Time for the measurement points of one well, excluding travel between wells.
        /// </summary>
        private double WellPureTime
        {
            get
            {
                double num = (double) this.IntegrationTime + 0.037;
                // In fly mode the per-well time comes from OTFWellTime instead of the integration
                // time, and it is doubled when the area has more than one point.
                if ((bool) base.FlyMode)
                {
                    num = base.OTFWellTime;
                    if (((int) base._detectArea.X * (int) base._detectArea.Y) > 1)
                    {
                        num *= 2.0;
                    }
                    return num;
                }
                // X takes precedence: only one side multiplies the time, and X*Y is not used. With
                // integration 0.14 the single-point time is 0.14 + 0.037 + 0.02506 = 0.20206, so
                // X=3 gives 0.60618.
                num += this.LedExtraTime;
                if ((int) base._detectArea.X > 1)
                {
                    return ((double) base._detectArea.X * num);
                }
                if ((int) base._detectArea.Y > 1)
                {
                    num = (double) base._detectArea.Y * num;
                }
                return num;
            }
        }

        /// <summary>
        /// Sets the lower bound of the kinetic interval from the estimated time for one cycle, and
        /// does nothing while no layout is stored.
        /// </summary>
        protected override void RecalcKineticInterval()
        {
            if (this._lay == null)
            {
                return;
            }
            // A fixed 2 s is added, plus the shaker's estimate truncated to whole seconds when
            // shaking is set. This reconfigures the instrument's shaker as GetShakingTime does.
            int extraTime = 2;
            if ((int) this.Shaking.Duration > 0)
            {
                base._instr.Shaker.Type = this.Shaking.Type;
                base._instr.Shaker.Intensity = (ShakeIntensity) this.Shaking.Intensity.Value;
                base._instr.Shaker.Duration = (int) this.Shaking.Duration;
                extraTime += (int) base._instr.Shaker.EstimTime;
            }
            double interval;
            // Example for row mode: a RowTime of 2.3 over rows 1 to 8 gives 18.4 + 2 = 20.4, which
            // rounds up to a lower bound of 21.
            switch (this.ProcessMode)
            {
                case ProcModes.Column:
                    interval = this.ColTime * ((this._lay.MaxCol - this._lay.MinCol) + 1);
                    if (this.IsMultichromatic)
                    {
                        // Each additional wavelength adds a full pass plus SetWevelengthTime for
                        // the switch. For example, 3 wavelengths turn 10 into 10 * 3 + 2 * 4 = 38.
                        interval = (interval * this.ValuesPerWell) + ((this.ValuesPerWell - 1) * this.SetWevelengthTime);
                    }
                    interval += extraTime;
                    break;

                // Well mode uses neither the layout span nor the extra time.
                case ProcModes.Well:
                    // The interval is at least Fluoro.FastKineticMinInterval, or the integration
                    // time when that is larger.
                    if ((double) this.IntegrationTime < Fluoro.FastKineticMinInterval)
                    {
                        interval = Fluoro.FastKineticMinInterval;
                    }
                    else
                    {
                        interval = (double) this.IntegrationTime;
                    }
                    if (this.IsMultichromatic)
                    {
                        interval *= this.ValuesPerWell;
                    }
                    break;

                default:
                    interval = this.RowTime * ((this._lay.MaxRow - this._lay.MinRow) + 1);
                    if (this.IsMultichromatic)
                    {
                        interval = (interval * this.ValuesPerWell) + ((this.ValuesPerWell - 1) * this.SetWevelengthTime);
                    }
                    interval += extraTime;
                    break;
            }
            // A scan's interval is capped at 65535, the upper bound used below.
            if (this.IsScan && (interval > 65535.0))
            {
                interval = 65535.0;
            }
            // Well mode keeps the exact lower bound, while the other modes round it up to whole
            // seconds.
            if (this.ProcessMode == ProcModes.Well)
            {
                this.Kinetic.Interval.RefreshRange(interval, 65535.0);
            }
            else
            {
                this.Kinetic.Interval.RefreshRange(Math.Ceiling(interval), 65535.0);
            }
            // With a single cycle, the interval value is moved to the new minimum.
            if ((int) this.Kinetic.NrCycles == 1)
            {
                this.Kinetic.Interval.Value = this.Kinetic.Interval.Min;
            }
        }

        /// <summary>
        /// The base handler runs first. IntegrationTime is read-only while fly mode is on, since
        /// WellPureTime then uses OTFWellTime instead of it.
        /// </summary>
        protected override void OnFlyModeChanged(bool enabled)
        {
            base.OnFlyModeChanged(enabled);
            if (enabled)
            {
                this.IntegrationTime.ApplyAttribute(MethodAttributes.ReadOnly);
                return;
            }
            this.IntegrationTime.RemoveAttribute(MethodAttributes.ReadOnly);
        }

        /// <summary>
        /// Added in the row and column interval formulas once for each wavelength after the first.
        /// </summary>
        protected virtual double SetWevelengthTime
        {
            get
            {
                return 4.0;
            }
        }

        /// <summary>
        /// A wavelength scan gives the number of emission points, multichromatic gives the
        /// wavelength count parameter, and otherwise the base value of 1 applies.
        /// </summary>
        public override int ValuesPerWell
        {
            get
            {
                if (this.IsWavelengthScan)
                {
                    return this.EmissionPoints.Length;
                }
                if (this.IsMultichromatic)
                {
                    return (int) this.NrOfWavelengths;
                }
                return base.ValuesPerWell;
            }
        }
    }
}
