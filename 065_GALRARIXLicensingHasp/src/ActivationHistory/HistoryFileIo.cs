using System;
using System.IO;
using System.Threading;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Licensing.Hasp.Utilities;

namespace GALRARIX.Licensing.Hasp.ActivationHistory
{
    /// <summary>
    /// Performs reading and writing to the history file.  Handles exception and most error cases.  Also allows
    /// for minimal corruption case and failed I/O operations.
    /// </summary>
    /// <remarks>
    /// There are 3 phases of history file IO that this attempts to guard against:
    /// Stage 1 - Writing temp file
    ///   - If this operation fails, a LicensingException is thrown and the old history file is left untouched.
    /// Stage 2 - Delete the old history file
    ///   - If this operation fails, then we must prevent Stage 3 - re-naming the temp file.  
    ///     This will ensure that the old file will be loaded.
    /// Stage 3 - Re-name temp history file
    ///   - This is the most tricky stage.  This operation can fail if another program, outside 
    ///     of this application opens the temp file.  When this occurs a LicensingException will 
    ///     be thrown and the file will be left as a temp file.  Upon 
    ///     reading, the temp file will again be detected.  We will then try to delete the main file
    ///     and save the temp content in its place.
    /// </remarks>
    internal class HistoryFileIo : IHistoryFileIo
    {
        #region LocalVariables

        private const int AccessFileTotalAttemptCount = 3;
        private const char TempFilePrefixDesignation = '~';
        private readonly string                       _fileLocation;
        private readonly ISoftwareLog                 _log;
        private          DateTime                     _fileWriteTimeStamp;

        #endregion LocalVariables

        /// <summary>
        /// Sets up the instances with defaults.
        /// </summary>
        /// <param name="fileLocation">Location to save/read history content</param>
        /// <param name="log">Diagnostic tracing mechanism</param>
        public HistoryFileIo(string fileLocation, ISoftwareLog log = null)
        {
            _fileLocation       = fileLocation;
            _log                = log ?? new NullLogger();
            Io                  = new Io();
            _fileWriteTimeStamp = DateTime.MinValue;
        }

        /// <summary>
        /// See <see cref="IHistoryFileIo" /> for more information
        /// </summary>
        public void SaveFile(string fileContent)
        {
            // The temp file sits beside the history file with a '~' prefix, so a save and a later
            // read always agree on where to look for an interrupted write.
            string tempFileLocation = GetTempFileLocation();

            _log.Info("[HistoryFile] Trying to saving to file " + tempFileLocation);

            // The old history file is not touched until the full content is on disk in the temp
            // file, so a failed write here leaves the previous history readable.
            HandleIoOperation(() => SaveFileInternal(tempFileLocation, fileContent),
                              exception =>
                              {
                                  throw new LicensingException("Cannot save the history file.  Can't create a temporary file before saving.",
                                                               exception);
                              });

            // If the delete fails the exception stops the method before the rename, so the old
            // file stays in place and the temp file is picked up by recovery on the next read.
            HandleIoOperation(() => Io.DeleteFile(_fileLocation),
                              exception =>
                              {
                                  throw new LicensingException("Cannot save the history file.  Cannot delete old file.",
                                                               exception);
                              });

            // A failed rename leaves no main file but a complete temp file, which
            // GetHistoryFileContent detects and promotes on the next read.
            HandleIoOperation(() => Io.RenameFile(tempFileLocation, _fileLocation),
                              exception =>
                              {
                                  throw new LicensingException("Cannot re-name temporary file to normal file name while saving history file.",
                                                               exception);
                              });

            // The timestamp is taken after our own write so HasFileChanged does not report our own
            // save as an outside change.
            RecordFileWriteTimeStamp();
        }

        /// <summary>
        /// See <see cref="IHistoryFileIo" /> for more information
        /// </summary>
        public bool FileExists()
        {
            return Io.FileExists(_fileLocation);
        }

        /// <summary>
        /// See <see cref="IHistoryFileIo" /> for more information
        /// </summary>
        public IIo Io { get; set; }

