/*
 * Contract that returns a ticket string for a user and reports liveness and online state.
 */
using SoftMaxPro;
using SoftMaxPro.DynamicHelp;

namespace GALRARIX.LoadSaveDatabaseControl.Interfaces
{
    internal interface ITicketStore
    {
        string GetTicket(IOpenSaveUser user, bool local);

        bool IsAlive { get; }

        bool IsOnline { get; }

    }
}
