/*
 * Supplies the IFileSystem used by the data operations, wrapping the Visual Basic FileSystem
 * helpers and System.IO. Each call returns a new stateless wrapper, and the showDialog flags
 * choose between the dialog-showing and silent library overloads.
 */
using System.IO;
using System.Linq;
using Microsoft.VisualBasic.FileIO;

namespace SoftMaxPro.ParadigmPlugIn
{
	public static class FileSystemFactory
	{
		public static IFileSystem GetFileSystem()
		{
			return new VbFileSystem();
		}

		private class VbFileSystem : IFileSystem
		{
			/// <summary>
			/// With dialogs, the folder goes to the Recycle Bin and a user cancel throws
			/// OperationCanceledException; without them, it is removed permanently with all its
			/// contents.
			/// </summary>
			public void DeleteDirectory(string platePath, bool showDialogs)
			{
				if(showDialogs)
				{
					FileSystem.DeleteDirectory(
						platePath, 
						UIOption.AllDialogs, 
						RecycleOption.SendToRecycleBin, 
						UICancelOption.ThrowException);
				}
				else
				{
					FileSystem.DeleteDirectory(platePath, DeleteDirectoryOption.DeleteAllContents);
				}
			}

			public void RenameDirectory(string source, string newName)
			{
				FileSystem.RenameDirectory(source, newName);

			}

			public void MoveDirectory(string source, string destination, bool showDialog)
			{
				if(showDialog)
				{
					FileSystem.MoveDirectory(source, destination, UIOption.AllDialogs);
				}
				else
				{
					FileSystem.MoveDirectory(source, destination);
				}
			}

			public void CopyDirectory(string source, string destination, bool showDialog)
			{
				if(showDialog)
				{
					FileSystem.CopyDirectory(source, destination, UIOption.AllDialogs);
				}
				else
				{
					FileSystem.CopyDirectory(source, destination);
				}
			}

			public bool DirectoryExists(string platePath)
			{
				return Directory.Exists(platePath);
			}

			/// <summary>
			/// A non-recursive Directory.Delete throws IOException on a non-empty folder, so
			/// callers check IsDirectoryEmpty first.
			/// </summary>
			public void DeleteEmptyDirectory(string source)
			{
				Directory.Delete(source);
			}

			public bool IsDirectoryEmpty(string source)
			{
				return !Directory.EnumerateFileSystemEntries(source).Any();
			}
		}
	}
}
