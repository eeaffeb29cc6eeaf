using System.Collections.Generic;

namespace GALRARIX.ImageUtility.LookupTables
{
	/// <summary>
	/// Interface for a singe lookuptable
	/// </summary>
	public interface ILookupTable
	{
		/// <summary>
		/// Lookuptable name
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Description of luttable
		/// </summary>
		string Description { get; }

		/// <summary>
		/// physical location of luttable file 
		/// </summary>
		string FileLocation { get; }

		/// <summary>
		/// Method to get a list of colors to make up the lookup table
		/// </summary>
		/// <returns>IRGBColor collection for use elsewhere</returns>
		IList<IRgbColor> GetColorList();
	}
}
