/*
 * Keeps TRFTunableMethodV2's time-resolved behaviour but, after each MeasType change, replaces the
 * parameter list with one built by LmbParameterList and appends bandwidth values to the base
 * filter command.
 */
namespace Apex.Device.Methods
{
    using Apex.Device.Cartridges;
    using Apex.Extensibility.Device;
    using Apex.Extensibility.Interfaces;

    public class TrfTunableMethodLmb : TRFTunableMethodV2
    {
        protected LmbParameterList mLmbParameterList = new LmbParameterList();

        public TrfTunableMethodLmb(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel)
            : base(name, instr, dependingCartridges, methodLabel)
        {
        }
      
        override public MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;
                this._params = this.mLmbParameterList.CreateParametersList(this);
            }
        }

        protected override string CommandFilterParameters  
        {  
            get  
            { 
                return mLmbParameterList.AddBandwithParametersToFiltersCommand(base.CommandFilterParameters,this,this); 
            } 
        }

        public override MethodParameter ExcitationBandwidth
        {
            // Fixed indices 10 and 11 depend on the list LmbParameterList builds for this method;
            // TrfFretTunableMethodLmb counts them from the end of the list instead.
            get { return this.Parameters[10]; }
        }
        public override MethodParameter EmissionBandwidth
        {
            get { return this.Parameters[11]; }
        }
    }
}
