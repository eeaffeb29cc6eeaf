/*
 * Restricts the shared time-resolved base to Fluorescence and sets it at construction, building
 * the seven-entry list with one emission filter and no second timing window.
 */
using Apex.Device.Cartridges;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
	public sealed class NanoTRFSinlgeMethodV2 : NanoTRFMethodBaseV2
	{
		public NanoTRFSinlgeMethodV2(string name,FluoroNG instr):this(name,instr,null,string.Empty) {}
		public NanoTRFSinlgeMethodV2(string name,FluoroNG instr,Cartridge[] dependingCartridges,string methodLabel)
			:base(name,instr, dependingCartridges, methodLabel)
		{
			this._AllTypes = MeasureTypes.Fluorescence;
			// From here on, the second-window properties return zero-valued parameters.
			this.MeasType = MeasureTypes.Fluorescence;
		}
		#region Implementierung Imethod
        public override Apex.Extensibility.Interfaces.MeasureTech MeasTech
		{
			get {return Apex.Extensibility.Interfaces.MeasureTech.TimeResolvedFluorescence;}
		}
		#endregion
	}
}
