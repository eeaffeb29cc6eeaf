/*
 * Provides a time-resolved membrane method for the FluoroGimli instrument, with manual PMT gain
 * and an advanced wavelength selector. Each time MeasType is set, the selector is rebuilt from
 * parameter 0 as excitation and parameter 1 as emission. The selector's emission-source event
 * switches the depending cartridge between the configured module and the top mono. The selector
 * then supplies the cartridge and filter parts of the reader command. Because the selector is only
 * created in the MeasType setter, MeasType must be set before those command properties are read.
 */
using System;
using System.Linq;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Extensibility.Data;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using System.Collections.Generic;
using SoftMaxPro.DynamicHelp;

namespace Apex.Device.Methods
{
    public class TRFMembraneMethodGimli : TRFMembraneMethodV2, IAdvancedWavelengthSelection
    {
        private readonly PmtGain mPmtGain;
        private IAdvancedWavelengthSelector mAdvancedWavelengthSelector;

        /// <summary>
        /// Chains to the full constructor with no depending cartridges and an empty label.
        /// </summary>
        public TRFMembraneMethodGimli(string name, FluoroGimli instr) : this(name, instr, null, "")
        {
        }

        protected LmbParameterList mLmbParameterList = new LmbParameterList();
        public TRFMembraneMethodGimli(string name, FluoroGimli instr, Cartridge[] dependingCartridges, string methodLabel)
            : base(name, instr, dependingCartridges, methodLabel, "Membrane")
        {
            // The current and the allowed result type are both set to time-resolved.
            _currResType = _allResTypes = ResultTypes.TimeResolved;

            // The gain limits come from the custom parameter "ManualPmtGainLimits", with the given
            // definition as fallback; the attenuation levels come from the instrument. Gain is
            // always manual.
            mPmtGain = new PmtGain(GetCustomParameter("ManualPmtGainLimits", new MethodParameter("ManualPmtGainLimits", "", 3, 0.0, 1000.0, 1.0)), instr.SupportedAttenuationLevels.ToArray());
            mPmtGain.GainType = PmtGainType.Manual;
            PmtGainLevel = GetCustomParameter("PmtFixGainLevel", new MethodParameter("PmtFixGainLevel", "", 3, 0.0, 4.0, 1.0));   // default 3
        }

        private void SetModuleIfInstalled(WavelengthSource ws)
        {
            var gimy = _instr as FluoroGimli;
            // Leaves the cartridges unchanged when the instrument is not a FluoroGimli or has no
            // module configured.
            if (gimy?.GimliConfig.Module != null)
            {
                // A filter source selects the module; any other source selects the top mono.
                dependCarts = ws == WavelengthSource.Filter ? new[] { gimy.GimliConfig.Module } : new[] { gimy.GimliConfig.TopMono };
            }
        }

        public override MeasureTypes MeasType   // overriding the MeasType-setter so that an AdvancedWavelengthSelector gets created whenever the MeasType is set
        {
            set
            {
                base.MeasType = value;
                // Rebuilds the selector after base.MeasType, so the selector is built from the
                // parameters as they stand after the change.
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

        /// <summary>
        ///     Converts a TRF method to a command block for the reader
        /// </summary>
        /// <param name="x">row</param>
        /// <param name="y">col</param>
        /// <param name="addCommand">command added or not</param>
        /// <returns>embedded command</returns> 
        protected override string EmbeddedCommand(int x, int y, bool addCommand)
        {
            // Returns " 0 m" only when a main cartridge exists and is not built in. A missing or
            // built-in cartridge gives an empty string.
            if (MainCartridge == null)
                return String.Empty;
            if (!MainCartridge.IsBuiltIn)
                return " 0 m";
            return String.Empty;
        }

        private void CreateAWS()
        {
            var exWLs = new List<MethodParameter> { Parameters[0] };
            var emWls = new List<MethodParameter>{ Parameters[1]};

            mAdvancedWavelengthSelector = AdvancedWavelengthSelector.Generate(exWLs, emWls, GetMethodParameter("FilterCarrier"), FilterMeasureTech.TimeResolved, _instr.Config.SupportsSliders, true);
            // Each rebuild creates a new selector and subscribes to it, so cartridge switching
            // follows the newest selector.
            mAdvancedWavelengthSelector.EmissionSourceChanged += (sender, source) => SetModuleIfInstalled(source);
            mAdvancedWavelengthSelector.SetFilterSource(_instr.Config.ExcitationFilters, _instr.Config.EmissionFilters);
        }


        protected override string CommandCartridgeParameters => GetSelector().GetCommandPartForCartridgeSelection(true);

        /// <summary>
        /// Combines the filter values for one wavelength pair with the bandwidth part worked out
        /// from the same selector.
        /// </summary>
        protected override string CommandFilterParameters => $"{GetSelector().GetCommandPartForFilterValues(1)}{CommandParameterBandwidthGimli.GetCommandPartForBandwidth(GetSelector(), MeasTech)}";

        internal MethodParameter PmtGainLevel { get; private set; }

        #region Overrides of TRFMethod

        internal override WellStatus TransformRawValue(ref double d, FilterChannels ch)
        {
            // The negated comparison also catches NaN. For example, -0.5 and NaN give Underflow,
            // while 0 gives OK; d itself is not changed.
            return !(d >= 0) ? WellStatus.Underflow : WellStatus.OK;
        }

        #endregion

    }
}
