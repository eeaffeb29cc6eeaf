using Nordanix.Utilities;

using Apex.Device;
using Apex.Device.Cartridges;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Remoting;

using GALRARIX.CommonComponents.Logging;

using SoftMaxPro.Logger;
using SoftMaxPro.MultiModeSettings;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MultiModeRead
{
	/// <summary>
	/// Plain holder for measuring-unit and instrument identity.
	/// </summary>
	internal class InstrumentInfo : IInstrumentInfo
	{
		#region IInstrumentInfo
		/// <summary>
		/// Gets or sets the name of the measuringunit.
		/// </summary>
		/// <value>The name of the used measuringunit.</value>
		public string UsedMeasuringUnitName
		{
			get; set;
		}

		/// <summary>
		/// Gets the serial number of the measuringunit used.
		/// </summary>
		/// <value>The serial number of the used measuringunit.</value>
		public string UsedMeasuringUnitSerialNumber
		{
			// The serial numbers can only be set inside this class, and nothing shown here sets
			// them, so they stay null.
			get; 
			private set;
		}

		/// <summary>
		/// Gets the serial number of the instrument used.
		/// </summary>
		/// <value>The serial number of the used instrument.</value>
		public string UsedInstrumentSerialNumber
		{
			get; 
			private set;
		}
		#endregion IInstrumentInfo
	}
}
