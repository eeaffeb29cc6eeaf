/*
 * Provides a time-resolved FRET tunable method for the FluoroGimli instrument, with one excitation
 * wavelength, two emission wavelengths and two values per well. The constructor sets MeasType to
 * Time, and the overridden setter builds the advanced wavelength selector, so the selector exists
 * once construction ends. That selector supplies the cartridge and filter parts of the command,
 * and its emission-source event switches the depending cartridge between the module and the top
 * mono. Selecting bottom reading changes the cartridge selection flag and suppresses the " 0 m"
 * embedded block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
    public class TrfFretTunableMethodGimli : TrfFretTunableMethodLmb, IAdvancedWavelengthSelection, IBottomReading
    {
        private readonly PmtGain mPmtGain;
        protected LmbParameterList mLmbParameterList = new LmbParameterList();
        private IAdvancedWavelengthSelector mAdvancedWavelengthSelector;

        public TrfFretTunableMethodGimli(string name, FluoroGimli instr, Cartridge[] dependingCartridges, string methodLabel)
            : base(name, instr, dependingCartridges, methodLabel)
        {
            // Scanning is allowed, and Time is the only measure type offered.
            _currResType = _allResTypes = ResultTypes.TimeResolved;
            _bCanScan = true;
            _AllTypes = MeasureTypes.Time;
            // Goes through the overridden setter below, so CreateAWS runs here, before mPmtGain is
            // assigned.
            MeasType = MeasureTypes.Time;

            // The gain limits come from "ManualPmtGainLimits", with a fallback definition of 800
            // within 500 to 1000; the attenuation levels come from the instrument, and gain is
            // always manual.
            mPmtGain = new PmtGain(GetCustomParameter("ManualPmtGainLimits",
                new MethodParameter("ManualPmtGainLimits", "", 800, 500.0, 1000.0, 1.0)),
                instr.SupportedAttenuationLevels.ToArray()) {GainType = PmtGainType.Manual};
        }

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

        public override MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;
                // Rebuilds the selector on every set, after the base setter has run.
                CreateAWS();
            }
        }

        #region Overrides of DetectMethodBase
        /// <summary>
        /// The instrument type specific Pmt gain object. Describes gain type (bottom or top) and gain settings.
        /// </summary>
        public override IPmtGain PmtGain
        {
            get { return mPmtGain; }
        }
        #endregion

        public override float InitTime
        {
            get { return 1; }
        }

        public override double KineticAddInitTime
        {
            get { return 1.0; }
        }

        public override int ValuesPerWell
        {
            // Fixed at two, matching the two emission parameters and the count of 2 passed for the
            // filter values below.
            get { return 2; }
        }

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

        public bool IsBottomReadingSelected { get; set; }

        #endregion

        /// <summary>
        ///     Converts a TRF method to a command block for the reader
        /// </summary>
        /// <param name="x">row</param>
        /// <param name="y">col</param>
        /// <param name="addCommand">command added or not</param>
        /// <returns>embedded command</returns>

        protected override string EmbeddedCommand(int x, int y, bool addCommand)
        {
            if(MainCartridge == null)
                return String.Empty;
            // Returns " 0 m" only for a non-built-in main cartridge when bottom reading is not
            // selected; every other case gives an empty string.
            if (!MainCartridge.IsBuiltIn && !IsBottomReadingSelected)
                return " 0 m";

            return String.Empty;
        }

        private void CreateAWS()
        {
            /* Ensure all ranges are up to date */
            Parameters[1].RefreshRange();
            // Refreshes the ranges of both emission parameters before the selector is built from
            // them.
            Parameters[2].RefreshRange();

            // Parameter 0 is the only excitation entry; parameters 1 and 2 are the two emission
            // entries.
            mAdvancedWavelengthSelector = AdvancedWavelengthSelector.Generate(new List<MethodParameter>{Parameters[0]}, new List<MethodParameter>{Parameters[1], Parameters[2]}, GetMethodParameter("FilterCarrier"), FilterMeasureTech.TimeResolved, _instr.Config.SupportsSliders);
            mAdvancedWavelengthSelector.EmissionSourceChanged += (sender, source) => SetModuleIfInstalled(source);
            mAdvancedWavelengthSelector.SetFilterSource(_instr.Config.ExcitationFilters, _instr.Config.EmissionFilters);
        }

        protected override string CommandCartridgeParameters
        {
            // Passes true unless bottom reading is selected.
            get { return GetSelector().GetCommandPartForCartridgeSelection(!IsBottomReadingSelected); }
        }

        protected override string CommandFilterParameters
        {
            // Asks for filter values for two wavelengths with the extra flag true, then appends
            // the bandwidth part.
            get { return $"{GetSelector().GetCommandPartForFilterValues(2, true)}{CommandParameterBandwidthGimli.GetCommandPartForBandwidth(GetSelector(), MeasTech)}"; }
        }

        /// <summary>
        /// Names the parameter that holds the excitation tuning range for this method.
        /// </summary>
        protected override string TuneExRangeParamName => "TuneExRangeTrf";
    }
}
