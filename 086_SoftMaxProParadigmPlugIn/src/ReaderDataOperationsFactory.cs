/*
 * Picks the data operations for a read type. Membrane scans get ReaderDataOperations wired to the
 * membrane plate converter and the file system wrapper; every other type gets null, which callers
 * must handle.
 */
using SoftMaxPro.MembraneReadLibrary;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;

namespace SoftMaxPro.ParadigmPlugIn
{
    public static class ReaderDataOperationsFactory
    {
        #region factoryMethods
        /// <summary>
        /// Generates the reader data operations for the given read type.
        /// </summary>
        /// <param name="readType"></param>
        /// <returns></returns>
        public static IReaderDataOperations Generate(ReadType readType)
        {
            switch(readType)
            {
                case ReadType.MembraneScan:
                    return ReaderDataOperations.Generate(MemabranePlateInfoConverterFactory.Generate(), FileSystemFactory.GetFileSystem());
                default:
                    return null;
            }
        }

        #endregion
    }
}
