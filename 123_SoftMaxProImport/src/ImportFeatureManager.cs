/*
 * Exported through MEF as the import feature manager. At construction it asks the plugin manager
 * for every import data source and wraps each one in an option view model that shares the same
 * operation factory. Each GetImports call then returns that fixed list.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using GALRARIX.Import.Interfaces;
using SoftMaxPro.ImportFeature.Interfaces;

namespace SoftMaxPro.Import
{
    [Export(typeof (IImportFeatureManager))]
    internal class ImportFeatureManager : IImportFeatureManager
    {
        private readonly List<ImportFeatureOptionViewModel> _importFeatureOptions = new List<ImportFeatureOptionViewModel>();

        [ImportingConstructor]
        internal ImportFeatureManager(IImportPluginsManager importPluginsManager, SmpImportOperationFactory smpImportOperationFactory)
        {
            foreach (var importDataSource in importPluginsManager.GetImportDataSources())
            {
                _importFeatureOptions.Add(new ImportFeatureOptionViewModel(importDataSource, smpImportOperationFactory));
            }
        }

        public IEnumerable<IImportOption> GetImports()
        {
            return _importFeatureOptions;
        }
    }
}
