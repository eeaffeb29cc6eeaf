/*
 * Restricts the shared time-resolved base to TI and sets that type at construction, building the
 * ten-entry list with two emission filters and both timing windows.
 */
using Apex.Device.Cartridges;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
	public sealed class NanoTRFMethodV2 : NanoTRFMethodBaseV2
	{
		public NanoTRFMethodV2(string name,FluoroNG instr):this(name,instr,null,string.Empty) { }
		public NanoTRFMethodV2(string name,FluoroNG instr,Cartridge[] dependingCartridges,string methodLabel)
			:base(name,instr, dependingCartridges, methodLabel)
		{
			this._AllTypes = MeasureTypes.TI;
			// From here on, the position-based timing properties read the TI layout.
			this.MeasType = MeasureTypes.TI;
		}
		#region Implementierung Imethod
        public override Apex.Extensibility.Interfaces.MeasureTech MeasTech
		{
			get {return Apex.Extensibility.Interfaces.MeasureTech.TimeResolvedFluorescence;}
		}
		#endregion
	}
}
