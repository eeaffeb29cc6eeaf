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

        public override MeasureTech MeasTech { get { return MeasureTech.FluorescencePolarization; } }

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

        // The base reads every technique but FI top from the bottom; polarization is read from the
        // top.
        protected override bool ReadsFromTop { get { return true; } }
    }
}
