using System.Collections.Generic;
using System.ComponentModel.Composition;
using GALRARIX.Import.FileBased;
using GALRARIX.Import.FileBased.Interfaces;
using GALRARIX.Import.Interfaces;

namespace GALRARIX.FileImport.Xml
{
    /// <summary>
    /// Exported to MEF as an import data source; MEF builds it through the importing constructor
    /// and injects the interactivity and config services.
    /// </summary>
    [Export(typeof(IImportDataSource))]
    internal class XmlImportSource : IImportDataSource
    {
        private readonly IFileImportExtension _fileImportExtension;
        private readonly IImportUserInteractivity _importUserInteractivity;
        private readonly IImportConfig _importConfig;

        [ImportingConstructor]
        internal XmlImportSource(IImportUserInteractivity importUserInteractivity, IImportConfig importConfig)
        {
            // Always the XML importer with its default file reader; it supplies the feature id,
            // feature name and source name reported below.
            _fileImportExtension = new SmpXmlImporter();
            _importUserInteractivity = importUserInteractivity;
            _importConfig = importConfig;
        }

        /// <summary>
        /// Retrieves the Feature Id
        /// This value specifies rights to the data import source functionality
        /// </summary>
        /// <returns>The bitwise inclusive OR combined FeatureIds</returns>
        public int? GetFeatureId()
        {
            return _fileImportExtension.GetFeatureId();
        }

        /// <summary>
        /// Retrieves the Feature Name
        /// This value specifies the feature that will be available to the file importers
        /// </summary>
        /// <returns>The Feature Name as a string</returns>
        public string GetFeatureName()
        {
            return _fileImportExtension.GetFeatureName();
        }

        /// <summary>
        /// Retrieves the name of this source to be used for identification
        /// and logging.
        /// </summary>
        /// <returns>the name</returns>
        public string GetSourceName()
        {
            return _fileImportExtension.GetFileDescription();
        }

        /// <summary>
        /// Creates a new import operation.
        /// </summary>
        /// <returns>A file import operation</returns>
        public IImportOperation CreateNewImportOperation()
        {
            // Each call builds a fresh operation around the single XML extension, so operations
            // share no parse state beyond the extension itself.
            return new FileImportOperation(new List<IFileImportExtension>
            {
                _fileImportExtension
            }, _importConfig, _importUserInteractivity);
        }
    }
}
