using System;

namespace Apex.Remoting
{
	/// <summary>
	/// Diese Klasse dient zur Übergabe von Informationen über Änderungen in
	/// der Geräteliste. Die Eigenschaft <see cref="Reason"/> gibt dabei an,
	/// um welche Art von Änderung es sich handelt.
	/// </summary>
	public partial class DeviceListChangedArgs : EventArgs
	{
		/// <summary>
		/// Beschreibt eine Änderung der Geräteliste; dev ist das erste betroffene Gerät.
		/// </summary>
		public DeviceListChangedArgs(ICommDevice dev, DeviceListChangeReason deviceListChangeReason)
		{
			CommDevice = dev;
			Reason = deviceListChangeReason;
		}

		/// <summary>
		/// Die Eigenschaft <see cref="CommDevice"/> enthält dabei die Referenz auf das erste 
		/// in der Änderung enthaltene Device.
		/// </summary>
		public ICommDevice CommDevice { get; private set; }

		/// <summary>
		/// Die Eigenschaft <see cref="Reason"/> enthält den Grund fuer die Änderung.
		/// </summary>
		public DeviceListChangeReason Reason
		{
			get;
			private set;
		}
	}
}
