/*
 * Host request kinds: none (Null) or a request to shut down.
 */
namespace BelleRo.NX.Logic
{
    public enum HostRequestCategory
    {
        Null, ShutdownRequest
    }
}
