namespace GALRARIX.DeviceInterface
{
	/// <summary>
	/// Descriptor that entuly identifies an instrument on a system.
	/// </summary>
	public interface IInstrumentDescriptor
	{
		/// <summary>
		/// Returns the name of the instrument. 
		/// </summary>
		string GetName();

		/// <summary>
		/// Returns the displayable name of the instrument.
		/// </summary>
		string GetDisplayName();

		/// <summary>
		/// Returns the famility name of the instrument.
		/// </summary>
		string GetFamilyName();
		// Note: ToString shall return a human readable string containing all 
		//  relevant information about the instrument.
	}
}
