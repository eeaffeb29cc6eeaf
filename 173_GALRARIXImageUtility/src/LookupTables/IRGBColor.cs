namespace GALRARIX.ImageUtility.LookupTables
{
	/// <summary>
	/// Interface for getting resource for rgb color
	/// </summary>
	public interface IRgbColor
	{
		/// <summary>
		/// Red color value
		/// </summary>
		byte Red { get; }

		/// <summary>
		/// green color value
		/// </summary>
		byte Green { get; }

		/// <summary>
		/// blue color value
		/// </summary>
		byte Blue { get; }
	}
}
