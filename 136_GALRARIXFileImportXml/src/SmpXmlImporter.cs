using GALRARIX.Import.FileBased.Interfaces;
using GALRARIX.Import.Interfaces;
using System.Xml.Schema;
using GALRARIX.FileImport.Xml.Properties;

namespace GALRARIX.FileImport.Xml
{
    /// <summary>
    /// Implementation of a XML importer
    /// </summary>
    public class SmpXmlImporter : IFileImportExtension
    {
        #region Constants

        //Additional constants that are NOT localized:
        private const int XmlImportFeatureId = 11;

        #endregion //Constants

        #region Private Fields

        /// <summary>
        /// File reader handed to every parser this importer creates.
        /// </summary>
        readonly IFileIo _fileIo;

        #endregion //Private Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SmpXmlImporter"/> class.
        /// </summary>
        public SmpXmlImporter()
            : this(new FileIo())
        {
        }

        public SmpXmlImporter(IFileIo fileIo)
        {
            // A null reader falls back to the file system reader, so the parser always has one.
            _fileIo = fileIo ?? new FileIo();
        }

        #endregion //Constructors

        #region IFileBasedImporter Implementation

        public string GetFileExtension()
        {
            return Resources.SmpXmlImporter_FileExtension_txt;
        }

        public string GetFileDescription()
        {
            return Resources.SmpXmlImporter_FileDescription_txt;
        }

        /// <summary>
        /// Retrieves the FeatureId, which is used by the import feature to specify that
        /// this importer is allowed to create plates and/or new samples and/or energy maps
        /// </summary>
        /// <returns>An int value equal to the sum of the FeatureIDs</returns>
        public int? GetFeatureId()
        {
            // Fixed feature id that the import framework uses to grant this importer its rights.
            return XmlImportFeatureId;
        }

        /// <summary>
        /// Retrieves the FeatureName which is used to create a descirptive import workflow behavior.
        /// </summary>
        /// <returns>A string identifier of this importer's allowable actions</returns>
        public string GetFeatureName()
        {
            return Resources.SmpXmlImporter_FeatureName;
        }

        public IFileParser GetParser()
        {
            // A new parser per call; all parsers share this importer's file reader.
            return new XmlFileParser(_fileIo);
        }

        #endregion //IFileBasedImporter Implementation
    }
}
