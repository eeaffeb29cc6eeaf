namespace SoftMaxPro
{
    /// <summary>
    /// Outcome of an open, save or unlock of a document.
    /// </summary>
    public enum FileOperationResult
    {
        None,
        Success,
        Ok,
        Cancelled,
        Failed,
        GeneralError,
        FileNotFound,
        FileInUse,
        InsufficientPrivileges,
        AccessDenied,
        WriteError,
        LockFail,
        Unlocked,
        VersionMismatch,
        DatabaseError,
        OfflineError
    }
}
