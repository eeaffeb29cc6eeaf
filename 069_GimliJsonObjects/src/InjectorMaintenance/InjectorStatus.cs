/*
 * Injector state, from not connected through running to finished, with or without error.
 */
namespace Gimli.JsonObjects.InjectorMaintenance
{
    public enum InjectorStatus
    {
        None,
        NotConnected,
        Idle,
        Running,
        Finished,
        FinishedWithError
    }
}