        /// <summary>
        /// See <see cref="IHistoryFileIo" /> for more information
        /// </summary>
        public string GetHistoryFileContent()
        {
            _log.Info("[HistoryFile] Getting history file " + _fileLocation);

            string tempLocation = GetTempFileLocation();

            // A leftover temp file means a save stopped after writing it, so its content is newer
            // than the main file and is returned instead.
            if(Io.FileExists(tempLocation))
            {
                return ProcessTemporaryFile(tempLocation);
            }

            // The timestamp is recorded before reading, so a write by someone else during the read
            // makes the next HasFileChanged return true rather than being missed.
            RecordFileWriteTimeStamp();

            return HandleIoOperation(() => GetFileInternal(_fileLocation),
                                     exception =>
                                     {
                                         throw new LicensingException("Cannot open history file.  Close any application that has it open and try again.",
                                                                      exception);
                                     });
        }

        private void RecordFileWriteTimeStamp()
        {
            _fileWriteTimeStamp = Io.GetFileLastWriteTime(_fileLocation);
        }

        /// <summary>
        /// See <see cref="IHistoryFileIo" /> for more information
        /// </summary>
        public bool HasFileChanged()
        {
            // Any difference counts as a change, including the initial DateTime.MinValue, so a
            // cache built before any timestamp was recorded is always treated as stale.
            return HandleIoOperation(() => Io.GetFileLastWriteTime(_fileLocation) != _fileWriteTimeStamp, exception =>
                                                                                  {
                                                                                      throw new LicensingException("Cannot read history file write time.",
                                                                                                                   exception);
                                                                                  });
        }

        /// <summary>
        /// History file lifetime is complex due to the multiple steps required to 
        /// avoid losing data because of corruption. 
        ///  1. Create temp file
        ///  2. Delete old history file
        ///  3. Re-name temp file
        /// Each of the 3 steps throws when it fails.  If Step 2 or Step 3 fails, the temp file
        /// is left behind and this class will see a temp file that exists.  This will initiate
        /// the recovery steps below.
        /// 
        /// Recovery steps
        ///  1. Read temp file contents
        ///  2. Delete old history file and save temp file contents to history file
        ///  3. Delete temp file if the save succeeded
        /// </summary>
        /// <returns>The contents of the temp file</returns>
        private string ProcessTemporaryFile(string tempLocation)
        {
            _log.Info("[HistoryFile] Detected temporary history file");

            string fileContents = HandleIoOperation(() => GetFileInternal(tempLocation),
                                                    exception =>
                                                    {
                                                        throw new LicensingException("Cannot open temporary history file.  Close any application that has it open and try again.",
                                                                                     exception);
                                                    });

            // The main file is deleted before rewriting so that SaveFileInternal writes fresh
            // content rather than failing on or merging with the stale file.
            if(Io.FileExists(_fileLocation))
            {
                _log.Info("[HistoryFile] Deleting main history file");
                HandleIoOperation(() => Io.DeleteFile(_fileLocation),
                                  exception =>
                                  {
                                      throw new LicensingException("Cannot delete main history file.  Close any application that has it open and try again.",
                                                                   exception);
                                  });
            }

            _log.Info("[HistoryFile] Attempting to save main file with temporary content");

            bool failedToOverwrite = false;
            // A failed overwrite is logged and not thrown, because the temp content is still
            // returned and the temp file is kept for another recovery attempt.
            HandleIoOperation(() => SaveFileInternal(_fileLocation, fileContents),
                              exception =>
                              {
                                  _log.Error("[HistoryFile] Failed to overwrite original file", exception);
                                  failedToOverwrite = true;
                              });

            // The temp file is deleted only after the main file holds its content; deleting it
            // earlier could lose the only copy of the newest history.
            if(!failedToOverwrite)
            {
                _log.Info("[HistoryFile] Attempting to delete the temporary file");

                // Failing to delete the temp file is only logged; the next read will redo recovery
                // from the same content.
                HandleIoOperation(() => Io.DeleteFile(tempLocation),
                                  exception => _log.Error("[HistoryFile] Failed to delete temporary file",
                                                          exception));
            }

            return fileContents;
        }

