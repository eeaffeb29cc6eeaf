/*
 * Defines the bottom-reading variant of FITuneMethodV2 by overriding only MeasTech. The
 * constructor forwards its instrument, cartridges and label unchanged, so all other behaviour is
 * inherited.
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
    public class FIBottomTuneMethodV2 : FITuneMethodV2
    {
        public FIBottomTuneMethodV2(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel)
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
