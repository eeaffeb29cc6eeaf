using System;

namespace SoftMaxPro
{
    /// <summary>
    /// The user and project that documents are opened and saved for.
    /// </summary>
    public interface IOpenSaveUser
    {
        Guid Guid { get; }

        string Name { get; }

        string ProjectName { get; }

        Guid ProjectGuid { get; }

        /// <summary>
        /// Token of the user's session with the document store.
        /// </summary>
        string Token { get; }

        bool HasPermission(FileFolderPermissions permissionName);
    }
}
