using System;
using System.Linq;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using Layout = Apex.Extensibility.Layouts.Layout;
using static Nordanix.ResourceReader.Resources;

namespace Apex.Device.Methods
{
    // Older copy of Apex.Device.PmtGain (PmtGain.cs), the fuller one, which the callers use.
#if false
    /// <summary>
    /// Manual PMT gain settings are copied from a limits parameter. The attenuation defaults to the
    /// last supported level, so an empty level list makes Last() throw.
    /// </summary>
    class PmtGain : IPmtGain
    {
        public PmtGain(MethodParameter range, object[] attenuationLevels)
        {
            this.Value = (int)range.Value;
            this.Min = (int)range.Min;
            this.Max = (int)range.Max;
            this.Step = (int)range.Step;
            this.AttenuationSet = new string[attenuationLevels.Length];
            for (int i = 0; i < attenuationLevels.Length; i++)
                this.AttenuationSet[i] = (string)attenuationLevels[i];
            this.Attenuation = this.AttenuationSet.Last();
            this.GainType = PmtGainType.Manual;
        }

        #region IPmtGain Members

        public string[] AttenuationSet
        {
            get;
            private set;
        }

        public string Attenuation
        {
            get;
            set;
        }

        public int Value
        {
            get;
            set;
        }

        public int Min
        {
            get;
            private set;
        }

        public int Max
        {
            get;
            private set;
        }

        public int Step
        {
            get;
            private set;
        }

        public PmtGainType GainType
        {
            get;
            set;
        }

        #endregion
    }
#endif

    /// <summary>
    /// This class should be used as a base class for all methods connected to FLMB layer and using Flash excitation.
    /// </summary>
    public abstract class FITunableFlashBasedMethodLmb : TunableMethodV2
    {
        private PmtGain mPmtGain;

        /// <summary>
        /// There are two matters, which affect overhead of matrix movement by Well2Well layer in FLMB:
        ///     1) speed of motors (GANTRY_XY_SPEED - configuration file) - it is not possible to set different value for particular FLMB
        ///     2) rapid transition from stop to full speed or vice versa (ramping).
        /// </summary>
        private const double Well2WellDriveTime = 1.038;

        private const double SetScanningWlTime = 0.091;
        private const double IntegrationTimePerPulse = 0.0185;

        /// <summary>
        /// The odd decimals are these values stored at single-precision accuracy.
        /// </summary>
        private const double SingleMeasPointOverheadAll = 0.05000000074505806;

        private const double SingleMeasPointOverheadFlashAddition = 0.16099999845027924;
        private const double LedSourceSetOverhead = 1.12;

        private const double FlashSourceSetOverhead = 1.864;
        private const double ExSourceSwitchOverheadConstant = 3.32;

        /// <summary>
        /// Excitation from 430 to 680 nm inclusive is treated as LED. Anything outside this range
        /// is treated as flash.
        /// </summary>
        private const int LedRangeStart = 430;
        private const int LedRangeEnd = 680;

        protected LmbParameterList mLmbParameterList = new LmbParameterList();

        private double FlashesPerSecondRate = 60.0;

        private double loopCountOverhead = 0.000131; // in seconds

        private double preMeasTime = 0.01196; // in seconds

        protected FITunableFlashBasedMethodLmb(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel)
            : base(name, instr, MeasureTypes.Fluorescence, null, dependingCartridges, methodLabel)
        {
            // This instrument type flashes at 128 per second instead of 60, which changes
            // IntegrationTime.
            if (instr is FluoroGimli)
                FlashesPerSecondRate = 128.0;
            _currResType = _allResTypes = ResultTypes.RFU;
            mPmtGain = new PmtGain(GetCustomParameter("ManualPmtGainLimits", new MethodParameter("ManualPmtGainLimits", String.Empty, 800, 500, 1000, 1)), instr.SupportedAttenuationLevels.ToArray<object>());
        }

