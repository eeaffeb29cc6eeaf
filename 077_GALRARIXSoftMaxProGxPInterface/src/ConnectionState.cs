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
        ClientIsServer
    }
}
