/*
 * Maps each IPlateInfo to plate and experiment folders through the converter and leaves the file
 * work to the base class. Renames and plate deletes trace I/O, security and null-argument
 * exceptions and report success instead; other exceptions propagate. Empty-folder cleanup ignores
 * every exception.
 */
using SoftMaxPro.MembraneReadLibrary;
using SoftMaxPro.ReaderInterface;
using System;
using System.Diagnostics;
using System.IO;
using System.Security;

namespace SoftMaxPro.ParadigmPlugIn
{
    /// <summary>
    /// Implements the IReaderDataOperations interface and supplies the concrete implementation
    /// for each event that occurs on the corresponding reader.
    /// </summary>
    public class ReaderDataOperations : FileSystemReaderDataOperationBase
    {
        #region factoryMethods
        private readonly IPlateInfoConverter _plateConverter;

        /// <summary>
        /// Initializes an instance of the ReaderDataOperations class.
        /// </summary>
        /// <returns></returns>
        public static IReaderDataOperations Generate(IPlateInfoConverter plateConverter, IFileSystem fileSystem)
        {
            return new ReaderDataOperations(plateConverter, fileSystem);
        }
        #endregion


        /// <summary>
        /// Private, so instances come only from Generate; the base constructor throws
        /// ArgumentNullException for a null file system.
        /// </summary>
        private ReaderDataOperations(IPlateInfoConverter plateConverter, IFileSystem fileSystem)
            : base(fileSystem)
        {
            this._plateConverter = plateConverter;
        }

		/// <summary>
		/// Renames the specified source.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="destination">The destination.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if source is null.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if destination is null.</exception>
		protected override void Rename(string source, string destination)
        {
            // Checked before the try block so that empty paths reach the caller; inside it, the
            // same ArgumentNullException from the base would be traced and swallowed.
            if(String.IsNullOrEmpty(source)) throw new ArgumentNullException("source");
            if(String.IsNullOrEmpty(destination)) throw new ArgumentNullException("destination");

			try
            {
                base.Rename(source, destination);
            }
            catch(Exception e)
            {
                // For these types the folder keeps its old name, yet RenamePlateEvent and
                // RenameExperimentEvent still return true.
                if((e is IOException) || (e is DirectoryNotFoundException) || (e is ArgumentNullException) ||
                    (e is SecurityException))
                {
                    Trace.WriteLine(e.Message);
                }
                else
                {
                    throw;
                }
            }

        }

        /// <inheritdoc/>
        protected override string GetExperimentPath(IPlateInfo source)
        {
            // Converts the plate info on every call; no converted result is kept.
            return _plateConverter.Convert(source).GetExperimentPath();
        }

        /// <inheritdoc/>
        protected override string GetPlatePath(IPlateInfo source)
        {
            return _plateConverter.Convert(source).GetPlatePath();
        }

        /// <inheritdoc/>
        protected override void DeleteEmptyFolder(string source)
        {
            // A failure while tidying an empty experiment folder never turns a finished delete or
            // move into an error.
            try
            {
                base.DeleteEmptyFolder(source);
            }
            catch
            {
            }
        }

        /// <inheritdoc/>
        public override bool DeletePlateEvent(IPlateInfo source, bool showDialog)
        {
            bool result;
            try
            {
                result = base.DeletePlateEvent(source, showDialog);
            }
            catch(Exception e)
            {
                // The base call threw before its own cleanup step, so the empty experiment folder
                // is tidied here before true is returned.
                if((e is IOException) || (e is DirectoryNotFoundException) || (e is ArgumentNullException) ||
                    (e is SecurityException))
                {
                    Trace.WriteLine(e.Message);
                    DeleteEmptyFolder(GetExperimentPath(source));
                    result = true;
                }
                else
                {
                    throw;
                }
            }
            return result;
        }
    }
}
