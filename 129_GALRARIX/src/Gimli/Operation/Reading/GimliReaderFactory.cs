/*
 * Builds a GimliReader from collaborators the caller supplies. The reader subscribes to the
 * connector's filter and slide events while it is built, so those events reach it from then on.
 */
namespace Gimli.Operation.Reading
{
    using Gimli.Instrument;
    using GALRARIX.Nfc.Common.StrTagManipulation;
    using GALRARIX.Nfc.Operation.FilterPosMngmnt;
    using GALRARIX.Nfc.Operation.GimliAntennaSlideMapper;
    using GALRARIX.Nfc.Operation.NfcTerminal;

    public static class GimliReaderFactory
    {
        /// <summary>
        /// Arguments are stored without null checks, and a null connector makes construction throw
        /// when Init subscribes.
        /// </summary>
        public static IGimliReader GenerateGimliReader(INfcTerminalMngr nfcTerminalMngr, IFilterPosMngr filterPosMngr,
            IInstrumentConnector instrConnector, IStrTagManipulator strTagManipulator, IGimliAntennaSlideMapper tagMapper)
        {
            return GimliReader.Generate(nfcTerminalMngr, filterPosMngr, instrConnector, strTagManipulator, tagMapper);
        }
    }
}
