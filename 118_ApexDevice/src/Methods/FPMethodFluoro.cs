using System;
using Apex.Device.Filters;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
    /// <summary>
    /// Fluorescence polarization on a Fluoro instrument: an FI read from the top through the
    /// polarization filters, with the parameters of the FI methods (excitation filter, emission
    /// filter, integration time).
    /// </summary>
    public class FPMethodFluoro : FIMethodFluoroBase
    {
        public FPMethodFluoro(string name, InstrumentBase instr) : base(name, instr) { }

        public override MeasureTech MeasTech { get { return MeasureTech.Polarization; } }

        public override FilterMeasureTech FilterTech { get { return FilterMeasureTech.Polarization; } }

        public override MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;
                // The base offers the fluorescence filters; only polarization filters may be chosen.
                Refresh();
            }
        }

        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            // The base command marks every technique but FI top as a bottom read (B); polarization
            // is read from the top.
            string[] cmds = base.GetCommands(x, y, ordTempl, ordKin);
            cmds[0] = "FICONST T" + cmds[0].Substring("FICONST B".Length);
            return cmds;
        }
    }
}
