using System;
using System.Collections.Generic;


namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// Holds the user and project identity and session token. Only the permission list has any
    /// logic.
    /// </summary>
    public class OpenSaveUser : IOpenSaveUser
    {
        /// <summary>
        /// Guid for user file system block.
        /// </summary>
        public Guid Guid
        {
            get;
            set;
        }

        /// <summary>
        /// User name.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Project name.
        /// </summary>
        public string ProjectName
        {
            get;
            set;
        }

        /// <summary>
        /// Guid for user project file system block.
        /// </summary>
        public Guid ProjectGuid
        {
            get;
            set;
        }

        /// <summary>
        /// API token for the user session.
        /// </summary>
        public String Token
        {
            get;
            set;
        }

        /// <summary>
        /// The permission list.
        /// </summary>
        private List<FileFolderPermissions> permissions = new List<FileFolderPermissions>();

        /// <summary>
        /// Checks if a permission is granted.
        /// </summary>
        public bool HasPermission(FileFolderPermissions permissionName)
        {
            // Matching uses the default equality of FileFolderPermissions.
            return permissions.Contains(permissionName);
        }

        /// <summary>
        /// Grants permission.
        /// </summary>
        public void AddPermission(FileFolderPermissions permission)
        {
            // A permission is never stored twice, so the single Remove below is enough to revoke
            // it.
            if (!permissions.Contains(permission))
                permissions.Add(permission);
        }

        /// <summary>
        /// Revokes permission.
        /// </summary>
        public void RemovePermission(FileFolderPermissions permission)
        {
            // Does nothing when the permission was never granted.
            permissions.Remove(permission);
        }
    }
}
