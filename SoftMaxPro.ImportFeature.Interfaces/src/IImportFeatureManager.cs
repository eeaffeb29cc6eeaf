using System.Collections.Generic;

namespace SoftMaxPro.ImportFeature.Interfaces
{
    /// <summary>
    /// Hands out the import options (one per import source) for the import menu.
    /// </summary>
    public interface IImportFeatureManager
    {
        IEnumerable<IImportOption> GetImports();
    }
}
