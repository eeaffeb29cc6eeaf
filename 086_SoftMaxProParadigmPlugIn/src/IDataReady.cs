/*
 * Callback passed to IParadigmReader.SetupNewRead so that a read can hand data-ready events to its
 * owner.
 */
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ParadigmPlugIn
{
    public interface IDataReady
    {
        void DataReadyEvent(DataReadyEventArgs e);
    }
}
