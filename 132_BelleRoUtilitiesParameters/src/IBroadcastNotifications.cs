/*
 * Declares one parameterless method, BroadcastAllChangeNotifications, for implementers to raise
 * their change notifications on demand.
 */
namespace BelleRo.Utilities.Parameters
{
    public interface IBroadcastNotifications
    {
        void BroadcastAllChangeNotifications();
    }
}
