using System;
using System.IO;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using GALRARIX.CommonComponents.Logging;

namespace GALRARIX.Utilities
{
  public static class FileUtilities
  {
    public static bool HasWriteAccessOnFile(string fileName)
    {
      return HasAccessOnFile(fileName, FileSystemRights.Write);
    }

    /// <summary>
    /// For a file that does not exist yet, the rights of its containing folder decide, because that
    /// is where the file would be created.
    /// </summary>
    public static bool HasAccessOnFile(string fileName, FileSystemRights rights)
    {
      var fileInfo = new FileInfo(fileName);
      if (fileInfo.Exists)
      {
        // The read-only attribute blocks writing whatever the access rules say, so it is checked
        // first.
        if (IsWriteAccessRequested(rights) && IsFileReadOnly(fileInfo)) return false;

        return IsCurrentUserHasAccess(rights, File.GetAccessControl(fileName));
      }
      if (fileInfo.Directory != null)
      {
        return DirectoryUtility.HasAccessToDirectory(fileInfo.DirectoryName, rights);
      }

      return false;
    }

    private static bool IsFileReadOnly(FileInfo fileInfo)
    {
      return (fileInfo.Attributes).HasFlag(FileAttributes.ReadOnly);
    }

    private static bool IsWriteAccessRequested(FileSystemRights rights)
    {
      // FullControl and Modify include Write, so they count as write requests.
      return (rights.HasFlag(FileSystemRights.Write)) ||
             (rights.HasFlag(FileSystemRights.Modify)) ||
             (rights.HasFlag(FileSystemRights.FullControl));
    }

    /// <summary>
    /// Determines if the current user has requested rights to a given resource.
    /// </summary>
    /// <param name="rights">The rights asked.</param>
    /// <param name="fileSystemSecurity">The information of the resource to check permission on.</param>
    /// <returns>If current user has asked the rights, <c>True</c> otherwise.</returns>
    /// <exception cref="System.PlatformNotSupportedException">If the operation system does not support authorization on the given resource.</exception>
    public static bool IsCurrentUserHasAccess(FileSystemRights rights, FileSystemSecurity fileSystemSecurity)
    {
      WindowsIdentity identity;
      try
      {
        identity = WindowsIdentity.GetCurrent();
        // With no identity available the check gives true, so access is assumed.
        if (identity == null) return true; // happens in System Unit-Test
      }
      catch (SecurityException)
      {
        return true;
      }

      // Query user's group identities
      var principal = new WindowsPrincipal(identity);

      try
      {
        var accessRules = fileSystemSecurity.GetAccessRules(true, true, typeof(NTAccount));
        foreach (FileSystemAccessRule accessRule in accessRules)
        {
          // Inspect each rule for our identity
          try
          {
            // IsInRole can throw for account names that cannot be resolved; that rule is logged
            // and skipped so the remaining rules are still checked.
            if (principal.IsInRole(accessRule.IdentityReference.Value))
            {
              // Address specific rights?
              if (accessRule.AccessControlType == AccessControlType.Deny)
              {
                if ((accessRule.FileSystemRights & rights) != 0) return false;
              }
              else if (accessRule.FileSystemRights.HasFlag(rights)) return true;
            }
          }
          catch (SystemException systemException)
          {
            if (LoggerFactory.Logger != null)
            {
              LoggerFactory.Logger.Debug(systemException.Message + accessRule.IdentityReference.Value);
            }
          }
        }
      }
      // System Unit-Test has exceptions in all of these places, depending upon how it's executed.  Just ignore it
      catch (IOException)
      { // Something really wrong happened when getting rights, so return false
      }
      catch (PlatformNotSupportedException)
      {
      }
      catch (UnauthorizedAccessException)
      {
      }
      catch (SystemException)
      {
      }

      // Ends with false when no rule matched or reading the rules failed.
      return false;
    }
  }
}
