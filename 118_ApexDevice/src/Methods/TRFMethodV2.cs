/*
 * Configures and runs a time-resolved fluorescence measurement, in a single-emission or
 * dual-emission (bichromatic) form chosen from the depending cartridge's filter set. Setting
 * MeasType rebuilds the ordered parameter list from cartridge custom parameters and recomputes the
 * hidden pulse delay. The index-based accessors, GetCommands and the timing estimates all read
 * that list. WellPureTime feeds WellTime, RowTime and ColTime, and those in turn set the minimum
 * kinetic interval in RecalcKineticInterval. Fly-mode hooks hide the pulse count and can disable
 * scanning.
 */
using System;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Device.Cartridges;
using Apex.Remoting;
using Apex.Device.Filters;
using Apex.Extensibility.Layouts;

namespace Apex.Device.Methods
{
    /// <summary>
    ///     The class TRF method.
    /// </summary>
    public class TRFMethodV2 : DetectionMethodV2
    {
        /// <summary>
        /// Per-pulse time budget, refreshed from the "MaxPulseTime" custom parameter each time
        /// MeasType is set; RecalcPulseDelay gives PulseDelay whatever remains after integration
        /// and delay-to-measure.
        /// </summary>
        private double maxPulseTime = 0;
        /// <summary>
        /// Extra pulses added to NrOfPulses when WellPureTime estimates a well; read from
        /// "LedCheckPulses", default 0.
        /// </summary>
        private int ledCheckPulses = 0;

        /// <summary>
        ///     Instantiates the class without depending cartridges.
        /// </summary>
        public TRFMethodV2(string name, FluoroNG instr)
            : this(name, instr, null, "")
        { }

        /// <summary>
        ///     Instantiates the class.
        /// </summary>
        /// <param name="name">The name of the method</param>
        /// <param name="instr">The instrument instance.</param>
        public TRFMethodV2(string name
                    , FluoroNG instr
                    , Cartridge[] dependingCartridges
                    , string methodLabel)
            : base(  name
                    , instr
                    , MeasureTypes.Time
                    , new Kinetic(1, (dependingCartridges != null && dependingCartridges[0] != null) ? (int)dependingCartridges[0].GetCustomParameterMaximum("KineticCycleMaximum", -1) : -1, 0, UInt16.MaxValue)
                    , new DetectionAreaV2()
                    , dependingCartridges
                    , methodLabel)
        {
            // Replaces the empty detection area handed to the base constructor with a 28 by 28
            // area bound to this method; WellTime and WellPureTime test its X and Y to detect a
            // well scan.
            this._detectArea = new DetectionAreaV2(28, 28, this);

            // Bichromatic is chosen only when a first cartridge and a label exist and the label's
            // filter set uses both Channel1 and Channel2; every other case falls back to Time.
            if (dependCarts != null && dependCarts[0] != null && !String.IsNullOrEmpty(methodLabel))
            {
                FilterSet filtSet = dependCarts[0].GetFilterSet(methodLabel);
                if (filtSet.UsedChannel == (FilterChannels.Channel1 | FilterChannels.Channel2))
                {
                    // Setting MeasType below runs the overriding setter, which builds the
                    // parameter list for the chosen type.
                    this._AllTypes = MeasureTypes.Bichromatic;
                    this.MeasType = MeasureTypes.Bichromatic;
                }
                else
                {
                    this.MeasType = MeasureTypes.Time;
                }
            }
            else
            {
                this.MeasType = MeasureTypes.Time;
            }

            // These assignments follow the MeasType setter, so the parameter list and pulse delay
            // already exist when shaking is set up.
            this._currResType = this._allResTypes = ResultTypes.Volts;
            this._AllFormats |= PlateFormats.Slide;
            this._bCanShake = true;
            // Changes to the shake parameters call ShkParam_OnChange, which recalculates the
            // kinetic interval.
            this._Shaking = new ShakeMethod(0, instr, ShkParam_OnChange);
        }

