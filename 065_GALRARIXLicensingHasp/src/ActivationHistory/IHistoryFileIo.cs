/*
 * File access for the activation history: save, read, existence and change checks.
 */
namespace GALRARIX.Licensing.Hasp.ActivationHistory
{
	internal interface IHistoryFileIo
	{
		void SaveFile(string fileContent);
		bool FileExists();
		string GetHistoryFileContent();
		bool HasFileChanged();
	}
}
