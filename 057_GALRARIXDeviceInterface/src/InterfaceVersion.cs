using System;

namespace GALRARIX.DeviceInterface
{
	/// <summary>
	/// GALRARIX.DeviceInterface interface version
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed class InterfaceVersion : Attribute
	{
		/// <summary>
		/// Current major version
		/// </summary>
		public const int CurrentMajor = 1;

		/// <summary>
		/// Current minor version
		/// </summary>
		public const int CurrentMinor = 0;
		
		/// <summary>
		/// Major version. Incremented when changes are made that breaks backwards
		/// compatibility.
		/// </summary>
		public int Major { get; private set; }
		
		/// <summary>
		/// Minor version. Incremented when changes are made that mainting
		/// backwards compatibility within a major version.
		/// </summary>
		public int Minor { get; private set; }

		/// <summary>
		/// Creates a new InterfaceVersion
		/// </summary>
		/// <param name="major">Major version</param>
		/// <param name="minor">Minor version</param>
		public InterfaceVersion(int major, int minor)
		{
			// Values are stored as given with no range check, so a negative or zero version is
			// accepted.
			Major = major;
			Minor = minor;
		}

		/// <summary>
		/// Returns the version as "Major.Minor"
		/// </summary>
		/// <returns>Interface version as string</returns>
		public override string ToString()
		{
			// Gives "1.0" for major 1 and minor 0, and a minor of 10 gives "1.10", so the text
			// cannot be compared as a number.
			return Major + "." + Minor;
		}
	}
}
