using System;
using System.Linq;
using Apex.Device.Filters;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
    /// <summary>
    /// FRET on a Fluoro instrument: an FI top read with one excitation and two emission filters,
    /// giving two values per well. Parameters: excitation filter, emission filter 1, integration
    /// time (index 2, as the FI timing expects), emission filter 2.
    /// </summary>
    public class FRETMethodFluoro : FIMethodFluoroBase
    {
        public FRETMethodFluoro(string name, InstrumentBase instr) : base(name, instr) { }

        public override MeasureTech MeasTech { get { return MeasureTech.FluorescenceRET; } }

        public override MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;
                object[] allem = _instr != null ? _instr.GetConfig().EmCarrierPool.GetFilterArray(FilterTech) : new object[0];
                _params = _params.Concat(new[] { new MethodParameter("EmissionFilter2", Nordanix.ResourceReader.Resources.Text.GetText("MethodEmissionFilter2"), "", allem) }).ToArray();
            }
        }

        public override void Refresh()
        {
            base.Refresh();
            if (_instr != null)
                _params[3].RefreshRange(_instr.GetConfig().EmCarrierPool.GetFilterArray(FilterTech));
        }

        public override int ValuesPerWell { get { return 2; } }

        public override string[] NamesForValues
        {
            get { return new string[] { GetEmWLValueName(Parameters[1]), GetEmWLValueName(Parameters[3]) }; }
        }

        protected override bool ReadsFromTop { get { return true; } }

        protected override string FilterPart()
        {
            Fluoro f = _instr as Fluoro;
            // The filter field carries three wavelengths: the excitation, then both emissions.
            return string.Format("3 {0} {1} {2}",
                Fluoro.GetWavelength(Parameters[0], f, FilterType.Excitation, FilterTech),
                Fluoro.GetWavelength(Parameters[1], f, FilterType.Emission, FilterTech),
                Fluoro.GetWavelength(Parameters[3], f, FilterType.Emission, FilterTech));
        }
    }
}
