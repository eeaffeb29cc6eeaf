/*
 * Defines a fluorescence intensity method that differs from FIMethodFluoroBase only by reporting
 * the bottom-reading technique. Both constructors pass their arguments straight to the base class,
 * so parameters, timing and commands all come from there.
 */
using System.Windows.Forms;

using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Device;
using Apex.Extensibility.Layouts;
using Apex.Extensibility;

using Apex.Device;

using Nordanix.ResourceReader;

namespace Apex.Device.Methods
{
    public class FIBottomMethodFluoro : FIMethodFluoroBase
    {
        public FIBottomMethodFluoro(string name, InstrumentBase instr)
            : base(name, instr)
        {
        }

        public FIBottomMethodFluoro(string name, MeasureTypes mt, InstrumentBase instr)
            : base(name, mt, instr)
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
