/*
 * Extends its base method so that, outside wavelength scans, the parameter list gains the
 * bandwidth parameters LmbParameterList chooses for the measurement technique. The filter command
 * always gains the matching bandwidth indexes.
 */
using Apex.Device.Cartridges;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
    public class FiBottomTunableMethodLmb : FITunableFlashBasedMethodLmb
    {
        public FiBottomTunableMethodLmb(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel) : base(name, instr, dependingCartridges, methodLabel) { }

        public override MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;
                if (!IsWavelengthScan)
                    _params = LmbParameterList.CreateParametersList(this);
            }
        }

        public override MeasureTech MeasTech { get { return MeasureTech.FluorescenceIntensityTop; } }

        protected override string CommandFilterParameters
        {
            get
            {
                return LmbParameterList.AddBandwithParametersToFiltersCommand(base.CommandFilterParameters, this, this);
            }
        }

        /// <summary>
        /// The positions are fixed: the appended pair lands right after the base list, at 6 and 7
        /// in the single layout and at 13 and 14 in the multichromatic one. Scans have no pair and
        /// return null, which GetIndexOfValue maps to index 0.
        /// </summary>
        public override MethodParameter ExcitationBandwidth
        {
            get
            {
                if (IsWavelengthScan) return null;
                if (!IsMultichromatic) return Parameters[6];
                return Parameters[13];
            }
        }

        public override MethodParameter EmissionBandwidth
        {
            get
            {
                if (IsWavelengthScan) return null;
                if (!IsMultichromatic) return Parameters[7];
                return Parameters[14];
            }
        }
    }
}
