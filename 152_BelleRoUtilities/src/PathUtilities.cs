namespace BelleRo.Utilities
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.IO;

	/// <summary>
	/// contains all methods for validate file extensions 
	/// </summary>
	public static class PathUtilities
	{
		/// <summary>
		/// check if the given path has the specified extension
		/// </summary>
		/// <param name='path'>
		/// path to the file
		/// </param>
		/// <param name='extension'>
		/// extention that has to be checked against with the extensions found in the file
		/// </param>
		public static void PathExtensionCheck(string path, string extension)
		{
			// A null or extensionless path gives a null or empty extension and fails the first
			// check.
			string pathExtension = Path.GetExtension(path);

			if (string.IsNullOrEmpty(pathExtension))
			{
				// throw exception for input parameter invalid
				throw new ArgumentException("The path should not be null or empty", "path");
			}

			// check for the correct file format
			if (!pathExtension.ToUpper(CultureInfo.InvariantCulture).Equals(extension))
			{
				// throw file format incorrect exception
				throw new FileFormatException("The file format is not correct");
			}
		}
	}
}
