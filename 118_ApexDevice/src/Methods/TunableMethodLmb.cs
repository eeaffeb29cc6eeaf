/*
 * Shared base for the tunable fluorescence methods here. The constructor sets a 28×28 detection
 * area and adds the 1536-well format, raw-data results and shaking. Shaking and detection-area
 * changes rerun RecalcKineticInterval, which derived classes override, and kinetic changes refresh
 * whether scanning is possible. Helpers assemble multichromatic parameter arrays with the
 * wavelength entries first and the method-specific ones after. ValuesPerWell scales the per-well
 * timings by the wavelength pair count.
 */
namespace Apex.Device.Methods
{
    using Apex.Device.Cartridges;
    using Apex.Device.Filters;
    using Apex.Extensibility.Device;
    using Apex.Extensibility.Interfaces;
    using System;
    using System.Collections.Generic;
    using static Nordanix.ResourceReader.Resources;

    public abstract class TunableMethodLmb : TunableMethodV2
    {
        protected double LoopCountOverhead = 0.000131; //131E-9*1000(declared in ProtocolActions.lib)
        /// <summary>
        /// Default pre-measurement time; the constructor replaces it when a custom PreMeasTime
        /// exists.
        /// </summary>
        protected double PreMeasTime = 0.01196;

        protected TunableMethodLmb( string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel )
            : base( name, instr, MeasureTypes.Fluorescence, null, dependingCartridges, methodLabel )
        {
            this._detectArea = new DetectionAreaV2( 28, 28, this );
            this._AllFormats |= PlateFormats.P1536;
            this._currResType = this._allResTypes = ResultTypes.RawData;
            this._bCanShake = true;
            // Shake parameter changes call ShkParam_OnChange, so the minimum kinetic interval
            // follows the shake overhead.
            this._Shaking = new ShakeMethod( 0, instr, new ParameterChangedEventHandler( ShkParam_OnChange ) );
            Kinetic.KineticChanged += new System.EventHandler(Kinetic_KineticChanged);
            DetectionArea.AreaChanged += new System.EventHandler(DetectionArea_AreaChanged);

            // Runs after the base set-up; a derived class's own private GetTimingParameters is a
            // separate method, run from that class's constructor.
            GetTimingParameters();
        }

        public override float InitTime
        {
            get
            {
                return 20.0f;
            }
        }

        protected void ShkParam_OnChange()
        {
            this.RecalcKineticInterval();
        }

        private void DetectionArea_AreaChanged(object sender, System.EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("FITuneMethodV2::DetectArea_Changed");
            this.RecalcKineticInterval();
        }

        private void Kinetic_KineticChanged(object sender, System.EventArgs e)
        {
            _bCanScan = IsScanAvailable();
        }

        /// <summary>
        /// Retrieve extra time parameters using GetCustomParameter.
        /// </summary>
        private void GetTimingParameters()
        {
            // With null as the fallback, the null check keeps the field default when no custom
            // value is found.
            MethodParameter loopCountOverhead = GetCustomParameter("LoopCountOverhead", null);
            if (loopCountOverhead != null)
            {
                LoopCountOverhead = (double)loopCountOverhead;
            }
            MethodParameter preMeasTime = GetCustomParameter("PreMeasTime", null);
            if (preMeasTime != null)
            {
                PreMeasTime = (double)preMeasTime;
            }
        }
        protected MethodParameter[] GetMultichromParameters(params MethodParameter[] specificParameterList)
        {
            CreateMultiChromExParameters();
            CreateMultiChromEmParameters();

            // Runs the four excitation handlers on the newly created parameters before the array
            // is assembled.
            ExWL1_OnChange();
            ExWL2_OnChange();
            ExWL3_OnChange();
            ExWL4_OnChange();

            List<MethodParameter> finalParameterList = new List<MethodParameter>();
            // Layout: four excitation/emission pairs at 0–7, the pair count at 8, and the specific
            // parameters from 9 onward.
            finalParameterList.AddRange(new MethodParameter[] { multiWLExcitationParams[0], multiWLEmissionParams[0],
                multiWLExcitationParams[1], multiWLEmissionParams[1],
                multiWLExcitationParams[2], multiWLEmissionParams[2],
                multiWLExcitationParams[3], multiWLEmissionParams[3], nrOfMultiWL});
            finalParameterList.AddRange(specificParameterList);

            return finalParameterList.ToArray();
        }
        protected MethodParameter[] GetMultichromDualEmParameters(params MethodParameter[] specificParameterList)
        {
            CreateMultiChromExParameters();
            CreateMultiChromEmParameters();
            CreateMultiChromEm2Parameters();

            ExWL1_OnChange();
            ExWL2_OnChange();
            ExWL3_OnChange();
            ExWL4_OnChange();

            List<MethodParameter> finalParameterList = new List<MethodParameter>();
            // Dual-emission layout: four excitation/emission/second-emission triples at 0–11, the
            // pair count at 12, and the specific parameters from 13 onward;
            // TrfFretTunableMethodLmb's accessors depend on these positions.
            finalParameterList.AddRange(new MethodParameter[] { 
                multiWLExcitationParams[0], multiWLEmissionParams[0], multiWLEmission2Params[0], 
                multiWLExcitationParams[1], multiWLEmissionParams[1], multiWLEmission2Params[1], 
                multiWLExcitationParams[2], multiWLEmissionParams[2], multiWLEmission2Params[2],
                multiWLExcitationParams[3], multiWLEmissionParams[3], multiWLEmission2Params[3],
                nrOfMultiWL});
            finalParameterList.AddRange(specificParameterList);

            return finalParameterList.ToArray();
        }

        public abstract MethodParameter NrOfWavelengthPairs { get; }

        public override int ValuesPerWell
        {
            get
            {
                // Multichromatic methods count one value per wavelength pair: with 3 pairs, the
                // derived WellTime, RowTime and ColTime are tripled.
                return IsMultichromatic ? (int)NrOfWavelengthPairs : base.ValuesPerWell;
            }
        }
    }
}