        /// <summary>
        ///     Measurement types.
        /// </summary>
        /// <seealso cref="Apex.Device.Methods.MeasurementMethod.MeasType">
        /// Inherited member
        /// </seealso>
        public override MeasureTypes MeasType
        {
            set
            {
                // maxPulseTime and ledCheckPulses are read before the switch, so the
                // RecalcPulseDelay call at the end uses the current budget.
                base.MeasType = value;

                MethodParameter pMaxPulseTime = this.GetCustomParameter("MaxPulseTime"
                    , new MethodParameter("MaxPulseTime", "MaxPulseTime", 0.00794, 0.00794, 0.00794, 0.000001));
                this.maxPulseTime = (double)pMaxPulseTime;

                MethodParameter pLedCheckPulses = this.GetCustomParameter("LedCheckPulses"
                    , new MethodParameter("LedCheckPulses", "LedCheckPulses", 0, 0.0, 0.0, 1.0));
                this.ledCheckPulses = (int)pLedCheckPulses;

                // Both branches build lists in the same order, but Bichromatic inserts
                // EmissionFilter2 at index 2, shifting every later parameter up by one; the index
                // accessors below depend on this layout.
                switch (_CurrentType)
                {
                    case MeasureTypes.Time:
                        {
                            // Each limit is read from the cartridge's custom parameters, and the
                            // built-in defaults apply only when the cartridge has none; the value,
                            // min, max and step then seed the user-facing parameter.
                            MethodParameter LedTimeLimits = this.GetCustomParameter("LedTimeLimits"
                                , new MethodParameter("LedTimeLimits", "", 0.00005, 0.00005, 0.00005, 0.000001));
                            MethodParameter Delay2MeasLimits = this.GetCustomParameter("Delay2MeasLimits"
                                , new MethodParameter("Delay2MeasLimits", "", 0.0004, 0.0000, 0.0010, 0.000001));
                            MethodParameter IntegrationTimeLimits = this.GetCustomParameter("IntegrationTimeLimits"
                                , new MethodParameter("IntegrationTimeLimits", "", 0.0020, 0.00001, 0.0100, 0.000001));
                            MethodParameter NumberOfPulsesLimits = this.GetCustomParameter("NumberOfPulsesLimits"
                                , new MethodParameter("NumberOfPulsesLimits", "", 20, 1, 1000000, 1));

                            string[] exWLs, emWLs;
                            GetLegalFilterParams(out exWLs, out emWLs);
                            // Deley2MeasTime and IntegrationTime register RecalcPulseDelay as
                            // their change handler, so editing either one immediately updates the
                            // hidden PulseDelay.
                            CreateParametersList(new MethodParameter[]  {
                                new MethodParameter("ExcitationFilter", Nordanix.ResourceReader.Resources.Text.GetText("MethodExcitationWL"), exWLs[0], exWLs),
                                new MethodParameter("EmissionFilter", Nordanix.ResourceReader.Resources.Text.GetText("MethodEmissionWL"), emWLs[0], emWLs),
                                new MethodParameter("LedTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodLedTime"), LedTimeLimits.Value, LedTimeLimits.Min, LedTimeLimits.Max, LedTimeLimits.Step),
                                new MethodParameter("NrOfPulses", Nordanix.ResourceReader.Resources.Text.GetText("MethodNrOfPulses"), NumberOfPulsesLimits.Value, NumberOfPulsesLimits.Min, NumberOfPulsesLimits.Max, NumberOfPulsesLimits.Step),
                                new MethodParameter("PulseDelay", Nordanix.ResourceReader.Resources.Text.GetText("MethodPulseDelay"), 0.00001, 0, 1, 1E-06, MethodAttributes.Hidden),    //calculated
                                new MethodParameter("Deley2MeasTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodDeley2MeasTime"), Delay2MeasLimits.Value, Delay2MeasLimits.Min, Delay2MeasLimits.Max, Delay2MeasLimits.Step, RecalcPulseDelay, MethodAttributes.ReadOnly),
                                new MethodParameter("IntegrationTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodIntegrationTime"), IntegrationTimeLimits.Value, IntegrationTimeLimits.Min, IntegrationTimeLimits.Max, IntegrationTimeLimits.Step, RecalcPulseDelay, MethodAttributes.ReadOnly)
                            });
                            _allmodes = ProcModes.EndPoint | ProcModes.Kinetic | ProcModes.Scan;
                            _bCanKinetic = true;
                            _bCanScan = true;
                        }
                        break;

