/*
 * Creates a folder and gives the Everyone group full control over it, inherited by its files and
 * subfolders. An empty path or a folder that already exists is left alone, so permissions are only
 * applied to a folder that this call creates.
 */
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace GALRARIX.CommonComponents
{
    public static class FileFolderUtility
    {
        public static void CreateAndShareFolder(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                return;
            }

            if (Directory.Exists(folderPath))
                return;

            DirectoryInfo directoryInfo = Directory.CreateDirectory(folderPath);
            GiveAllUsersFullAccessToFolder(directoryInfo);
        }

        private static void GiveAllUsersFullAccessToFolder(DirectoryInfo directoryInfo)
        {
            //NOTE: We are setting AllUsers policy here
            var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            if (everyone != null)
            {
                DirectorySecurity directorySecurity = directoryInfo.GetAccessControl();
                // ObjectInherit together with ContainerInherit and PropagationFlags.None make the
                // rule cover the folder, its files and all nested subfolders. AddAccessRule only
                // changes the in-memory copy, which takes effect when SetAccessControl writes it
                // back.
                directorySecurity.AddAccessRule(new FileSystemAccessRule(everyone, FileSystemRights.FullControl,
                                                                          InheritanceFlags.ObjectInherit |
                                                                          InheritanceFlags.ContainerInherit,
                                                                          PropagationFlags.None,
                                                                          AccessControlType.Allow));
                directoryInfo.SetAccessControl(directorySecurity);
            }
        }
    }
}
