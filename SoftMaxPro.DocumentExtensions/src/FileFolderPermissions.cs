/*
 * Names the permissions that IOpenSaveUser.HasPermission is asked about;
 * Extensions.GetNecessaryOpenPermission returns Readonly for every document state.
 */
namespace SoftMaxPro
{
    /// <summary>
    /// Permissions a user may hold on stored documents and folders.
    /// </summary>
    public enum FileFolderPermissions
    {
        /// <summary>
        /// No member has an explicit value, so each takes its place from 0 (Add) to 36
        /// (UnlockProtectedLocation); adding one anywhere but the end renumbers every member after
        /// it.
        /// </summary>
        Add,
        AddAppendedNotes,
        AdministerFilesAndFolders,
        AppendedNoteSignatures,
        AuditTrailPrintly,
        AutoRecoveryFilePermission,
        Cut,
        Delete,
        DeleteProtocolPermission,
        DescriptionEditOnTemplates,
        EditAppAuxiliaryLocations,
        FullAccess,
        HighFolderPermission,
        IncompatibleVersionsReadWrite,
        LeftHighDataProtocolFooterAndHeaderEditing,
        LockIndicatorLogic,
        LockProtectedAccess,
        LockUnlockProtocol,
        Modity,
        Move,
        MultipleSignatures,
        ReadPermissionsOnHighFolder,
        ReadPermissionsOnLowFolder,
        /// <summary>
        /// Readonly is 23 and is the only permission the open check in Extensions asks for.
        /// </summary>
        Readonly,
        Rename,
        RunLockedAndForceLockProtocols,
        RunProtocol,
        SaveAsHighfolderForNonGxP,
        SaveAsLowfolderForNonGxP,
        SaveFile,
        SaveNonGxPFileAsGxPFile,
        SaveasHighFolder,
        StatementDisableLocked,
        StatementDisableUnlocked,
        Statementuthorship,
        Unlock,
        UnlockProtectedLocation
    }
}
