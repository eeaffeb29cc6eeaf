/*
 * Reader model that adds the selected method, upper and lower drawer status, the current
 * instrument, message sending in plain-string or name-change form, alias assignment and an
 * injector cartridge check.
 */
#region Using Directives

using SoftMaxPro.MultiModeReadersInterfaces;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ReaderInterface;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn
{
    public interface ILmbReaderModel : IParadigmReaderModel, IReaderDevice
    {
        string Method { get; set; }

        DrawerStatus UpperDrawerStatus { get; }

        DrawerStatus LowerDrawerStatus { get; }

        string CurrentInstrument { get; }

        void SendMessage(string msg);

        void SendMessage(ChangeNameEventMessage msg);

        void SetAlias(InstrumentInfo instrumentInfo);

        bool IsInjectorCartridgeInstalled(bool inserted);
    }
}
