/*
 * Provides a time-resolved tunable method for the FluoroGimli instrument that supports membrane
 * scan, bottom reading, wavelength scans and up to four wavelength pairs. Each MeasType set
 * replaces mLmbParameterList with a GimliParameterList, runs the base setter, then rebuilds the
 * advanced wavelength selector. Which parameters feed that selector depends on the mode: start/end
 * wavelengths for a scan, or one to four excitation/emission pairs otherwise. The selector then
 * supplies the cartridge and filter command parts, and its emission-source event switches the
 * depending cartridge between the module and the top mono.
 */
using System.Collections.Generic;
using System.Linq;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
    public class TrfTunableMethodGimli : TrfTunableMethodLmb, IAdvancedWavelengthSelection, IBottomReading
    {
        private readonly PmtGain mPmtGain;
        private IAdvancedWavelengthSelector mAdvancedWavelengthSelector;

        /// <param name="methodLabel">Name of the resource package.</param>
        public TrfTunableMethodGimli(string name, FluoroGimli instr, Cartridge[] dependingCartridges, string methodLabel)
            : base(name, instr, dependingCartridges, methodLabel)
        {
            _currResType = _allResTypes = ResultTypes.TimeResolved;
            // Scanning is allowed for this method.
            _bCanScan = true;

            // The gain limits come from "ManualPmtGainLimits", with a fallback of 800 within 500
            // to 1000; the attenuation levels come from the instrument, and gain is always manual.
            mPmtGain = new PmtGain(GetCustomParameter("ManualPmtGainLimits",
                new MethodParameter("ManualPmtGainLimits", "", 800, 500.0, 1000.0,
                    1.0)),
                instr.SupportedAttenuationLevels.ToArray()) {GainType = PmtGainType.Manual};
        }

        public override bool CanMembraneScan => true;

        private void SetModuleIfInstalled(WavelengthSource ws)
        {
            var gimy = _instr as FluoroGimli;
            // Does nothing unless the instrument is a FluoroGimli with a configured module. A
            // filter source then selects the module; any other source selects the top mono.
            if (gimy?.GimliConfig.Module != null)
            {
                dependCarts = ws == WavelengthSource.Filter ? new[] { gimy.GimliConfig.Module } : new[] { gimy.GimliConfig.TopMono };
            }
        }


        public override MeasureTypes MeasType   // overriding the MeasType-setter so that an AdvancedWavelengthSelector gets created whenever the MeasType is set
        {
            set
            {
                // The list is replaced on every set, before base.MeasType runs, so anything stored
                // in the previous list is dropped.
                mLmbParameterList = new GimliParameterList();
                base.MeasType = value;
                // The selector is built last, from the parameters as they stand after the base
                // setter.
                CreateAWS();
            }
        }

        #region Overrides of DetectMethodBase
        /// <summary>
        /// The instrument type specific Pmt gain object. Describes gain type (bottom or top) and gain settings.
        /// </summary>
        public override IPmtGain PmtGain => mPmtGain;
        #endregion

        public override float InitTime => 1;

        public override double KineticAddInitTime => 1.0;

        #region Implementation of IAdvancedWavelengthSelection

        /// <summary>
        /// Return a IAdvancedWavelengthSelection that this method implements.
        /// </summary>
        public IAdvancedWavelengthSelector GetSelector()
        {
            return mAdvancedWavelengthSelector;
        }

        #endregion

        #region IBottomReading

        public bool IsBottomReadingSupported => true;

        public bool IsBottomReadingSelected
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Names the parameter that holds the integration time limits for this method.
        /// </summary>
        protected override string IntTimeLimitsParamName => "IntegrationTimeLimitsTrf";

        /// <summary>
        ///     Converts a TRF method to a command block for the reader
        /// </summary>
        /// <param name="x">row</param>
        /// <param name="y">col</param>
        /// <param name="addCommand">command added or not</param>
        /// <returns>embedded command</returns>

        protected override string EmbeddedCommand(int x, int y, bool addCommand)
        {
            if (MainCartridge == null)
                return string.Empty;
            // Returns " 0 m" only for a non-built-in main cartridge when bottom reading is not
            // selected.
            if (!MainCartridge.IsBuiltIn && !IsBottomReadingSelected)
                return " 0 m";

            return string.Empty;
        }

        private void CreateAWS()
        {
            List<MethodParameter> exWls;
            List<MethodParameter> emWls;
            // A wavelength scan passes the start and end values as the two excitation and two
            // emission entries. Their ranges are refreshed before use.
            if (IsWavelengthScan)
            {
                ExStartWL.RefreshRange();
                ExEndWL.RefreshRange();
                EmStartWL.RefreshRange();
                EmEndWL.RefreshRange();

                exWls = new List<MethodParameter>{ExStartWL, ExEndWL};
                emWls = new List<MethodParameter>{EmStartWL, EmEndWL};
            }
            else
            {
                // With no pair count, only the first excitation/emission pair, parameters 0 and 1,
                // is used.
                if (NrOfWavelengthPairs == null)
                {
                    /* CC files */
                    exWls = new List<MethodParameter> { Parameters[0] };
                    emWls = new List<MethodParameter>{Parameters[1]};
                }
                else
                {
                    // Even indices hold excitation and odd indices hold emission, giving the pairs
                    // (0,1), (2,3), (4,5) and (6,7). All four pairs are passed whatever
                    // NrOfWavelengthPairs holds; the filter command below uses the count.
                    exWls = new List<MethodParameter>
                    {
                        Parameters[0],
                        Parameters[2],
                        Parameters[4],
                        Parameters[6]
                    };
                    emWls = new List<MethodParameter>
                    {
                        Parameters[1],
                        Parameters[3],
                        Parameters[5],
                        Parameters[7]
                    };
                }
            }

            mAdvancedWavelengthSelector = AdvancedWavelengthSelector.Generate(exWls, emWls, GetMethodParameter("FilterCarrier"), FilterMeasureTech.TimeResolved, _instr.Config.SupportsSliders);
            mAdvancedWavelengthSelector.EmissionSourceChanged += (sender, source) => SetModuleIfInstalled(source);
            mAdvancedWavelengthSelector.SetFilterSource(_instr.Config.ExcitationFilters, _instr.Config.EmissionFilters);
        }

        /// <summary>
        /// Passes true unless bottom reading is selected.
        /// </summary>
        protected override string CommandCartridgeParameters => GetSelector().GetCommandPartForCartridgeSelection(!IsBottomReadingSelected);

        /// <summary>
        /// The filter count is 2 for a wavelength scan, otherwise NrOfWavelengthPairs, or 1 when
        /// that is null. For example, three pairs and no scan request values for three.
        /// </summary>
        protected override string CommandFilterParameters => $"{GetSelector().GetCommandPartForFilterValues(IsWavelengthScan ? 2 : (NrOfWavelengthPairs != null ? (int)NrOfWavelengthPairs : 1))}{CommandParameterBandwidthGimli.GetCommandPartForBandwidth(GetSelector(), MeasTech)}";
        protected override string TuneExRangeParamName => "TuneExRangeTrf";
    }
}
