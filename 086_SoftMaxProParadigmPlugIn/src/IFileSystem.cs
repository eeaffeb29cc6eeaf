/*
 * Directory operations keyed by path. The bool arguments on delete, move and copy choose whether
 * dialogs are shown, and the two queries answer with a bool.
 */
namespace SoftMaxPro.ParadigmPlugIn
{
    public interface IFileSystem
    {
        void DeleteDirectory(string platePath, bool showDialogs);
        void DeleteEmptyDirectory(string source);
        void RenameDirectory(string source, string newName);
        void MoveDirectory(string source, string destination,bool showDialog);
        void CopyDirectory(string source, string destination, bool showDialog);
        bool DirectoryExists(string platePath);
        bool IsDirectoryEmpty(string source);
    }
}
