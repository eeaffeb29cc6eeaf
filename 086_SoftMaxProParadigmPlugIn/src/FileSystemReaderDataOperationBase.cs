using System;
using System.Globalization;
using System.IO;
using SoftMaxPro.ParadigmPlugIn.Properties;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ParadigmPlugIn
{
	/// <summary>
	/// Implements the IReaderDataOperations interface and supplies the concrete implementation
	/// for each event that occurs on the corresponding reader.
	/// </summary>
	public abstract class FileSystemReaderDataOperationBase : IReaderDataOperations
	{
		/// <summary>
		/// The period constant is not referenced by any code in this class.
		/// </summary>
		private const string c_period = ".";
		private readonly IFileSystem _fileSystem;

		/// <summary>
		/// Subclasses map a plate info to the folder that holds the whole experiment; the delete
		/// and move events remove that folder once it is empty.
		/// </summary>
		protected abstract string GetExperimentPath(IPlateInfo source);
		/// <summary>
		/// Subclasses map a plate info to the plate's own data folder, which sits inside the
		/// experiment folder.
		/// </summary>
		protected abstract string GetPlatePath(IPlateInfo source);

		/// <summary>
		/// Initializes a new instance of the <see cref="FileSystemReaderDataOperationBase"/> class.
		/// </summary>
		/// <param name="fileSystem">The file system.</param>
		protected FileSystemReaderDataOperationBase(IFileSystem fileSystem)
		{
			// Every event touches the file system, so a missing one is rejected here rather than
			// on first use.
			if(fileSystem == null)
				throw new ArgumentNullException("fileSystem");

			_fileSystem = fileSystem;
		}

        /// <inheritdoc />
        public virtual bool IsDataOperationsAllowedDuringRead()
        {
            // File operations are refused while a read is running, because the plate folder may
            // still be in the middle of being written.
            return false;
        }

        /// <summary>
        /// A plate or experiment name becomes a folder name, so it may hold no character that a
        /// file name may not.
        /// </summary>
        public virtual bool IsNameValidForDataOperation(string name, out string errorMessage)
        {
            if(name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                errorMessage = String.Format(CultureInfo.CurrentCulture, Resources.InvalidPath, Resources.InvalidPathMessage);
                return false;
            }

            errorMessage = String.Empty;
            return true;
        }

        /// <summary>
        /// Renames the plate event.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="destination">The destination.</param>
        /// <returns>True if the event was successful; otherwise, false</returns>
        /// <remarks>
        /// The destination IPlateInfo object will always be constructed from the info from the plate 
        /// or experiment view.  In other words, if the old plate name is "Pacman1", and the user 
        /// renames it in the experiment view to "Power On Self Test", the destination plate name will
        /// be "Power On Self Test".  The number of wavelengths might have changed if the user
        /// edited the plate and chose to export a data set over a different number of wavelengths.
        /// The instrument IDs should be the same.
        /// 
        /// The source IPlateInfo object will always be the plate info that was used
        /// during the call to DataCollectionFinished().  Since there is no ReaderData tied to 
        /// this method, it does not get used.
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">Thrown if source is null.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if destination is null.</exception>
        public bool RenamePlateEvent(IPlateInfo source, IPlateInfo destination)
		{
			if(source == null)
				throw new ArgumentNullException("source");
			if(destination == null)
				throw new ArgumentNullException("destination");

			// The destination's plate path supplies only the new folder name; the folder is
			// renamed in place under its current parent.
			Rename(GetPlatePath(source), GetPlatePath(destination));
			return true;
		}

		/// <summary>
		/// Renames the experiment event.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="destination">The destination.</param>
		/// <remarks>
		/// The destination IPlateInfo object will always be constructed from the info from the plate 
		/// or experiment view.  In other words, if the old plate name is "Pacman1", and the user 
		/// renames it in the experiment view to "Power On Self Test", the destination plate name will
		/// be "Power On Self Test".  The number of wavelengths might have changed if the user
		/// edited the plate and chose to export a data set over a different number of wavelengths.
		/// The instrument IDs should be the same.
		/// 
		/// The source IPlateInfo object will always be the plate info that was used
		/// during the call to DataCollectionFinished().  Since there is no ReaderData tied to 
		/// this method, it does not get used.
		/// </remarks>
		/// <returns>True if the event was successful; otherwise, false</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if source is null.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if destination is null.</exception>
		public bool RenameExperimentEvent(IPlateInfo source, IPlateInfo destination)
		{
			if(source == null)
				throw new ArgumentNullException("source");
			if(destination == null)
				throw new ArgumentNullException("destination");

			Rename(GetExperimentPath(source), GetExperimentPath(destination));
			return true;
		}

		/// <summary>
		/// Deletes the plate that is using this plugin.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="showDialog">If true, and the folder is deleted, 
		/// a dialog indicating the deleted plate will be shown.</param>
		/// <returns>True if the event was successful; otherwise, false</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if source is null.</exception>
		public virtual bool DeletePlateEvent(IPlateInfo source, bool showDialog)
		{
			if(source == null)
				throw new ArgumentNullException("source");

			// A plate with no folder yet, for example one whose read has not finished, is skipped
			// without error.
			string platePath = GetPlatePath(source);
			if(_fileSystem.DirectoryExists(platePath))
			{
				// The delete runs on a worker thread, but this call still blocks until it ends, so
				// the return value reflects a finished delete.
				CallOnADifferentThreadAndWait(() =>
				{
					_fileSystem.DeleteDirectory(platePath, showDialog);
				});
			}
			// Removing the last plate leaves the experiment folder empty; it is removed too, and
			// one that still holds other plates is kept.
			DeleteEmptyFolder(GetExperimentPath(source));
			
			return true;
		}

		/// <summary>
		/// Moves the plate event.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="destination">The destination.</param>
		/// <param name="showDialog">if set to <c>true</c> [show dialog].</param>
		/// <returns>True if the event was successful; otherwise, false</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if source is null.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if destination is null.</exception>
		public virtual bool MovePlateEvent(IPlateInfo source, IPlateInfo destination, bool showDialog)
		{
			if(source == null)
				throw new ArgumentNullException("source");
			if(destination == null)
				throw new ArgumentNullException("destination");

			Move(GetPlatePath(source), GetPlatePath(destination), showDialog);
			// After a move the old experiment folder may be left empty, so it is tidied the same
			// way as after a delete.
			DeleteEmptyFolder(GetExperimentPath(source));

			return true;
		}

		/// <summary>
		/// Copies the plate event.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="destination">The destination.</param>
		/// <param name="showDialog">if set to <c>true</c> [show dialog].</param>
		/// <returns>True if the event was successful; otherwise, false</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if source is null.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if destination is null.</exception>
		public bool CopyPlateEvent(IPlateInfo source, IPlateInfo destination, bool showDialog)
		{
			if(source == null)
				throw new ArgumentNullException("source");
			if(destination == null)
				throw new ArgumentNullException("destination");

			// A copy leaves the source in place, so the experiment folder is never checked for
			// emptiness here.
			Copy(GetPlatePath(source), GetPlatePath(destination), showDialog);
			return true;
		}

		/// <summary>
		/// Deletes the experiment event.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="showProgressDialog">if set to <c>true</c> [show progress dialog].</param>
		/// <returns>True if the event was successful; otherwise, false</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if source is null.</exception>
		public bool DeleteExperimentEvent(IPlateInfo source, bool showProgressDialog)
		{
			if(source == null)
				throw new ArgumentNullException("source");

			string experimentPath = GetExperimentPath(source);
			// An experiment with no folder on disk counts as deleted, and the event still returns
			// true.
			if(_fileSystem.DirectoryExists(experimentPath))
			{
				CallOnADifferentThreadAndWait(() => _fileSystem.DeleteDirectory(experimentPath, showProgressDialog));				
			}
			return true;
		}

		/// <summary>
		/// If the specified folder is empty, delete it.
		/// </summary>
		/// <param name="source">The source.</param>
		protected virtual void DeleteEmptyFolder(string source)
		{
			// Null, empty and missing paths are ignored, so callers may pass the experiment path
			// without checking it first.
			if(!String.IsNullOrEmpty(source) && _fileSystem.DirectoryExists(source))
			{
				if(_fileSystem.IsDirectoryEmpty(source))
				{
					_fileSystem.DeleteEmptyDirectory(source);
				}
			}
		}

		/// <summary>
		/// The delegate runs on a thread-pool thread and the caller waits for it. EndInvoke
		/// rethrows any exception from the action on the caller's thread.
		/// </summary>
		protected static void CallOnADifferentThreadAndWait(Action action)
		{
			// Call action on a different thread so that the UI for that process doesn't appear to be locked up when running
			IAsyncResult aresult = action.BeginInvoke(null, null);
			aresult.AsyncWaitHandle.WaitOne();
			action.EndInvoke(aresult);
		}
		/// <summary>
		/// Renames the specified source.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="destination">The destination.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if source is null.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if destination is null.</exception>
		protected virtual void Rename(string source, string destination)
		{
			if(String.IsNullOrEmpty(source))
				throw new ArgumentNullException("source");
			if(String.IsNullOrEmpty(destination))
				throw new ArgumentNullException("destination");

			// The folder may not exist if a measurement is still underway.
			if(!_fileSystem.DirectoryExists(source))
			{
				// A missing source returns without error, so a rename during a measurement is a
				// silent no-op.
				return;
			}
			VerifyPath(source);
			VerifyPath(destination);

			// Case does not matter, nothing to do.
			if(source.Equals(destination, StringComparison.CurrentCultureIgnoreCase))
			{
				return;
			}

			// Only the last segment is passed on. For "C:\Exp\NewPlate" the new name is
			// "NewPlate".
			string newName = Path.GetFileName(destination);

			// A destination ending in a separator, such as "C:\Exp\", has an empty file name and
			// is rejected.
			if(String.IsNullOrEmpty(newName))
			{
				throw new IOException(String.Format(CultureInfo.CurrentCulture,
					Resources.InvalidPath,
					Resources.InvalidPathMessage));
			}

			// Call action on a different thread so that the UI for that process doesn't appear to be locked up when running
			CallOnADifferentThreadAndWait(() => _fileSystem.RenameDirectory(source, newName));

		}

		/// <summary>
		/// Move the content from the source to destination.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="destination">The destination.</param>
		/// <param name="showDialog">if set to <c>true</c> [show dialog].</param>
		protected virtual void Move(string source, string destination, bool showDialog)
		{
			// The folder may not exist if a measurement is still underway.
			if(!_fileSystem.DirectoryExists(source))
			{
				return;
			}
			
			VerifyPath(source);
			VerifyPath(destination);

			// Case does not matter, nothing to do.
			if(source.Equals(destination, StringComparison.CurrentCultureIgnoreCase))
			{
				return;
			}

			// Unlike rename and copy, the move runs on the calling thread.
			_fileSystem.MoveDirectory(source, destination, showDialog);		 
		}
		
		/// <summary>
		/// Copies the specified source.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="destination">The destination.</param>
		/// <param name="showDialog">if set to <c>true</c> [show dialog].</param>
		protected virtual void Copy(string source, string destination, bool showDialog)
		{
			// The folder may not exist if a measurement is still underway.
			if(!_fileSystem.DirectoryExists(source))
			{
				return;
			}
			
			VerifyPath(source);
			VerifyPath(destination);

			// Case does not matter, nothing to do.
			if(source.Equals(destination, StringComparison.CurrentCultureIgnoreCase))
			{
				return;
			}

			// Call action on a different thread so that the UI for that process doesn't appear to be locked up when running
			CallOnADifferentThreadAndWait(() => _fileSystem.CopyDirectory(source, destination, showDialog));
		}

		/// <summary>
		/// Verifies the path.
		/// </summary>
		/// <param name="path">The source.</param>
		protected void VerifyPath(string path)
		{
			if(String.IsNullOrEmpty(path))
			{
				throw new IOException(String.Format(CultureInfo.CurrentCulture,
					Resources.InvalidPath,
					Resources.InvalidPathMessage));
			}

			try
			{
				// The result is discarded; the call only proves that the path can be resolved.
				Path.GetFullPath(path);
			}
			catch(Exception e)
			{
				// Any resolution failure, such as illegal characters, is rethrown as an
				// IOException so callers catch one exception type.
				throw new IOException(String.Format(CultureInfo.CurrentCulture,
					Resources.InvalidPath,
					e.Message));
			}
		}
    }
}
