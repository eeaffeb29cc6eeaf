/*
 * Enumerates the administrative permissions a session can hold. Each has an explicit number from 0
 * to 54, so the values stay the same if the lines are reordered. IGxPInterface.HasUserPermission
 * takes one of them together with a session id, and ISessionSummary.GetAdminPermissions returns a
 * collection of them.
 */
namespace GALRARIX.GxPInterface
{
    public enum GxPAdminPermission
    {
        kOverwritePermission = 0,
        kESignaturePermission = 1,
        kModifyEStatements = 2,
        kClearAuditPermission = 3,
        kChangeAutosavePermission = 4,
        kChangeTableTmplPermission = 5,
        kChangeReductionPermission = 6,
        kUseInstSettingPermission = 7,
        kEditNotesPermission = 8,
        kChangeWellMaskPermission = 9,
        kReadPlatePermission = 10,
        kDeletePlateDataPermission = 11,
        kRemoveESignaturePermission = 12,
        kSaveProtocolP = 13,
        kModifyGroupPropertiesP = 14,
        kModifyGroupLayoutP = 15,
        kLockSectionsP = 16,
        kEditFormulaP = 17,
        kDocSetToBeReviewed = 18,
        kDocSetReleased = 19,
        kDocAddFolder = 20,
        kDocRenameFolder = 21,
        kDocMoveFolder = 22,
        kDocDeleteEmptyFolder = 23,
        kDocHideUnhideFolder = 24,
        kDocRenameDocument = 25,
        kDocMoveDocument = 26,
        kDocDeleteDocument = 27,
        kDocOverwriteDocument = 28,
        kCreateComplianceData = 29,
        kDocUnlockDocument = 30,
        kDocSetReviewed = 31,
        kDocSetToBeApproved = 32,
        kDocSetApproved = 33,
        kDocSetCanceled = 34,
        kDocOpenInWork = 35,
        kDocOpenInProgress = 36,
        kDocOpenToBeReviewed = 37,
        kDocOpenReviewed = 38,
        kDocOpenToBeApproved = 39,
        kDocOpenApproved = 40,
        kDocOpenReleased = 41,
        kDocOpenOutdated = 42,
        kDocOpenCanceled = 43,
        kDocOpenImported = 44,
        kSmpFunctionEditor = 45,
        kUnlockLockInstrument = 46,
        kChangeAutoExportPermission = 47,
        kDocImportLegacy = 48,
        kRemoveUserSignaturePermission = 49,
        kEditPrintOptionsPermission = 50,
        kCanRunSimulation = 51,
        kDocExportLegacy = 52,
        kAddNoteComment = 53,
        kDocSetOutdated = 54,
        /// <summary>
        /// kPermissionCount is a count, not a permission: it equals the 55 entries numbered 0
        /// through 54. A new permission that keeps the run unbroken would take 55 and move this
        /// count to 56.
        /// </summary>
        kPermissionCount = 55
    };
}
