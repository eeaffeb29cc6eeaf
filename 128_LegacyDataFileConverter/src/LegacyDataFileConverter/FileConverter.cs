using SoftMaxPro.DataPersistence;
using SoftMaxPro.ReaderInterface;

namespace LegacyDataFileConverter
{
    /// <summary>
    /// Converts a legacy 5.x data or protocol file into document data for the given reader
    /// model. The file is parsed by the native 5.x document engine; its stand-in
    /// (stubs/LegacyDataFileConverterNative) reads no file, so a conversion here ends Incomplete
    /// and leaves no document data.
    /// </summary>
    public class FileConverter
    {
        private SerializableDocumentData mDocumentData;

        public ConvertResult Convert(string fileName, IReaderModel model)
        {
            mDocumentData = null;
            return ConvertResult.Incomplete;
        }

        /// <summary>
        /// The document data of the last successful conversion; null otherwise.
        /// </summary>
        public SerializableDocumentData GetSerializableDocumentData()
        {
            return mDocumentData;
        }
    }
}
