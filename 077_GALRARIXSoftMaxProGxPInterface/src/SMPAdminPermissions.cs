/*
 * Defines each GxP permission as its own bit of a 64-bit mask, so a user's rights combine with
 * bitwise OR and are tested bit by bit, as SMPAdminPermissionsExtension does with HasFlag.
 */
namespace GALRARIX.SoftMaxProGxPInterface
{
    using System;

    /// <summary>
    /// Flags over long because the bits reach position 59, beyond the 32 bits an int holds.
    /// </summary>
    [Flags]
    public enum SMPAdminPermissions : long
    {
        /// <summary>
        /// HasFlag(None) returns true for any value, since a zero mask has no bits to test.
        /// </summary>
        None = 0L,
        /// <summary>
        /// Each member after None is 1L shifted by its position; for example,
        /// SaveDataFilesPermission | ESignaturePermission is 1 + 2 = 3.
        /// </summary>
        SaveDataFilesPermission = 1L << 0,
        ESignaturePermission = 1L << 1,
        ModifyEStatements = 1L << 2,
        ClearAuditPermission = 1L << 3,
        ChangeAutosavePermission = 1L << 4,
        ChangeGroupTableANdTmplatePermission = 1L << 5, // 6
        ChangeReductionPermission = 1L << 6,
        UseInstSettingPermission = 1L << 7,
        EditNotesPermission = 1L << 8,
        ChangeWellMaskPermission = 1L << 9, // 10
        ReadPlatePermission = 1L << 10,
        DeletePlateDataPermission = 1L << 11,
        RemoveESignaturePermission = 1L << 12,
        SaveProtocolFilesPermission = 1L << 13,
        ModifyGroupPropertiesPermission = 1L << 14, //15

        ModifyGroupLayoutPermission = 1L << 15,
        LockSectionsPermission = 1L << 16,
        EditFormulaPermission = 1L << 17,
        RemoteControlPermission = 1L << 18,
        DocSetToBeReviewed = 1L << 19, // 20

        DocSetReleased = 1L << 20,
        DocAddFolder = 1L << 21,
        DocRenameFolder = 1L << 22,
        DocMoveFolder = 1L << 23,
        DocDeleteEmptyFolder = 1L << 24, // 25

        DocHideUnhideFolder = 1L << 25,
        DocRenameDocument = 1L << 26,
        DocMoveDocument = 1L << 27,
        DocDeleteDocument = 1L << 28,
        DocOverwriteDocument = 1L << 29,

        CreateComplianceData = 1L << 30,
        /// <summary>
        /// Bit 31 is the highest an int could hold, and the 1L operand keeps this value positive at
        /// 2147483648 rather than the negative int that 1 &lt;&lt; 31 would give.
        /// </summary>
        DocUnlockDocument = 1L << 31,
        /// <summary>
        /// From here on the values need more than 32 bits; for example, 1L &lt;&lt; 32 is
        /// 4294967296.
        /// </summary>
        DocSetReviewed = 1L << 32,
        DocSetToBeApproved = 1L << 33,
        DocSetApproved = 1L << 34,

        DocSetCanceled = 1L << 35,
        DocOpenInWork = 1L << 36,
        DocOpenInProgress = 1L << 37,
        DocOpenToBeReviewed = 1L << 38,
        DocOpenReviewed = 1L << 39,

        DocOpenToBeApproved = 1L << 40,
        DocOpenApproved = 1L << 41,
        DocOpenReleased = 1L << 42,
        DocOpenOutdated = 1L << 43,
        DocOpenCanceled = 1L << 44,

        DocOpenImported = 1L << 45,
        SmpFunctionEditor = 1L << 46,
        SmpUnlockLockInstrument = 1L << 47,
        ChangeAutoExportPermission = 1L << 48,
        DocImportLegacy = 1L << 49,

        RemoveUserESignaturePermission = 1L << 50,
        EditPrintOptionsPermission = 1L << 51,
        CanRunSimulation = 1L << 52,

        DocExportLegacy = 1L << 53,
        DocSetOutdated = 1L << 54,
        // Permissions of the view controller (040) with no equivalent above; no GxP permission maps to them.
        Admin = 1L << 55,
        OpenAutoRecoveryFiles = 1L << 56,
        IgnoreChecksum = 1L << 57,
        EditAppAuxiliaryLocations = 1L << 58,
        /// <summary>
        /// This entry holds the bit value 1L &lt;&lt; 59, not the number of members; a new
        /// permission would take bit 59 and move this entry to bit 60.
        /// </summary>
        PermissionCount = 1L << 59 // Must be last
    }
}
