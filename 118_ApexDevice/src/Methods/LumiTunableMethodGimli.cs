/*
 * Configures a tunable luminescence measurement that adds fluid injection, advanced wavelength
 * selection and optional bottom reading to the inherited LMB method. Setting MeasType first
 * replaces the parameter list, then loads the integration time and rebuilds the wavelength
 * selector. The command-part properties read that selector later, so MeasType must be set before
 * commands are built. Injection-related members and GetCommands delegate to a FluidInjectionImpl,
 * which is created in the constructor and shares this method's IntegrationTime parameter. When
 * sequences are in use, the number of values per well follows the sequence count.
 */
using System.Collections.Generic;
using Nordanix.Utilities;
using static Nordanix.ResourceReader.Resources;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Device.Properties;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{

    /// <summary>
    /// Contains method implementation  for LUMI with tunable wavelength
    /// </summary>
    public class LumiTunableMethodGimli : LumiTunableMethodLmb, IFluidInjection, ICommandBuilder, IAdvancedWavelengthSelection, IBottomReading
    {
        private readonly FluidInjectionImpl mFluidInjection;
        private bool mIsBottomReadSelected;

        public LumiTunableMethodGimli(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel)
            : base(name, instr, dependingCartridges, methodLabel)
        {
            // Filter position 0 marks unfiltered detection; CommandFilterParameters compares
            // Parameters[0] against it when building the bandwidth part.
            FilterPositionForUnfilteredDetection = 0;
            mFluidInjection = new FluidInjectionImpl(instr, this, IntegrationTime, 2);
            // Support must be known before IsBottomReadingSelected is assigned, because that
            // setter checks it.
            IsBottomReadingSupported = instr.FluoroConfig.Features.HasFlag(FluoroFeatures.LumiBottom);
            IsBottomReadingSelected = false;
        }

        /// <summary>
        /// Generates the method parameter array. Available parameters depend on the 
        /// selected MeasType 
        /// </summary>
        public override MeasureTypes MeasType
        {
            set
            {
                // A fresh GimliParameterList is installed before the base setter runs, so the
                // rebuild starts from a new list.
                mLmbParameterList = new GimliParameterList();
                base.MeasType = value;
                // Takes the stored TuneLUMIntegration value, or a default of 1.0 within the range
                // 0.01 to 10 with step 0.001 when none is stored.
                IntegrationTime.Value = GetCustomParameter("TuneLUMIntegration", new MethodParameter("TuneLUMIntegration", "TuneLUMIntegration", 1.0, 0.01, 10, 0.001)).Value;
                // Runs last because CreateAWS reads Parameters[0..3] and the FilterCarrier
                // parameter that the base setter has just built.
                CreateAWS();
            }
        }

        protected override string CommandCartridgeParameters
        {
            get
            {
                // The selector receives the inverse of the bottom-read choice, so a top read is
                // requested whenever bottom reading is off.
                return GetSelector().GetCommandPartForCartridgeSelection(!IsBottomReadingSelected);
            }
        }

        /// <summary>
        /// The Gimli filter command to be sent to the box 
        /// </summary>
        protected override string CommandFilterParameters
        {
            get
            {
                if (!IsWavelengthScan)
                {
                    // Joins the filter values for the current number of wavelengths with a
                    // bandwidth part; the last argument tells the bandwidth builder whether the
                    // first detection parameter is the unfiltered position 0.
                    return string.Format("{0}{1}", GetSelector().GetCommandPartForFilterValues(GetNrOfWavelengths(), false), CommandParameterBandwidthGimli.GetCommandPartForBandwidth(GetSelector(), MeasTech, Parameters[0] == FilterPositionForUnfilteredDetection));
                }
                else
                {
                    // remove filter nr
                    return string.Format("{0} 0", base.CommandFilterParameters);
                }
            }
        }

        private int GetNrOfWavelengths()
        {
            if (!IsMultichromatic)
            {
                return 1;
            }

            // Used only for multichromatic measurements; every other type counts as one
            // wavelength.
            return (int)NrOfWavelengths;
        }

        #region Implementation of IFluidInjection

        /// <summary>
        /// Provides a parameter list for a given sequence.
        /// </summary>
        /// <param name="seqnr">Sequence number.</param>
        /// <returns>Parameter list for given sequence.</returns>
        public IEnumerable<MethodParameter> GetParametersForSequence(int seqnr)
        {
            return mFluidInjection.GetParametersForSequence(seqnr);
        }
        public override double KineticAddInitTime
        {
            get
            {
                return 0;
            }
        }

        public override float InitTime
        {
            get
            {
                return 3f;
            }
        }

        public override double KineticParkPlateTime
        {
            get { return 0; }
        }

        public IShake GetAfterInjectShaking(int seqnr) { return mFluidInjection.GetAfterInjectShaking(seqnr); }

        /// <summary>
        /// Get or set the number of available sequences.
        /// </summary>
        public int MaxNrOfSequencesSupported { get { return mFluidInjection.MaxNrOfSequencesSupported; } }

        /// <summary>
        /// Get or set the number of currently in use sequences.
        /// </summary>
        public int SequencesInUse
        {
            get { return mFluidInjection.SequencesInUse; }
            set { mFluidInjection.SequencesInUse = value; }
        }

        /// <summary>
        /// Get or set the value if injection should take place inside or outside instrument.
        /// </summary>
        public bool OutsideInjection
        {
            get { return mFluidInjection.OutsideInjection; }
            set
            {
                mFluidInjection.OutsideInjection = value;
            }
        }

        public MethodParameter BaselineReads
        {
            get { return mFluidInjection.BaselineReads; }
        }
        #endregion

        protected override string EmbeddedCommand(int x, int y, bool addCommand)
        {
            // An empty string means no injection block is embedded, either because no sequence is
            // configured or because the caller did not ask for one.
            if (SequencesInUse == 0 || !(addCommand))
            {
                return string.Empty;
            }

            return mFluidInjection.GenerateEmbeddedInjectCommandBlock(this, _lay, x, y);
        }

        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            // Command building is handed to the fluid injection helper; GetDefaultCommands exposes
            // the inherited command generation, which this override would otherwise hide.
            return mFluidInjection.GetCommands(x, y, ordTempl, ordKin);
        }
        public string[] GetDefaultCommands(int x, int y, int ordTempl, int ordKin)
        {
            return base.GetCommands(x, y, ordTempl, ordKin);
        }

        public override int ValuesPerWell
        {
            get
            {
                if (SequencesInUse > 0)
                {
                    // With injection, each sequence contributes one value per well. For example,
                    // two sequences give two values per well, whatever the wavelength settings
                    // are.
                    return SequencesInUse;
                }
                return base.ValuesPerWell;
            }
        }

        /// <summary>
        /// Stays null until the MeasType setter has run CreateAWS, so the command-part properties
        /// depend on MeasType having been set.
        /// </summary>
        private IAdvancedWavelengthSelector mAdvancedWavelengthSelector;
        public IAdvancedWavelengthSelector GetSelector()
        {
            return mAdvancedWavelengthSelector;
        }
        /// <summary>
        /// Create/refresh the advanced wavelength selector
        /// </summary>
        private void CreateAWS()
        {
            // Multichromatic uses four detection wavelength parameters; the excitation list passed
            // below is empty.
            List<MethodParameter> detectWavelengths = IsMultichromatic ? new List<MethodParameter>() { Parameters[0], Parameters[1], Parameters[2], Parameters[3] } : new List<MethodParameter>() { Parameters[0] };
            mAdvancedWavelengthSelector = AdvancedWavelengthSelector.Generate(new List<MethodParameter>(), detectWavelengths, GetMethodParameter("FilterCarrier"), FilterMeasureTech.Luminescence, _instr.Config.SupportsSliders, false);
            // The filter sources are attached right after Generate, so the selector knows the
            // instrument's excitation and emission filters before any command part is requested.
            mAdvancedWavelengthSelector.SetFilterSource(_instr.Config.ExcitationFilters, _instr.Config.EmissionFilters);
        } 
       
        /// <summary>
        /// read only property to indicate if bottom read position is supported by the instrument
        /// </summary>
        public bool IsBottomReadingSupported
        {
            get; private set;
        }

        /// <summary>
        /// property to select desired read option.
        /// </summary>
        public bool IsBottomReadingSelected
        {
            get
            {
                return mIsBottomReadSelected;
            }
            set
            {
                // Turning bottom reading off is always accepted; only turning it on is refused on
                // instruments without the LumiBottom feature.
                if (value && !IsBottomReadingSupported)
                {
                    throw new DeviceException(Resources.BottomReadNotSupportedError, string.Empty, string.Empty, 0);
                }
                mIsBottomReadSelected = value;
            }
        }
    }
}
