/*
 * Provides an absorbance method that can also inject fluid, handing every injection setting and
 * query to one FluidInjectionImpl created in the constructor. The constructor also turns fly mode
 * on, sets its optimization to "Speed" and sets the standard init time to 3.5. When a well command
 * is built, EmbeddedCommand asks the helper for an inject block, but only when at least one
 * injection sequence is in use.
 */
using System.Collections.Generic;
using Apex.Device.Cartridges;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
    public class AbsMethodGimli : AbsMethodLmb, IFluidInjection
    {
        private readonly FluidInjectionImpl mFluidInjection;
        /// <param name="methodLabel">Name of the resource package.</param>
        public AbsMethodGimli(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel)
            : base(name, instr, dependingCartridges, methodLabel)
        {
            // The helper receives the instrument, a null second argument, a parameter named "temp"
            // and the count 1. It holds all injection state, so the IFluidInjection members below
            // only forward to it.
            mFluidInjection = new FluidInjectionImpl(instr, null, new MethodParameter("temp", "", 0, 0, 1.0, 1), 1);
            FlyMode.Value = true;
            FlyModeOptimized.Value = "Speed";
            StandardInitTime = 3.5f;
        }

        #region Implementation of IFluidInjection
        /// <summary>
        /// Gets the parameters for all possible injections supported.
        /// </summary>
        /// <param name="seqnr"></param>
        public IEnumerable<MethodParameter> GetParametersForSequence(int seqnr)
        {
            return mFluidInjection.GetParametersForSequence(seqnr);
        }

        public IShake GetAfterInjectShaking(int seqnr)
        {
            return mFluidInjection.GetAfterInjectShaking(seqnr);
        }

        #endregion

        #region Overrides of DetectMethodBase

        /// <summary>
        /// Both kinetic time additions are fixed at zero for this method, whatever the base class
        /// computes.
        /// </summary>
        public override double KineticAddInitTime => 0.0;

        public override double KineticParkPlateTime => 0.0;

        public int MaxNrOfSequencesSupported => mFluidInjection.MaxNrOfSequencesSupported;
        public int SequencesInUse
        {
            get { return mFluidInjection.SequencesInUse; }
            set { mFluidInjection.SequencesInUse = value; }
        }
        public bool OutsideInjection
        {
            get { return mFluidInjection.OutsideInjection; }
            set { mFluidInjection.OutsideInjection = value; }
        }
        public MethodParameter BaselineReads => mFluidInjection.BaselineReads;

        protected override string EmbeddedCommand(int x, int y, bool addCommand)
        {
            // Returns no inject block when no sequence is active or the caller passes addCommand
            // false. Otherwise the helper builds the block from this method, the layout and the
            // well position.
            if (SequencesInUse == 0 || !addCommand)
                return string.Empty;

            return mFluidInjection.GenerateEmbeddedInjectCommandBlock(this, _lay, x, y);
        }
        #endregion
    }
}
