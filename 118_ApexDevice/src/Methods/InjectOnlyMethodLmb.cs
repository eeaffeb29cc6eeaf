/*
 * Configures the flash luminescence method for injection with no reading. The MeasType setter
 * ignores its argument and fixes the types, capability flags and process mode, and the constructor
 * triggers it. Results are judged only as unused or error.
 */
using Apex.Device.Cartridges;
using Apex.Extensibility.Data;

namespace Apex.Device.Methods
{
    using Extensibility.Interfaces;

    /// <summary>
    /// InjectOnly, LMB Version.
    /// </summary>
    internal class InjectOnlyMethodLmb : LumiFlashTunableMethodLmb
    {
        public InjectOnlyMethodLmb(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel)
            : base(name, instr, dependingCartridges, methodLabel)
        {
            // The value passed is ignored; the assignment only runs the setter that fixes the
            // configuration.
            MeasType = MeasureTypes.InjectOnly;
        }

        public override bool CanSingle { get { return true; } }
        protected override string MeasCommand { get { return "INJECT"; } }

        public override MeasureTech MeasTech { get { return MeasureTech.Undefined; } }

        /// <summary>
        ///     Set/Get data acquisition type.
        /// </summary>
        public override MeasureTypes MeasType
        {
            // Always reports inject-only fluorescence, whatever was assigned.
            get { return MeasureTypes.InjectOnly | MeasureTypes.Fluorescence; }
            set
            {
                _AllTypes = MeasureTypes.InjectOnly | MeasureTypes.Injectors | MeasureTypes.Fluorescence;
                base.MeasType = MeasureTypes.InjectOnly | MeasureTypes.Fluorescence;

                // Set after the base setter so these are the final capability values.
                _bCanInject = true;
                _bCanScan = false;
                _bCanKinetic = false;
                _bCanShake = false;

                _AllTypes = MeasureTypes.InjectOnly | MeasureTypes.Injectors | MeasureTypes.Fluorescence;
                _allmodes = ProcModes.Well;
            }
        }

        /// <summary>
        /// returns the correct value.
        /// </summary>
        public override WellStatus JudgeValue(ref double d)
        {
            // Only the exact value -115 counts as unused; any other value is an error.
            return d.Equals(-115d) ? WellStatus.Unused : WellStatus.Error;
        }
    }
}
