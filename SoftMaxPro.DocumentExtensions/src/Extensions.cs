namespace SoftMaxPro
{
    /// <summary>
    /// Helpers on document states.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// The permission a user needs to open a document in the given state: read access.
        /// </summary>
        public static FileFolderPermissions GetNecessaryOpenPermission(this DocumentStatus status)
        {
            return FileFolderPermissions.Readonly;
        }

        /// <summary>
        /// True while the document is still being worked on; one under review or approval,
        /// released, outdated, cancelled, archived or deleted is read-only.
        /// </summary>
        public static bool IsEditable(this DocumentStatus status)
        {
            switch (status)
            {
                case DocumentStatus.NotSet:
                case DocumentStatus.Open:
                case DocumentStatus.Draft:
                case DocumentStatus.INWORK:
                case DocumentStatus.INPROGRESS:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for a protocol released for use (being released or released): such a protocol is
        /// locked and opens view-only for a user who may not lock and unlock it.
        /// </summary>
        public static bool IsKindOfLockedProtocol(this DocumentStatus status)
        {
            return status == DocumentStatus.ReleaseProtocol || status == DocumentStatus.ReleasedProtocol;
        }

        /// <summary>
        /// The state's name as shown to the user.
        /// </summary>
        public static string DisplayName(this DocumentStatus status)
        {
            return status.ToString();
        }
    }
}
