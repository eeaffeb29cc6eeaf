using System.Globalization;

namespace GALRARIX.DeviceInterface
{
	/// <summary>
	/// InstrumentDescription implements the <see cref="IInstrumentDescriptor"/> interface
	/// It defines the common design of the instrument discription descriptor.
	/// Contains the instrument name and the family name it belongs to.
	/// </summary>
	/// <seealso cref="IInstrumentDescriptor" />
	public sealed class InstrumentDescription : IInstrumentDescriptor
	{
		private readonly string _name;
		private readonly string _displayName;
		private readonly string _familyName;

		/// <summary>
		/// Creates a descriptor with given parameters
		/// <param name="name">Name of instrument</param>
		/// <param name="displayName">Display name instrument</param>
		/// <param name="familyName">Display name of instrument family</param>		
		/// </summary>
		public InstrumentDescription(string name, string displayName, string familyName)
		{
			// Null names are accepted and kept as null.
			_name = name;
			_displayName = displayName;
			_familyName = familyName;
		}

		/// <summary>
		/// Returns the name of the instrument.
		/// </summary>
		public string GetName()
		{
			return _name;
		}

		/// <summary>
		/// Returns the displayed name of the instrument. 
		/// </summary>
		public string GetDisplayName()
		{
			return _displayName;
		}

		/// <summary>
		/// Returns the family name of the instrument.
		/// </summary>
		public string GetFamilyName()
		{
			return _familyName;
		}
		
		/// <summary>
		/// Returns the instrument Descriptor in string format
		/// </summary>
		/// <returns>Descriptor as string</returns>
		public override string ToString()
		{
			// The invariant culture keeps the text the same on every machine, for example "Name:A,
			// Display Name:B, Family:C".
			return string.Format(
				CultureInfo.InvariantCulture, 
				"Name:{0}, Display Name:{1}, Family:{2}", 
				_name, 
				_displayName, 
				_familyName);
		}
	}
}
