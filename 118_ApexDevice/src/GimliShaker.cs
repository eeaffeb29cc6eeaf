/*
 * Shaker for this reader. It allows all shake types, starts with orbital, builds its own SHAKE
 * command and sets the instrument labware on change.
 */
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;

namespace Apex.Device
{
    class GimliShaker : FluoroNGShaker
    {
        public GimliShaker(InstrumentBase instr, bool installed)
            : base(instr, installed)
        {
            _alltypes = ShakeTypes.All;
            _type = ShakeTypes.Orbital;
        }

        public override string GetInstrumentCommand()
        {
            string stirr;
            switch (_type)
            {
                case ShakeTypes.Linear: stirr = "X"; break;
                case ShakeTypes.Orbital: stirr = "O"; break;
                case ShakeTypes.Double: stirr = "D"; break;
                default: stirr = "O"; break;
            }
            string outside = OutsideShaking ? "1" : "0";

            // Intensity maps to steps of 33: an Intensity whose integer value is 0 gives 33 and 2
            // gives 99. Unlisted shake types fall back to O.
            int intens = (1 + (int)Intensity) * 33;

            return string.Format("SHAKE {0} {1} {2} {3}", stirr, intens, _duration, outside);
        }

        public override void OnLabwareChanged(ILabware lbw)
        {
            base.OnLabwareChanged(lbw);

            if (lbw == null) return;
            // Non-null labware also becomes the instrument's current labware, with a Layout built
            // from Wells_Y and Wells_X.
            _instr.SetCurrentLabware(lbw, new Layout(lbw.Wells_Y, lbw.Wells_X));
        }
    }
}
