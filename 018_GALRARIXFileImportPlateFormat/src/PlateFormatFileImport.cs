using GALRARIX.Import.FileBased.Interfaces;

namespace GALRARIX.FileImport.PlateFormat
{
    /// <summary>
    /// File extension used to import plate read data in SoftMax Pro .SPP format.
    /// </summary>
    public class PlateFormatFileImport : IFileImportExtension
    {
        /// <summary>
        /// SoftMax Pro entitlement id.
        /// </summary>
        private const int PlateFormatEntitlementId = 9;
        
        /// <inheritdoc/>
        public string GetFileExtension()
        {
            return Properties.Resources.PlateFormatFileImport_FileExtension_txt;
        }

        /// <inheritdoc/>
        public string GetFileDescription()
        {
            return Properties.Resources.PlateFormatFileImport_FileDescription_txt_;
        }

        /// <inheritdoc/>
        public int? GetFeatureId()
        {
            return PlateFormatEntitlementId;
        }

        /// <inheritdoc/>
        public string GetFeatureName()
        {
            return Properties.Resources.PlateFormatFileImport_FeatureName_txt;
        }

        /// <inheritdoc/>
        public IFileParser GetParser()
        {
            // A new parser is returned on each call, because the parser keeps per-file state such
            // as the lines and the list of plates.
            return new PlateFormatFileParser();
        }
    }
}
