using System.Collections.Generic;
using System.IO;

namespace GALRARIX.ImageUtility.LookupTables
{
	/// <summary>
	/// Interface that defines the operations to manage luttable files
	/// </summary>
	public interface ILookupTables
	{
		/// <summary>
		/// method to return a collection of all luttables available to be used
		/// </summary>
		/// <returns>the collection of ILookUpTables available</returns>
		IEnumerable<ILookupTable> GetLookupTables();

		/// <summary>
		/// Load all lut files in a folder and subdirectories
		/// </summary>
		/// <param name="fileFolder">folder to check</param>
		/// <param name="extention">extension of file to check</param>
		/// <param name="delimiter">separator character between entries</param>
		/// <param name="searchOption">option to include subdirectories or not</param>
		void LoadFolder(string fileFolder, string extention, string delimiter, SearchOption searchOption);

		/// <summary>
		/// Method to load a single file found in a folder and add it to the luttable collection
		/// </summary>
		/// <param name="filePath">specific file path</param>
		/// <param name="delimiter">separator character between entries</param>
		void LoadFile(string filePath, string delimiter);
	}
}