                    case MeasureTypes.Bichromatic:
                        {
                            // Bichromatic reads its limits under keys ending in "2", with shorter
                            // default delay-to-measure and integration times than Time mode.
                            MethodParameter LedTimeLimits = this.GetCustomParameter("LedTimeLimits2"
                                , new MethodParameter("LedTimeLimits", "", 0.00005, 0.00005, 0.00005, 0.000001));
                            MethodParameter Delay2MeasLimits = this.GetCustomParameter("Delay2MeasLimits2"
                                , new MethodParameter("Delay2MeasLimits", "", 0.00001, 0.0000, 0.0010, 0.000001));
                            MethodParameter IntegrationTimeLimits = this.GetCustomParameter("IntegrationTimeLimits2"
                                , new MethodParameter("IntegrationTimeLimits", "", 0.0002, 0.00001, 0.0100, 0.000001));
                            MethodParameter NumberOfPulsesLimits = this.GetCustomParameter("NumberOfPulsesLimits2"
                                , new MethodParameter("NumberOfPulsesLimits", "", 20, 1, 1000000, 1));

                            string[] exWLs, emWLs1, emWLs2;
                            GetLegalFilterParams(out exWLs, out emWLs1, out emWLs2);
                            CreateParametersList(new MethodParameter[]  {
                                new MethodParameter("ExcitationFilter", Nordanix.ResourceReader.Resources.Text.GetText("MethodExcitationWL"), exWLs[0], exWLs),
                                new MethodParameter("EmissionFilter1", Nordanix.ResourceReader.Resources.Text.GetText("MethodEmissionWL"), emWLs1[0], emWLs1),
                                new MethodParameter("EmissionFilter2", Nordanix.ResourceReader.Resources.Text.GetText("MethodEmissionWL2"), emWLs2[0], emWLs2),
                                new MethodParameter("LedTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodLedTime"), LedTimeLimits.Value, LedTimeLimits.Min, LedTimeLimits.Max, LedTimeLimits.Step),
                                new MethodParameter("NrOfPulses", Nordanix.ResourceReader.Resources.Text.GetText("MethodNrOfPulses"), NumberOfPulsesLimits.Value, NumberOfPulsesLimits.Min, NumberOfPulsesLimits.Max, NumberOfPulsesLimits.Step),
                                new MethodParameter("PulseDelay", Nordanix.ResourceReader.Resources.Text.GetText("MethodPulseDelay"), 0.00001, 0, 1, 1E-06, MethodAttributes.Hidden),  //calculated
                                new MethodParameter("Deley2MeasTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodDeley2MeasTime"), Delay2MeasLimits.Value, Delay2MeasLimits.Min, Delay2MeasLimits.Max, Delay2MeasLimits.Step, RecalcPulseDelay, MethodAttributes.ReadOnly),
                                new MethodParameter("IntegrationTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodIntegrationTime"), IntegrationTimeLimits.Value, IntegrationTimeLimits.Min, IntegrationTimeLimits.Max, IntegrationTimeLimits.Step, RecalcPulseDelay, MethodAttributes.ReadOnly)
                            });
                            _allmodes = ProcModes.EndPoint | ProcModes.Kinetic | ProcModes.Scan;
                            _bCanKinetic = true;
                            _bCanScan = true;

                        }
                        break;
                }
                // Without this call PulseDelay would keep its placeholder 0.00001 instead of the
                // value derived from the new limits.
                RecalcPulseDelay();	//recalculate the PulseDelay with the new selected Filters
            }
        }

        protected MethodParameter LedTime
        {
            get
            {
                // LedTime sits at index 2 in the Time list and at index 3 in the Bichromatic list;
                // the bit-0 test on MeasType picks the offset, so the list order and the enum bits
                // must stay in step.
                return ((int)this.MeasType & 0x01) > 0 ? Parameters[2] : Parameters[3];
            }
        }
        protected MethodParameter NrOfPulses
        {
            get
            {
                return ((int)this.MeasType & 0x01) > 0 ? Parameters[3] : Parameters[4];
            }
        }
        protected MethodParameter PulseDelay
        {
            get
            {
                return ((int)this.MeasType & 0x01) > 0 ? Parameters[4] : Parameters[5];
            }
        }
        protected MethodParameter Deley2MeasTime
        {
            get
            {
                return ((int)this.MeasType & 0x01) > 0 ? Parameters[5] : Parameters[6];
            }
        }
        protected MethodParameter IntegrationTime
        {
            get
            {
                return ((int)this.MeasType & 0x01) > 0 ? Parameters[6] : Parameters[7];
            }
        }


        /// <summary>
        /// Builds the single "MEAS TR" command for the well at x, y, with every time converted by
        /// Fluoro.TranslateTime into an integer and a unit.
        /// </summary>
        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            // Unit is overwritten by each TranslateTime call, so the unit written into the command
            // is the one from IntegrationTime, the last conversion.
            int ledTime, pulseDelay, Del2Meas, IntTime, Unit;

            Fluoro.TranslateTime((double)LedTime, out ledTime, out Unit);
            Fluoro.TranslateTime((double)PulseDelay, out pulseDelay, out Unit);
            Fluoro.TranslateTime((double)Deley2MeasTime, out Del2Meas, out Unit);
            Fluoro.TranslateTime((double)IntegrationTime, out IntTime, out Unit);
            return new string[]
            {
                String.Format("MEAS TR {0} {1} {2} {3} {4} {5} {6} 0 {7}"
                , GetCommonCommandIntro(x, y)
                , ledTime
                , Del2Meas	//Delay2MeasTime
                , IntTime	//Integration Time
                , Unit	//Integration Time Unit
                , NrOfPulses.Value
                , pulseDelay
                , GetCommonCommandEnd(x, y, ordTempl, ordKin)
                )
            };
        }

        /// <summary>
        ///     Gets the measurement technique.
        /// </summary>
        /// <value>See <see cref="MeasureTech"/>.</value>
        /// <seealso cref="Apex.Device.Methods.MeasurementMethod.MeasTech">
        /// Inherited member
        /// </seealso>
        /// <returns>See <see cref="MeasureTech"/>.</returns>
        public override MeasureTech MeasTech
        {
            get
            {
                // Any type that carries the Bichromatic bit reports the dual technique; every
                // other type reports single time-resolved fluorescence.
                return (((int)MeasType & (int)MeasureTypes.Bichromatic) == 0 ? MeasureTech.TimeResolvedFluorescence : MeasureTech.TimeResolvedFluorescenceDual);
            }
        }
        public override float InitTime
        {
            get { return 20.0f; }
        }
        public override float WellTime
        {
            get
            {
                // A fixed 1.7 s per well, plus either the scan time or the kinetic run time; for
                // example, an interval of 10 with 3 cycles gives 1.7 + 10.0187 * 3 = 31.7561.
                double wellTime = 1.7;
                // A detection area wider than one point counts as a well scan and uses
                // WellPureTime, which already multiplies by the scan points.
                if ((int)this._detectArea.X > 1) //well scan
                {
                    wellTime += this.WellPureTime;
                }
                else
                {
                    wellTime += (((double)this.Kinetic.Interval.Value + 0.0187) * (int)this.Kinetic.NrCycles.Value);
                }
                return (float)wellTime;
            }
        }
        public override float RowTime
        {
            get
            {
                double rowtime;
                if ((bool)this.FlyMode == false)
                {
                    // Row time is the drive time plus one WellPureTime for each column of the
                    // current format and layout; on-the-fly mode swaps in the base class's OTF
                    // drive time.
                    rowtime = (this.RowDriveTime + this.WellPureTime * Layout.GetCols(_CurrentFormat, _lay));
                }
                else //OTF mode
                {
                    rowtime = (base.OTFRowDriveTime + this.WellPureTime * Layout.GetCols(_CurrentFormat, _lay));
                }

                return (float)rowtime;
            }
        }
        public override float ColTime
        {
            get
            {
                double coltime;
                if ((bool)this.FlyMode == false)
                {
                    // Same as RowTime but per column: drive time plus one WellPureTime for each
                    // row of the layout.
                    coltime = (this.ColDriveTime + this.WellPureTime * Layout.GetRows(_CurrentFormat, _lay));
                }
                else //OTF mode
                {
                    coltime = (base.OTFColDriveTime + this.WellPureTime * Layout.GetRows(_CurrentFormat, _lay));
                }

                return (float)coltime;
            }
        }

        /// <summary>
        /// Estimated measuring time of one well, in seconds, excluding drive time.
        /// </summary>
        private double WellPureTime
        {
            get
            {
                double wellTime;
                if ((bool)this.FlyMode == false)
                {
                    // One pulse cycle is LedTime + PulseDelay + Deley2MeasTime + IntegrationTime;
                    // with the Time defaults that is 0.00005 + 0.00554 + 0.0004 + 0.0020 = 0.00799
                    // s, and times 20 pulses it gives 0.1598 s.
                    wellTime = (double)this.LedTime + (double)this.PulseDelay + (double)this.Deley2MeasTime + (double)this.IntegrationTime;
                    wellTime = (((int)this.NrOfPulses + ledCheckPulses) * wellTime);
                    if ((int)this._detectArea.X > 1) //well scan
                    {
                        // Each scan point adds 0.037 s; an X of 3 turns 0.1598 into 3 * (0.1598 +
                        // 0.037) = 0.5904 s. X is checked first, so Y counts only when X is not
                        // above 1.
                        wellTime = (double)this._detectArea.X * (wellTime + 0.037);
                    }
                    else if ((int)this._detectArea.Y > 1) //well scan
                    {
                        wellTime = (double)this._detectArea.Y * (wellTime + 0.037);
                    }
                }
                else //OTF mode
                {
                    // On-the-fly timing ignores the pulse settings and takes the base OTF well
                    // time, doubled when the detection area has more than one point.
                    wellTime = base.OTFWellTime;
                    if ((int)this._detectArea.X * (int)this._detectArea.Y > 1)
                    {
                        wellTime *= 2.0;
                    }
                }
                return wellTime;
            }
        }

        public override string[] NamesForValues
        {
            get
            {
                // In bichromatic mode the two value names come from EmissionFilter1 and
                // EmissionFilter2, at indices 1 and 2 of the list built by the MeasType setter.
                return (MeasType & MeasureTypes.Bichromatic) != 0 ? new string[]
                {
                    GetEmWLValueName(Parameters[1]),GetEmWLValueName(Parameters[2])
                } : base.NamesForValues;
            }
        }

        public override int ValuesPerWell
        {
            get { return ((MeasType & MeasureTypes.Bichromatic) != 0 ? 2 : 1); }
        }

        public override FilterMeasureTech FilterTech
        {
            get { return FilterMeasureTech.TimeResolved; }
        }

        protected void ShkParam_OnChange()
        {
            // Shaking adds to each kinetic cycle, so a change to its settings has to raise or
            // lower the minimum interval.
            this.RecalcKineticInterval();
        }

        /// <summary>
        /// Gives PulseDelay whatever is left of maxPulseTime after IntegrationTime and
        /// Deley2MeasTime, clamped at zero and rounded to 7 decimals; Time defaults give 0.00794 -
        /// 0.0020 - 0.0004 = 0.00554 s, and Bichromatic defaults give 0.00794 - 0.0002 - 0.00001 =
        /// 0.00773 s.
        /// </summary>
        protected void RecalcPulseDelay()
        {
            double delay = this.maxPulseTime - (double)this.IntegrationTime -(double)this.Deley2MeasTime;
            if (delay < 0)
                delay = 0;

            delay = Math.Round(delay, 7);
            this.PulseDelay.Value = delay;
        }

        public override double KineticAddCycleInitTime
        {
            get 
            {
                // Extra start-up time per kinetic cycle: 10 s on the EMax and EMaxPlus families, 1
                // s on others.
                return this.IsSinglePmtInstrument ? 10.0f : 1.0f;
            }
        }

        private bool IsSinglePmtInstrument
        {
            get
            {
                return this._instr.Config.InstrumentIdentity.Family == InstrumentFamily.EMax ||
                    this._instr.Config.InstrumentIdentity.Family == InstrumentFamily.EMaxPlus;
            }
        }

        /// <summary>
        /// Sets the lowest allowed kinetic interval to the estimated time of one full cycle,
        /// rounded up to whole seconds.
        /// </summary>
        protected override void RecalcKineticInterval()
        {
            //have to check that the layout is not null
            if (this._lay == null)
                return;

            // Seconds added on top of the drive and well times: 2 for single-emission TRF, plus
            // the estimated shake time.
            int pureShakingTime = 0;

            //first consider measurement time
            if (this.MeasTech == MeasureTech.TimeResolvedFluorescence)
                pureShakingTime += 2;

            //then consider shaking before measurement
            if ((int)this.Shaking.Duration > 0)
            {
                // The instrument's shaker is loaded with this method's shake settings so its
                // EstimTime reflects them; this changes the shared shaker object as a side effect.
                this._instr.Shaker.Type = this.Shaking.Type;
                this._instr.Shaker.Intensity = (ShakeIntensity)((int)this.Shaking.Intensity.Value);
                this._instr.Shaker.Duration = (int)this.Shaking.Duration;
                pureShakingTime += (int)this._instr.Shaker.EstimTime;
            }

            // On single-PMT instruments with two values per well, the row or column time is
            // doubled.
            double wellscanIdentifier = (this.IsSinglePmtInstrument && this.ValuesPerWell > 1) ? 2.0 : 1.0;

            double maxprocTime;
            switch (this.ProcessMode)
            {
                case ProcModes.Row:
                default:
                    // Row time times the number of layout rows, plus shaking and cycle start-up;
                    // for example, a RowTime of 2.0 over rows 1 to 8 with the factor 2 and a 10 s
                    // start-up gives 2 * 2 * 8 + 10 = 42 s.
                    maxprocTime = (this.RowTime * wellscanIdentifier) * (this._lay.MaxRow - this._lay.MinRow + 1) + pureShakingTime + KineticAddCycleInitTime; break;
                case ProcModes.Column:
                    maxprocTime = (this.ColTime * wellscanIdentifier) * (this._lay.MaxCol - this._lay.MinCol + 1) + pureShakingTime + KineticAddCycleInitTime; break;
                case ProcModes.EndPoint:
                    // End-point timing counts one well only, without shaking or start-up time.
                    maxprocTime = this.WellPureTime;
                    break;
            }

            //this is needed for the the situation of N (a big number) pulses where the unit time has to 
            //be a smaller one as the value of N
            if (this.IsScan && maxprocTime > 65535)
            {
                // The cap applies only when scanning; in other modes the ceiling can exceed 65535.
                maxprocTime = 65535;
            }

            // Math.Ceiling rounds the estimate up to whole seconds; 42.3 becomes 43 as the new
            // minimum, and 65535 stays the maximum.
            this.Kinetic.Interval.RefreshRange(Math.Ceiling(maxprocTime), 65535);

            // With a single cycle the interval is pinned to the new minimum.
            if (this.Kinetic.NrCycles == 1)
                this.Kinetic.Interval.Value = this.Kinetic.Interval.Min;
        }

        protected override void OnFlyModeChanged(bool enabled)
        {
            base.OnFlyModeChanged(enabled);
            if (enabled)
            {
                // On-the-fly timing does not use the pulse count, so NrOfPulses is hidden while
                // fly mode is on and shown again when it is off.
                NrOfPulses.ApplyAttribute(MethodAttributes.Hidden);
            }
            else
            {
                NrOfPulses.RemoveAttribute(MethodAttributes.Hidden);
            }
        }

        protected override void OnFlyModeOptimizedChanged(string optimizedFor)
        {
            base.OnFlyModeOptimizedChanged(optimizedFor);

            // Scanning is allowed unless fly mode is optimized for "Speed", fly mode is on, and
            // the cartridge cannot do an OTF speed scan.
            if (optimizedFor == "Speed" && (bool)this.FlyMode && !this.SupportsOTFSpeedScan)
                this._bCanScan = false;
            else
                this._bCanScan = true;
        }

        public override bool SupportsOTFSpeedScan
        {
            get
            {
                // Reads the first depending cartridge; only a TRFlash cartridge reports no OTF
                // speed-scan support.
                return (this.dependCarts[0].Type == CartridgeType.TRFlash ? false : true);
            }
        }
    }
}
