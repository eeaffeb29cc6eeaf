/*
 * File-system operations keyed by path, including timestamp, delete and rename.
 */
using System;

namespace GALRARIX.Licensing.Hasp.Utilities
{
	internal interface IIo
	{
		bool FileExists(string fileLocation);
		DateTime GetFileLastWriteTime(string fileLocation);
		void SaveFile(string fileLocation, string fileContent);
		string ReadFile(string fileLocation);
		void DeleteFile(string fileLocation);
		void RenameFile(string tempFileLocation, string fileLocation);
	}
}
