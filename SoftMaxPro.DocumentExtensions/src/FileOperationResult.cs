/*
 * Result codes that a store's SaveData and UnlockDocument return and
 * FileSelection.FileOperationResult holds; None is 0, so an unset result reads as None.
 */
namespace SoftMaxPro
{
    /// <summary>
    /// Outcome of an open, save or unlock of a document.
    /// </summary>
    public enum FileOperationResult
    {
        None,
        /// <summary>
        /// Success, Ok and Completed (30) are separate values, so a check for a good outcome must
        /// name each one it accepts.
        /// </summary>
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
        OfflineError,
        // Names the view controller (040) uses.
        LeftUnprocessed,
        /// <summary>
        /// The members from LeftUnprocessed to SaveFileDirectoryDoesNotExist count on from 16 to
        /// 41, so inserting one here shifts only those after it below Empty.
        /// </summary>
        FileAlteredOrModified,
        FileAlreadyOpened,
        FileCorrupted,
        FailDueToCorruption,
        LegacyFileCorrupted,
        LegacyFileCuvetteSectionsNotSupported,
        LegacyFileFromUnsupportedInstrument,
        LegacyFileInvalidSectionName,
        LegacyFileMissingReaderSettings,
        LegacyFileNewVersion,
        LegacyFileOldVersion,
        LegacyFileSelectedSaveConversion,
        CannotSaveFileToAlreadyOpenedFile,
        Completed,
        Deserialization_error,
        DifferentFileTypes,
        FileOpenedByAnotherProcess,
        FileVersionCompatibility,
        FilenameNotValid,
        HigherVersion,
        InsufficientPermission,
        MissingReaderPlugin,
        PermissionDeniedWhenTryingToWrite,
        ReaderNotLoaded,
        SaveFileDirectoryDoesNotExist,
        // Names the view controller (040) uses.
        Empty = 1000,
        /// <summary>
        /// Empty is fixed at 1000, so FailedToRead is 1001; the lower codes end at 41, so up to 958
        /// more can be added below Empty before a number repeats.
        /// </summary>
        FailedToRead,
        Save,
        SaveErrorDocumentAlreadyExists,
        SaveNameNotAllowed,
        SaveSuccess,
        // Names the desktop program (063) uses.
        TamperCheckFailed = SaveSuccess + 1,
        /// <summary>
        /// TamperCheckFailed is SaveSuccess + 1 = 1006, so these follow as 1007 to 1010, and adding
        /// a member between Empty and SaveSuccess moves all five.
        /// </summary>
        OverInMemoryDataLimit,
        OverMaxTimepointsLimit,
        CopiedOfflineFile,
        RealTimeOpenSuccess
    }
}
