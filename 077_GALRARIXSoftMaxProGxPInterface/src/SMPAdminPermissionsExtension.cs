/*
 * Answers whether a permission mask holds at least one document status-change right, or at least
 * one right to open documents in some status. Both methods OR together single-bit HasFlag tests
 * and stop at the first bit that is set.
 */
namespace GALRARIX.SoftMaxProGxPInterface
{
    public static class SMPAdminPermissionsExtension
    {
        /// <summary>
        /// Checks the seven DocSet bits (19, 20, 32 to 35 and 54); for example, DocOpenInWork |
        /// DocSetReleased returns true through bit 20.
        /// </summary>
        public static bool HasKindOfStatusChange(this SMPAdminPermissions permission)
        {
            if (permission.HasFlag(SMPAdminPermissions.DocSetApproved) ||
                permission.HasFlag(SMPAdminPermissions.DocSetReleased) ||
                permission.HasFlag(SMPAdminPermissions.DocSetOutdated) ||
                permission.HasFlag(SMPAdminPermissions.DocSetReviewed) ||
                permission.HasFlag(SMPAdminPermissions.DocSetToBeApproved) ||
                permission.HasFlag(SMPAdminPermissions.DocSetToBeReviewed) ||
                permission.HasFlag(SMPAdminPermissions.DocSetCanceled))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the ten DocOpen bits, 36 to 45; a mask holding only DocSetApproved returns false,
        /// and None always returns false.
        /// </summary>
        public static bool HasKindOfOpenDocument(this SMPAdminPermissions permission)
        {
            if (permission.HasFlag(SMPAdminPermissions.DocOpenInWork) ||
                permission.HasFlag(SMPAdminPermissions.DocOpenInProgress) ||
                permission.HasFlag(SMPAdminPermissions.DocOpenToBeReviewed) ||
                permission.HasFlag(SMPAdminPermissions.DocOpenReviewed) ||
                permission.HasFlag(SMPAdminPermissions.DocOpenToBeApproved) ||
                permission.HasFlag(SMPAdminPermissions.DocOpenApproved) ||
                permission.HasFlag(SMPAdminPermissions.DocOpenReleased) ||
                permission.HasFlag(SMPAdminPermissions.DocOpenOutdated) ||
                permission.HasFlag(SMPAdminPermissions.DocOpenCanceled) ||
                permission.HasFlag(SMPAdminPermissions.DocOpenImported))
            {
                return true;
            }

            return false;
        }
    }
}
