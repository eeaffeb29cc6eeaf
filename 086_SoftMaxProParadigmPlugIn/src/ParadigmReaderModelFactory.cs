/*
 * Builds Paradigm reader models through three overloads that differ in how much the caller
 * supplies: a ready reader, a detector to build the reader from, or nothing. In the last case a
 * detector is made for the default comm-server connection. Every path ends in
 * ParadigmReaderModel.GenerateReaderModel, and the static constructor sets the resource lookup
 * folder first.
 */
namespace SoftMaxPro.ParadigmPlugIn
{
    using DeviceDetection;

    using SoftMaxPro.Constants;

    public static class ParadigmReaderModelFactory
    {
        /// <summary>
        /// Runs once before the first overload call, so resource lookups made while building any
        /// model use the versioned subfolder.
        /// </summary>
        static ParadigmReaderModelFactory()
        {
            // Points the resource directory lookup at the versioned application data subfolder.
            Nordanix.ResourceReader.DirectoryLookup.VersionSubFolder = SMPConstants.GetSmpApplicationDataSubfolderWithVersion; 
        }

        public static IParadigmReaderModel GenerateReaderModel(IParadigmReader reader)
        {
            IParadigmReaderModel readerModel = ParadigmReaderModel.GenerateReaderModel(reader);
            return readerModel;
        }

        /// <summary>
        /// For use in the plug-in initialization routine.
        /// </summary>
        public static IParadigmReaderModel GenerateReaderModel(IInstrumentDetector detector)
        {
            IParadigmReader reader = ParadigmReaderFactory.GenerateParadigmReader(detector);
            IParadigmReaderModel readerModel = ParadigmReaderModel.GenerateReaderModel(reader);
            return readerModel;
        }

        public static IParadigmReaderModel GenerateReaderModel()
        {
            // The chain runs detector, then reader, then model, each step feeding the next.
            IInstrumentDetector d = ParadigmDetectorFactory.GenerateInstrumentDetector(ParadigmDetector.DefaultCommServerConnection);
            IParadigmReader reader = ParadigmReaderFactory.GenerateParadigmReader(d);
            IParadigmReaderModel readerModel = ParadigmReaderModel.GenerateReaderModel(reader);
            return readerModel;
        }
    }
}
