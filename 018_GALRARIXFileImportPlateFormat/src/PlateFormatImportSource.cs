using System.Collections.Generic;
using System.ComponentModel.Composition;
using GALRARIX.Import.FileBased;
using GALRARIX.Import.FileBased.Interfaces;
using GALRARIX.Import.Interfaces;

namespace GALRARIX.FileImport.PlateFormat
{
    /// <summary>
    /// Source used to import plate read data in SoftMax Pro .SPP format.
    /// </summary>
    [Export(typeof(IImportDataSource))]
    class PlateFormatImportSource : IImportDataSource
    {
        private readonly IFileImportExtension mFileImportExtension;
        private readonly IImportUserInteractivity mImportUserInteractivity;
        private readonly IImportConfig mImportConfig;

        /// <summary>
        /// Constructs an instance of the <see cref="PlateFormatImportSource"/>.
        /// </summary>
        /// <param name="importUserInteractivity">interface used for UI interaction with user to resolve conflicts</param>
        /// <param name="importConfig">describes the config under which data will be imported</param>
        [ImportingConstructor]
        internal PlateFormatImportSource(IImportUserInteractivity importUserInteractivity, IImportConfig importConfig)
        {
            // One extension instance is created here and shared by the feature lookups and by
            // every import operation this source creates.
            mFileImportExtension = new PlateFormatFileImport();
            mImportUserInteractivity = importUserInteractivity;
            mImportConfig = importConfig;
        }

        /// <inheritdoc/>
        public int? GetFeatureId()
        {
            // The feature id comes from the file extension, so entitlement checks use the same id
            // as the file import.
            return mFileImportExtension.GetFeatureId();
        }

        /// <inheritdoc/>
        public string GetFeatureName()
        {
            return mFileImportExtension.GetFeatureName();
        }

        /// <inheritdoc/>
        public string GetSourceName()
        {
            return mFileImportExtension.GetFileDescription();
        }

        /// <inheritdoc/>
        public IImportOperation CreateNewImportOperation()
        {
            // Each call returns a fresh operation that wraps only this plate format extension, so
            // separate imports share no parser state.
            return new FileImportOperation(new List<IFileImportExtension> { mFileImportExtension }, mImportConfig, mImportUserInteractivity);
        }
    }
}
