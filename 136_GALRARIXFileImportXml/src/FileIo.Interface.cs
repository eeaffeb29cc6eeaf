/*
 * Abstracts reading a file at a given path into one string.
 */
namespace GALRARIX.FileImport.Xml
{
	public interface IFileIo
	{
		string ReadFile(string filePath);
	}
}
