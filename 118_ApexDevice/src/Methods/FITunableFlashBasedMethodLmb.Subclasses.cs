/*
 * Top-reading fluorescence-intensity variant of the flash-based LMB method. Outside wavelength
 * scan, setting the measure type replaces the parameter list with one from LmbParameterList. The
 * bandwidth parameters read from that list are appended to the filter command.
 */
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;

namespace Apex.Device.Methods
{
    public class FiTopTunableMethodLmb : FITunableFlashBasedMethodLmb
    {
        public FiTopTunableMethodLmb(string name, FluoroNG instr, Cartridges.Cartridge[] dependingCartridges, string methodLabel)
            : base(name, instr, dependingCartridges, methodLabel)
        {
        }

        public override MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;
                if (!IsWavelengthScan)
                    _params = LmbParameterList.CreateParametersList(this);
            }
        }

        public override MeasureTech MeasTech
        {
            get { return MeasureTech.FluorescenceIntensityTop; }
        }

        protected override string CommandFilterParameters
        {
            get { return LmbParameterList.AddBandwithParametersToFiltersCommand(base.CommandFilterParameters, this, this); }
        }

        public override MethodParameter ExcitationBandwidth
        {
            // Indices 13/14 in multichromatic mode, otherwise 6/7, must match the list
            // LmbParameterList builds; wavelength scan has none.
            get { return IsWavelengthScan ? null : (IsMultichromatic ? Parameters[13] : Parameters[6]); }
        }

        public override MethodParameter EmissionBandwidth
        {
            get { return IsWavelengthScan ? null : (IsMultichromatic ? Parameters[14] : Parameters[7]); }
        }
    }
}