        public override IPmtGain PmtGain
        {
            get
            {
                return mPmtGain;
            }
        }

        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            // WLIncrementCommandPars is placed directly after the intro with no separating space,
            // so it must supply its own spacing.
            return new[]
                       {
                           String.Format("MEAS {0} {1}{2}0 0 {3} 0 0 {4}", MeasCommand, GetCommonCommandIntro(x, y), WLIncrementCommandPars, TimeAndPulsesPars, GetCommonCommandEnd(x, y, ordTempl, ordKin))
                       };
        }

        /// <summary>
        /// return FI ExposureTime and number of Flashes at RevA of HW: (not at REVB, where you can have a float value for ExposureTime parameter)
        /// FLASH_REF_1000US = 1 //E&T per 0.001sec of 60Hz Flash
        /// FLASH_REF_2000US = 2 //E&T per 0.002sec of 60Hz Flash
        /// FLASH_REF_4000US = 3 //E&T per 0.004sec of 60Hz Flash
        /// FLASH_REF_8000US = 4 //E&T per 0.008sec of 60Hz Flash
        /// </summary>
        protected virtual string TimeAndPulsesPars
        {
            get
            {
                int exp; int mult;

                // A fixed 0.010 s exposure is translated, and only the pulse count varies.
                Fluoro.TranslateTime(0.010, out exp, out mult);
                return String.Format("{0} {1} {2}", exp, mult, NrOfPulses.Value);
            }
        }

        protected string MeasCommand
        {
            get
            {
                return IsWavelengthScan ? "FISCAN" : "FICONST";
            }
        }

        public override MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;

                // LoopCountOverhead and PreMeasTime are overridden only when a custom parameter
                // exists; otherwise the field defaults stay in place.
                var parameter = GetCustomParameter("LoopCountOverhead", null);
                if (parameter != null)
                    loopCountOverhead = (double)parameter;
                parameter = GetCustomParameter("PreMeasTime", null);
                if (parameter != null)
                    preMeasTime = (double)parameter;

