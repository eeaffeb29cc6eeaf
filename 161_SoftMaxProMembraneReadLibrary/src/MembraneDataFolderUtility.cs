/*
 * Builds the folder layout for plate data (document path, document name, experiment name, plate
 * name) and the IMAGES, RawData and RESULTS subfolders below a plate folder. The path helpers call
 * each other in a chain, so a plate folder always sits inside its experiment folder and each data
 * folder inside its plate folder. The Get methods only compute paths, while the Generate methods
 * also create the folder. A folder created here gets an access rule that lets the world SID have
 * full control. GetImagePathAndPrepareFolder creates the image folder first and then returns the
 * fixed image file name inside it.
 */
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MembraneReadLibrary
{
    public static class MembraneDataFolderUtility
    {
        private const string c_imageSetPrefix = "IMAGES";
        private const string c_rawDataSetPrefix = "RawData";
        private const string c_resultsPrefix = "RESULTS";
        private const string c_imageName = "A01_x0_y0.tif";
        private const string c_DefaultName = "WesternBlot";

        public static string GetExperimentFolder(IPlateInfo plateInfo)
        {
            // A null DocumentPath becomes an empty string, so the result is relative: with
            // DocumentPath null, DocumentName "Doc" and ExperimentName "Exp", this gives
            // "Doc\Exp".
            return  Path.Combine(Path.Combine(plateInfo.DocumentPath??string.Empty, plateInfo.DocumentName), plateInfo.ExperimentName);
        }

        public static string GetPlateFolder(IPlateInfo plateInfo)
        {
            return  Path.Combine(GetExperimentFolder(plateInfo), plateInfo.PlateName);
        }

        private static string GetCustomDataFolder(IPlateInfo plateInfo, string customFolderName)
        {
            return Path.Combine(GetPlateFolder(plateInfo), customFolderName);
        }

        /// <summary>
        /// Prepares folder and returns the correct Path
        /// </summary>
        public static string GetImagePathAndPrepareFolder(IPlateInfo plateInfo)
        {
            // Creates the IMAGES folder if it is missing, so the path returned next points into a
            // folder that exists.
            string imageFolder = GenerateImageDataFolder(plateInfo);
            
            return GetImagePath(plateInfo);         
        }

        private static string GenerateCustomDateFolder(IPlateInfo plateInfo, string customFolderName)
        {
            // Only computes the path; the next call creates the folder.
            string dataFolder = GetCustomDataFolder(plateInfo, customFolderName);

            // Does nothing if the folder already exists, so the access rule is added only to
            // folders created here.
            CreateAndShareFolder(dataFolder);

            return dataFolder;
        }

        internal static string GenerateImageDataFolder(IPlateInfo plateInfo)
        {
            return GenerateCustomDateFolder(plateInfo, c_imageSetPrefix);
        }

        internal static string GetImageDataFolder(IPlateInfo plateInfo)
        {
            return GetCustomDataFolder(plateInfo, c_imageSetPrefix);
        }

        public static string GenerateResultsDataFolder(IPlateInfo plateInfo)
        {
            return GenerateCustomDateFolder(plateInfo, c_resultsPrefix);
        }

        public static string GenerateRawDataFolder(IPlateInfo plateInfo)
        {
            return GenerateCustomDateFolder(plateInfo, c_rawDataSetPrefix);
        }

        /// <summary>
        /// Generates a path based on the platename and the experimentname
        /// </summary>
        public static string GetImagePath(IPlateInfo plateInfo)
        {
            return Path.Combine(GetImageDataFolder(plateInfo), GenerateImageName());
        }

        internal static string GenerateImageName()
        {
            return c_imageName;
        }

        internal static string DefaultFileName(IPlateInfo plateInfo)
        {
            // Falls back to a fixed default name when there is no plate info; otherwise the plate
            // name is the file name.
            if (plateInfo == null)
            {
                return c_DefaultName;
            }

            return plateInfo.PlateName;
        }

        /// <summary>
        /// Creates and shares the folder based on the supplied folderPath.
        /// </summary>
        public static void CreateAndShareFolder(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                return;
            }

            // Existing folders keep their current permissions.
            if (!Directory.Exists(folderPath))
            {
                // CreateDirectory also creates any missing parent folders, but only the returned
                // leaf folder gets the access rule directly.
                GiveAllUsersFullAccessToFolder(Directory.CreateDirectory(folderPath));
            }
        }

        /// <summary>
        /// Change the access on the folder to allow everyone full control.
        /// </summary>
        public static void GiveAllUsersFullAccessToFolder(DirectoryInfo directoryInfo)
        {
            // WorldSid is the well-known "Everyone" group, and it needs no domain SID, hence null.
            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            DirectorySecurity ds = directoryInfo.GetAccessControl();
            // ObjectInherit with ContainerInherit and no propagation limit makes files and
            // subfolders created later inherit full control.
            ds.AddAccessRule(new FileSystemAccessRule(sid,
                FileSystemRights.FullControl,
                InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit,
                PropagationFlags.None, AccessControlType.Allow));
            // The rule added to the DirectorySecurity object only takes effect once it is written
            // back to the folder.
            directoryInfo.SetAccessControl(ds);
        }
    }
}
