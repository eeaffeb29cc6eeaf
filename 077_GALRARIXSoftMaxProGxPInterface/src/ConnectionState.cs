namespace GALRARIX.SoftMaxProGxPInterface
{
    /// <summary>
    /// None is the default value of an unset field and counts as an error state.
    /// </summary>
    public enum ConnectionState 
    { 
        None,
        Online, 
        SyncFinished,
        Syncing,
        Syncable,
        Offline,
        InternalError,
        ClientIsServer,
        // States the plug-ins set themselves (107's web client, 100's and 164's defaults), after the server's 1 to 7.
        UnknownError, WebserverNotReachable, Database, File, Initializing, Connecting, Connected,
        // Names the view controller (040) uses.
        DBOfflineLocalUser
    }
}
