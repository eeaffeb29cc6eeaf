/*
 * Supplies the reader-data operations object the plug-in uses. A static accessor returns an
 * injected implementation when one has been assigned, and otherwise falls back to one default
 * built over the file system from FileSystemFactory. That default takes experiment and plate paths
 * from the plate info's experiment info, and it logs failures when removing an empty folder
 * instead of passing them on.
 */
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.Utilities;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.LMBPlugIn
{
    internal static class ReaderDataOperationsHelper
    {
        private static IReaderDataOperations s_currentReaderOperations;
        private static readonly IReaderDataOperations s_defaultReaderOperations = new ReaderDataOperations(FileSystemFactory.GetFileSystem());

        internal static IReaderDataOperations ReaderDataOperations
        {
            get
            {
                // Assigning null restores the default, because the null-coalescing read falls back
                // to it.
                return s_currentReaderOperations ?? s_defaultReaderOperations;
            }
            set
            {
                s_currentReaderOperations = value;
            }
        }
    }
    internal class ReaderDataOperations : FileSystemReaderDataOperationBase
    {
        public ReaderDataOperations(IFileSystem fileSystem) : base(fileSystem) { }

        protected override string GetExperimentPath(IPlateInfo source)
        {
            return source.ToExperimentInfo().ExperimentPath;
        }

        protected override string GetPlatePath(IPlateInfo source)
        {
            return source.ToExperimentInfo().PlatePath;
        }

        protected override void DeleteEmptyFolder(string source)
        {
            try
            {
                base.DeleteEmptyFolder(source);
            }
            catch (System.Exception ex)
            {
                // The exception is logged with the declaring type and method name and then
                // swallowed, so a failed folder cleanup does not reach the caller.
                LoggerHelper.Error(string.Format(System.Globalization.CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex), true);
            }
        }
    }
}
