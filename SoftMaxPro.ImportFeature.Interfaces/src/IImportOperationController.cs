using GALRARIX.Import.Interfaces;

namespace SoftMaxPro.ImportFeature.Interfaces
{
    /// <summary>
    /// Decides whether an import from a source may run now.
    /// </summary>
    public interface IImportOperationController
    {
        /// <summary>
        /// False with the reason in canExecuteFailMessage when the import may not run.
        /// </summary>
        bool ImportCommandCanExecute(IImportDataSource importDataSource, out string canExecuteFailMessage);
    }
}