        /// <summary>
        /// Reads are retried up to AccessFileTotalAttemptCount times with a 300 ms pause, for
        /// example attempts 1, 2 and 3 with about 600 ms of waiting, because another process may
        /// briefly hold the file open.
        /// </summary>
        private string GetFileInternal(string fileLocation, int tryAttemptCount = 1)
        {
            _log.Info(string.Format("[HistoryFile] Attempt {0} trying to read history file {1}",
                                    tryAttemptCount,
                                    fileLocation));

            return HandleIoOperation(() => Io.ReadFile(fileLocation),
                                     e =>
                                     {
                                         _log.Error("[HistoryFile] failed to read temp file!  error", e);

                                         // On the last attempt the exception is rethrown to the
                                         // outer HandleIoOperation, whose handler turns it into a
                                         // LicensingException.
                                         if(tryAttemptCount >= AccessFileTotalAttemptCount)
                                         {
                                             throw e;
                                         }

                                         Thread.Sleep(300);
                                         return GetFileInternal(fileLocation, tryAttemptCount + 1);
                                     });
        }

        /// <summary>
        /// Writes use the same retry rule as reads: three attempts, 300 ms apart, then the
        /// exception is rethrown.
        /// </summary>
        private void SaveFileInternal(string fileLocation, string fileContent, int tryAttemptCount = 1)
        {
            _log.Info(string.Format("[HistoryFile] Attempt {0} trying to save history file {1}",
                                    tryAttemptCount,
                                    fileLocation));

            HandleIoOperation(() => Io.SaveFile(fileLocation, fileContent),
                              e =>
                              {
                                  _log.Error("[HistoryFile] failed to save temp file!  error", e);
                                  if(tryAttemptCount >= AccessFileTotalAttemptCount)
                                  {
                                      throw e;
                                  }

                                  Thread.Sleep(300);
                                  SaveFileInternal(fileLocation, fileContent, tryAttemptCount + 1);
                              });
        }

        /// <summary>
        /// Locking and I/O failures are passed straight to the handler, while any other exception
        /// is also logged first; the handler decides whether to throw, retry or return a value.
        /// </summary>
        private T HandleIoOperation<T>(Func<T> ioAction, Func<Exception, T> onException)
        {
            try
            {
                return ioAction();
            }
            catch(UnauthorizedAccessException ex)
            {
                // file locked
                return onException(ex);
            }
            catch(IOException ex)
            {
                // file locked/in use/etc.
                // http://msdn.microsoft.com/en-us/library/system.io.ioexception%28v=VS.100%29.aspx
                return onException(ex);
            }
            catch(Exception e)
            {
                _log.Error("[HistoryFile] Unexpected exception occured while accessing a history file. ", e);
                return onException(e);
            }
        }

        /// <summary>
        /// This is the same rule as the generic overload, for operations that return no value.
        /// </summary>
        private void HandleIoOperation(Action ioAction, Action<Exception> onException)
        {
            try
            {
                ioAction();
            }
            catch(UnauthorizedAccessException ex)
            {
                // file locked
                onException(ex);
            }
            catch(IOException ex)
            {
                // file locked/in use/etc.
                // http://msdn.microsoft.com/en-us/library/system.io.ioexception%28v=VS.100%29.aspx
                onException(ex);
            }
            catch(Exception e)
            {
                _log.Error("[HistoryFile] Unexpected exception occured while accessing a history file. ", e);
                onException(e);
            }
        }

        /// <summary>
        /// For example "C:\data\history.xml" gives "C:\data\~history.xml". GetDirectoryName returns
        /// null for a root path, so in that case the bare file name is used.
        /// </summary>
        private string GetTempFileLocation()
        {
            string directory    = System.IO.Path.GetDirectoryName(_fileLocation);
            string originalFile = System.IO.Path.GetFileName(_fileLocation);
            string tempFile     = TempFilePrefixDesignation + originalFile;

            return directory == null
                       ? tempFile
                       : System.IO.Path.Combine(directory, tempFile);
        }
    }
}
