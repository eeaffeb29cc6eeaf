/*
 * Groups ConnectionState values for callers as extension methods; IsOffline is the exact negation
 * of IsOnline, so every state, Syncing included, counts as either online or offline.
 */
namespace GALRARIX.SoftMaxProGxPInterface
{
    public static class EnumExtension
    {
        public static bool IsOnline(this ConnectionState state) =>
            state == ConnectionState.Online || state == ConnectionState.ClientIsServer;

        public static bool IsOffline(this ConnectionState state) => !state.IsOnline();

        public static bool IsInSync(this ConnectionState state)
        {
            return (state == ConnectionState.SyncFinished ||
                 state == ConnectionState.Syncable ||
                 state == ConnectionState.Syncing);
        }

        /// <summary>
        /// Only InternalError and None count here; UnknownError and the other states the plug-ins
        /// set return false.
        /// </summary>
        public static bool IsInError(this ConnectionState state)
        {
            return (state == ConnectionState.InternalError ||
                 state == ConnectionState.None);
        }
    }
}