                switch (this._CurrentType)
                {
                    case MeasureTypes.Fluorescence:
                        CreateParameters();
                        _allmodes = ProcModes.Cycle | ProcModes.Kinetic | ProcModes.Scan;
                        _bCanKinetic = true;
                        this._bCanScan = IsScanAvailable();
                        break;
                    case MeasureTypes.Multichromatic:
                        CreateMultiChromParameters();
                        _allmodes = ProcModes.Cycle | ProcModes.Kinetic | ProcModes.Scan;
                        _bCanKinetic = true;
                        this._bCanScan = IsScanAvailable();
                        break;
                    case MeasureTypes.WavelengthScan:
                    default:
                        _params = new[]
                                      {
                                          new MethodParameter("ExMinWL", Text.GetText("MethodExWLMin"), MinEx, 0, 1000, 1, MethodAttributes.Measure),
                                          new MethodParameter("ExMaxWL", Text.GetText("MethodExWLMax"), MaxEx, 0, 1000, 1, MethodAttributes.Measure),
                                          new MethodParameter("EmMinWL", Text.GetText("MethodEmWLMin"), MinEm, MinEm, MaxEm, 1, MethodAttributes.Measure),
                                          new MethodParameter("EmMaxWL", Text.GetText("MethodEmWLMax"), MaxEm, 0, 1000, 1, MethodAttributes.Measure),
                                          new MethodParameter("FilterCarrier", Text.GetText("FilterCarrier"), GetFilterCarrier(false), new[] {GetFilterCarrier(true)}, MethodAttributes.LimitedEdit),
                                          ExStartWL, ExEndWL, EmStartWL, EmEndWL,
                                          CreateNewPulsesParameter(), ExWLIncrement, EmWLIncrement
                                      };
                        ExWLStartParam_OnChange();
                        _allmodes = ProcModes.Scan;
                        _bCanKinetic = false;
                        this._bCanScan = IsScanAvailable();
                        break;
                }
                // Fly mode is switched off for every measure type.
                FlyMode.Value = false;
            }
        }

        private void CreateMultiChromParameters()
        {
            CreateMultiChromExParameters();
            CreateMultiChromEmParameters();
            string[] ex, em;
            GetLegalFilterParams(out ex, out em);
            // Ex/em pairs come first, at indices 0 to 7, followed by the pair count at 8 and
            // pulses at 9. NrOfPulses and NrOfWavelengthPairs depend on this order.
            CreateParametersList(new[]
                                       {
                                           multiWLExcitationParams[0], multiWLEmissionParams[0],
                                           multiWLExcitationParams[1], multiWLEmissionParams[1],
                                           multiWLExcitationParams[2], multiWLEmissionParams[2],
                                           multiWLExcitationParams[3], multiWLEmissionParams[3],
                                           nrOfMultiWL,
                                           CreateNewPulsesParameter()
                                       });
            // Each OnChange is run once so that dependent ranges start out consistent with the
            // initial wavelengths.
            ExWL1_OnChange();
            ExWL2_OnChange();
            ExWL3_OnChange();
            ExWL4_OnChange();
        }

        /// <summary>
        /// This plays very important role. It defines possible number of flashes in one measurement point - whole flmb family
        /// uses the same.
        /// </summary>
        protected virtual MethodParameter CreateNewPulsesParameter()
        {
            var np = GetCustomParameter("NumberOfFlashesLimits", new MethodParameter("NumberOfFlashesLimits", String.Empty, 6, 1, 10000, 1));
            return new MethodParameter("NrOfPulses", Text.GetText("MethodNrOfPulses"), np.Value, np.Min, np.Max, np.Step, RecalcKineticInterval, MethodAttributes.Instrument | MethodAttributes.Optimize);
        }

        private void CreateParameters()
        {
            if (!MethodProvider.IsCustomFilterSet(Label))
            {
                string[] exFilter, emFilter;
                GetLegalFilterParams(out exFilter, out emFilter);
                CreateParametersList(new[]
                                         {
                                             new MethodParameter("ExcitationFilter", Text.GetText("MethodExcitationWL"), exFilter[0], exFilter),
                                             new MethodParameter("EmissionFilter", Text.GetText("MethodEmissionWL"), emFilter[0], emFilter),
                                             CreateNewPulsesParameter()
                                         });
            }
            else
            {
                CreateParametersList(new[]
                                         {
                                             new MethodParameter("ExcitationFilter", Text.GetText("MethodExcitationWL"), ExStartWL.Value, MinEx, MaxEx, 1, ExWL_OnChange, MethodAttributes.Instrument),
                                             new MethodParameter("EmissionFilter", Text.GetText("MethodEmissionWL"), EmStartWL.Value, MinEm, MaxEm, 1, MethodAttributes.Instrument),
                                             CreateNewPulsesParameter()
                                         });
                ExWL_OnChange();
            }
        }

        protected void ExWL_OnChange()
        {
            // Emission must stay at least ExEmMinSpread above excitation. Example: ex 485 with a
            // spread of 20 gives an emission minimum of 505.
            Parameters[1].RefreshRange((int)Parameters[0] + ExEmMinSpread, MaxEm);
        }

        public MethodParameter NrOfPulses
        {
            get
            {
                // Pulses are at index 2 in single mode and index 9 otherwise, matching the
                // multichrom layout. Wavelength scan also places pulses at 9.
                return IsSingle ? Parameters[2] : Parameters[9];
            }
        }

        public MethodParameter NrOfWavelengthPairs
        {
            get
            {
                return IsMultichromatic ? Parameters[8] : null;
            }
        }

        protected virtual double IntegrationTime
        {
            // Example: 6 pulses at 60 per second gives 0.1 s.
            get { return (double)NrOfPulses / FlashesPerSecondRate; }
        }
        public override float InitTime
        {
            get
            {
                return 20.0f;
            }
        }

        public override float WellTime
        {
            get
            {
                double defWellTime;
                if (IsWavelengthScan)
                {
                    // Max time is in 3D - using wavelength scan and fluorescence processing.
                    // 1.038 is overhead for CPS connection with all hardwares including optical layers...
                    // next part is number of wavelengths in Flash range times overhead for all wavelengths, including dark time.
                    defWellTime = Well2WellDriveTime + (((NrOfWavelengthsInFlashRange * SingleMeasPointOverheadFlashAddition) + (ExcitationPoints.Length * SetScanningWlTime) + ((ExcitationPoints.Length * ((int)NrOfPulses + 1)) * IntegrationTimePerPulse)));
                    // then the time is multiplied by number of Emission bands.
                    defWellTime *= EmissionPoints.Length;
                }
                else
                {
                    // Method timing for all FLMB instruments with LMB layer, when NOT using Wavelength Scan
                    defWellTime = 1.7;
                    // With more than one picture in X, the pure per-well time is added. Otherwise
                    // kinetic time is added: (interval + 0.0187) multiplied by the number of
                    // cycles.
                    if ((int)_detectArea.X > 1)
                        defWellTime += WellPureTime;
                    else
                        defWellTime += (((double)Kinetic.Interval.Value + 0.0187) * (int)Kinetic.NrCycles.Value);
                }
                return (float)defWellTime;
            }
        }

        private int NrOfWavelengthsInFlashRange
        {
            get
            {
                var nrOfwavelengthInRange = 0;
                foreach (var ex in ExcitationPoints)
                {
                    if (!IsLedExcitation(ex))
                        nrOfwavelengthInRange++;
                }
                return nrOfwavelengthInRange;
            }
        }

        public override float RowTime
        {
            get
            {
                var defWellTime = RowDriveTime * ValuesPerWell + (WellPureTime * Layout.GetCols(_CurrentFormat, _lay));
                return (float)defWellTime;
            }
        }

        public override float ColTime
        {
            get
            {
                var defWellTime = ColDriveTime * ValuesPerWell + (WellPureTime * Layout.GetRows(_CurrentFormat, _lay));

                return (float)defWellTime;
            }
        }

        private double WellPureTime
        {
            get
            {
                // A 0.023 s step overhead is added for each picture. X takes precedence over Y
                // when both are greater than 1.
                var pureOverhead = SingleMeasPointOverhead + (IntegrationTime * ValuesPerWell);
                if ((int)_detectArea.X > 1)
                    pureOverhead = (double)_detectArea.X * (pureOverhead + .023);
                else if ((int)_detectArea.Y > 1)
                    pureOverhead = (double)_detectArea.Y * (pureOverhead + .023);
                return pureOverhead;
            }
        }

        public override FilterMeasureTech FilterTech
        {
            get { return FilterMeasureTech.Fluorescence; }
        }

        /// <summary>
        /// According to SM Fluorescence (Basic Layer)
        /// </summary>
        public override double KineticAddCycleInitTime
        {
            get
            {
                if (IsMultichromatic)
                {
                    double overhead = 0;
                    // Starting with the last pair's source type counts the switch at wrap-around.
                    // Example: pairs LED then flash give 2 switches, 6.64 + 1.12 + 1.864 = 9.624
                    // s.
                    bool previousType = IsLedExcitation((int)multiWLExcitationParams[(int)NrOfWavelengthPairs - 1]);
                    for (int i = 0; i < (int)NrOfWavelengthPairs; i++)
                    {
                        bool currentType = IsLedExcitation((int)multiWLExcitationParams[i]);
                        if (previousType != currentType)
                            overhead += ExSourceSwitchOverheadConstant;
                        overhead += (currentType ? LedSourceSetOverhead : FlashSourceSetOverhead);
                        previousType = currentType;
                    }
                    return overhead;
                }
                return IsLedExcitation((int)Parameters[0]) ? LedSourceSetOverhead : FlashSourceSetOverhead;
            }
        }

        protected override void RecalcKineticInterval()
        {
            if (_lay == null)
                return;

            int shakeTime = 0;
            if ((int)Shaking.Duration > 0 && _instr != null)
            {
                _instr.Shaker.Type = Shaking.Type;
                _instr.Shaker.Intensity = (ShakeIntensity)Shaking.Intensity.Value;
                _instr.Shaker.Duration = (int)Shaking.Duration;
                shakeTime += (int) _instr.Shaker.EstimTime;
            }

            double newValue;
            switch (ProcessMode)
            {
                case ProcModes.Kinetic:
                default:
                    // Row time is multiplied by the rows in the layout and by the Y picture count,
                    // plus the source set-up time for each cycle.
                    newValue = RowTime * (_lay.MaxRow - _lay.MinRow + 1) * (int)_detectArea.Y + KineticAddCycleInitTime; // in seconds
                    newValue += shakeTime;
                    break;
                case ProcModes.Cycle:
                    newValue = ColTime * (_lay.MaxCol - _lay.MinCol + 1) * (int)_detectArea.Y + KineticAddCycleInitTime;
                    newValue += shakeTime;
                    break;
                case ProcModes.Scan:
                    newValue = IntegrationTime;
                    break;
            }
            if (IsScan && newValue > 65535) newValue = 65535;
            // Concurrent mode keeps the fractional integration time. The other modes round up to
            // whole seconds.
            if (ProcessMode == ProcModes.Scan)
                Kinetic.Interval.RefreshRange(newValue, 65535);
            else
                Kinetic.Interval.RefreshRange(Math.Ceiling(newValue), 65535);
            if (Kinetic.NrCycles == 1)
                Kinetic.Interval.Value = Kinetic.Interval.Min;
        }

        public override int ValuesPerWell
        {
            get
            {
                if (IsWavelengthScan)
                    return ExcitationPoints.Length * EmissionPoints.Length;
                if (IsMultichromatic)
                    return (int)NrOfWavelengthPairs;
                return base.ValuesPerWell;
            }
        }

        public override string[] NamesForValues
        {
            get
            {
                var names = new string[ValuesPerWell];
                int index = 0;
                if (IsWavelengthScan)
                {
                    foreach (var ex in ExcitationPoints)
                    {
                        foreach (var em in EmissionPoints)
                            names[index++] = String.Format("Ex{0}nm/Em{1}nm", ex, em);
                    }
                    return names;
                }
                return base.NamesForValues;
            }
        }

        public override int OptimumSpread
        {
            get { return mLmbParameterList.BandwithSumRoundedTo5Nm; }
        }

        protected LmbParameterList LmbParameterList
        {
            get { return mLmbParameterList; }
        }

        protected virtual double SingleMeasPointOverhead
        {
            get
            {
                if (IsSingle)
                    return GetSingleMeasPointOverhead((int)Parameters[0]);
                if (IsMultichromatic)
                {
                    double overhead = 0;
                    for (int i = 0; i < (int)NrOfWavelengthPairs; i++)
                        overhead += GetSingleMeasPointOverhead((int)multiWLExcitationParams[i]);
                    return overhead;
                }
                // Wavelength scan timing uses its own formula, so no per-point overhead is applied
                // here.
                return 0;
            }
        }

        private double GetSingleMeasPointOverhead(int wavelength)
        {
            return IsLedExcitation(wavelength) ? SingleMeasPointOverheadAll : SingleMeasPointOverheadAll + SingleMeasPointOverheadFlashAddition;
        }

        private bool IsLedExcitation(int wavelength)
        {
            return wavelength >= LedRangeStart && wavelength <= LedRangeEnd;
        }
    }
}
