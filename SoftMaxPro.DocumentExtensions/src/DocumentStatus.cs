namespace SoftMaxPro
{
    /// <summary>
    /// State of a stored document: its place in the review and release flow, and whether it is
    /// open, locked, archived or deleted.
    /// </summary>
    public enum DocumentStatus
    {
        NotSet,
        Open,
        LockedByOtherUser,
        NotSignable,
        Draft,
        Protocol,
        ReleaseProtocol,
        ReleasedProtocol,
        Released,
        Obsolete,
        Archived,
        Deleted,
        BackupTested_Saved_Dirty,
        NotQuarantined,
        INWORK,
        TOBEREVIEWED,
        REVIEWED,
        INPROGRESS,
        TOBEAPPROVED,
        APPROVED,
        RELEASED,
        OUTDATED,
        CANCELED
    }
}
