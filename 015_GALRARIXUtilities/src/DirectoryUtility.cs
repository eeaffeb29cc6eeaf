using System;
using System.IO;
using System.Security;
using System.Security.AccessControl;

namespace GALRARIX.Utilities
{
  public static class DirectoryUtility
  {
    /// <summary>
    /// Verifies if the directory exists and has write-access.
    /// </summary>
    /// <param name="path">The path of the directory to verify.</param>
    /// <returns><c>True</c> if the directory exists and has write-access, <c>false</c> otherwise.</returns>
    public static bool HasWriteAccessToDirectory(string path)
    {
      return HasWriteAccessToDirectory(path, false);
    }

    /// <summary>
    /// Verifies if the directory exists and has write-access or create is not exist.
    /// </summary>
    /// <param name="path">The path of the directory to verify write-access for.</param>
    /// <param name="createIfNotExists">Create the directory if it not exists.</param>
    /// <returns><c>True</c> if the directory exists and has write-access, <c>false</c> otherwise.</returns>
    public static bool HasWriteAccessToDirectory(string path, bool createIfNotExists)
    {
      if (CheckIfDirectoryExits(path, createIfNotExists) != DirectoryCheckResult.HasAccess) return false;
      if (!HasAccessToDirectory(path, FileSystemRights.Write))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Verifies current access to the given directory.
    /// </summary>
    /// <param name="path">The path of the directory to verify.</param>
    /// <param name="rights">The rights to verify for.</param>
    /// <returns><c>True</c> if the directory has the requested rights, <c>false</c> otherwise.</returns>
    /// <exception cref="ArgumentException">If the given path is null.</exception>
    /// <exception cref="System.UnauthorizedAccessException">User does not have permissions to ask the directory authorization.</exception>
    public static bool HasAccessToDirectory(string path, FileSystemRights rights)
    {
      var directory = new DirectoryInfo(path);
      if (!directory.Exists) return false;

      // Reading the access control list can throw for a caller without permission to read it.
      if (FileUtilities.IsCurrentUserHasAccess(rights, Directory.GetAccessControl(path))) return true;

      return false;
    }

    /// <summary>
    /// Failures to create the directory are turned into result codes, not exceptions; an existing
    /// directory counts as HasAccess without any rights check here.
    /// </summary>
    private static DirectoryCheckResult CheckIfDirectoryExits(string path, bool createIfNotExists)
    {
      var directory = new DirectoryInfo(path);
      if (directory.Exists == false)
      {
        if (createIfNotExists == false) return DirectoryCheckResult.InvalidFilePath;

        try
        {
          directory.Create();
        }
        catch (DirectoryNotFoundException)
        {
          // The parent path could not be resolved.
          return DirectoryCheckResult.InvalidFilePath;
        }
        catch (UnauthorizedAccessException)
        {
          return DirectoryCheckResult.InsufficientPermissionToWrite;
        }
        catch (AccessViolationException)
        {
          return DirectoryCheckResult.InsufficientPermissionToWrite;
        }
        catch (IOException)
        {
          return DirectoryCheckResult.InsufficientPermissionToWrite;
        }
      }
      return DirectoryCheckResult.HasAccess;
    }
  }
}
