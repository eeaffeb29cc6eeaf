namespace Apex.Remoting
{
	/// <summary>
	/// The EEPROM settings of a USB port as plain values: USBPort copies them to and from the
	/// driver's FT_PROGRAM_DATA.
	/// </summary>
	public class FT_EEPROM_DATA
	{
		public ushort VendorID;
		public ushort ProductID;
		public string Manufacturer;
		public string ManufacturerID;
		public string Description;
		public string SerialNumber;
		public ushort MaxPower;
		public bool SelfPowered;
		public bool RemoteWakeup;
	}
}
