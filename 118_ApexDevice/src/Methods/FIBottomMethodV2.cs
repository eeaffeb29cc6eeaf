/*
 * Defines the bottom-reading variant of the FIMethodBaseV2 fluorescence method and overrides only
 * MeasTech. The short constructor passes no cartridges and an empty label, which leaves the
 * kinetic cycle maximum at the base default of -1.
 */
using System.Windows.Forms;

using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Device;
using Apex.Extensibility.Layouts;
using Apex.Extensibility;

using Apex.Device;
using Apex.Device.Cartridges;
using Apex.Device.Filters;


namespace Apex.Device.Methods
{
    public class FIBottomMethodV2 : FIMethodBaseV2
    {
        public FIBottomMethodV2(string name, FluoroNG instr)
            : this(name, instr, null, string.Empty)
        {
        }

        public FIBottomMethodV2(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel)
            : base(name, instr, dependingCartridges, methodLabel)
        {
        }

        public override MeasureTech MeasTech
        {
            get
            {
                return MeasureTech.FluorescenceIntensityBottom;
            }
        }
    }
}
