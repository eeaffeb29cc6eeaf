using System;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;

namespace GALRARIX.CommonComponents
{
    /// <summary>
    /// Static helpers that read the entry assembly's attributes and build per-application folders
    /// from them.
    /// </summary>
    public static class ApplicationHelper
    {
        /// <summary>
        /// Returns the executing program's assembly
        /// </summary>
        /// <returns>the executing program's assembly</returns>
        private static Assembly GetAssembly()
        {
            // GetEntryAssembly is null when the process was not started from a managed executable,
            // so the calling assembly is used instead.
            Assembly mainDll = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
            return mainDll;
        }

        /// <summary>
        /// Returns name of the executing program's assembly
        /// </summary>
        /// <param name="bIncludeVersion">true - include version in the name, false - do not include version in the name</param>
        /// <returns>name of the executing program's assembly</returns>
        public static string GetApplicationName(bool bIncludeVersion = true )
        {
            // Set before the try so the catch can return it; without an AssemblyProduct attribute
            // the result is an empty string.
            string appName = "";
            try
            {
                Assembly mainDll = GetAssembly();
                // The as cast gives null when the attribute is absent, and the dereference below
                // then throws the NullReferenceException caught here.
                var productAttr = Attribute.GetCustomAttribute(mainDll, typeof(AssemblyProductAttribute), false) as AssemblyProductAttribute;
                appName = productAttr.Product;
                if (bIncludeVersion)
                {
                    // Product "Viewer" with version 2.5 gives "Viewer 2.5"; with an empty version
                    // the name ends in a single trailing space.
                    appName += " ";
                    appName += GetApplicationVersionMajorMinor();
                }

                return appName;
            }
            catch (System.NullReferenceException)
            {
                return appName;
            }
        }

        /// <summary>
        /// Returns executing program's assembly version in major.minor format
        /// </summary>
        /// <returns>executing program's assembly version in major.minor format (e.g., 1.2)</returns>
        public static string GetApplicationVersionMajorMinor()
        {
            Assembly mainDll = GetAssembly();
            string version = "";
            try
            {
                AssemblyName mainDllName = mainDll.GetName();
                // AssemblyName.Version can be null, and then the empty string is returned.
                if (mainDllName.Version != null)
                {
                    version = mainDllName.Version.Major + "." + mainDllName.Version.Minor;
                }

                return version;
            }
            catch (System.NullReferenceException)
            {
                return version;
            }
        }

        /// <summary>
        /// Returns executing program's assembly company name as identified with attribute AssemblyCompany
        /// </summary>
        /// <returns>executing program's assembly company name</returns>
        public static string GetCompanyName()
        {
            Assembly mainDll = GetAssembly();
            string appCompany = "";
            try
            {
                var companyAttr =
                    Attribute.GetCustomAttribute(mainDll, typeof(AssemblyCompanyAttribute),
                                                false) as AssemblyCompanyAttribute;

                // Without AssemblyCompany the company part stays empty.
                if (companyAttr != null)
                {
                    appCompany = companyAttr.Company;
                }

                return appCompany;
            }
            catch (System.NullReferenceException)
            {
                return appCompany;
            }
        }

        /// <summary>
        /// Returns folder path in user's MyDocuments folder, which represents executing program's assembly. If the folder does not exist, it will be created.
        /// (see GetApplicationName function for execution path of naming)
        /// </summary>
        /// <param name="bIncludeVersion">true - include version in the folder name, false - do not include version in the folder name</param>
        /// <returns>folder path in user's MyDocuments folder</returns>
        public static string GetMyDocumentsApplicationFolder(bool bIncludeVersion = true)
        {
            // Layout is Documents\<company>\<product [major.minor]>; Path.Combine drops an empty
            // company name, so the product folder then sits directly under Documents.
            var companyFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                GetCompanyName());
            var appsFolder = Path.Combine(companyFolder, GetApplicationName(bIncludeVersion));
            // CreateDirectory also creates the company folder if it is missing.
            if (!Directory.Exists(appsFolder))
            {
                Directory.CreateDirectory(appsFolder);
            }

            return appsFolder;
        }

        /// <summary>
        /// Returns folder path in local ProgramData folder, which represents executing program's assembly. If the folder does not exist, it will be created.
        /// (see GetApplicationName function for execution path of naming)
        /// </summary>
        /// <param name="bIncludeVersion">true - include version in the folder name, false - do not include version in the folder name</param>
        /// <returns>folder path in local ProgramData folder</returns>
        public static string GetProgramDataApplicationFolder(bool bIncludeVersion = true)
        {
            var companyFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                GetCompanyName());
            var appFolder = Path.Combine(companyFolder, GetApplicationName(bIncludeVersion));
            // The access rule is added only when this call creates the folder; an existing folder
            // keeps whatever permissions it already has.
            if (!Directory.Exists(appFolder))
            {
                DirectoryInfo directoryInfo = Directory.CreateDirectory(appFolder);
                // Only the product folder gets the rule; a company folder created along the way
                // keeps the default ProgramData permissions.
                GiveAllUsersFullAccessToFolder(directoryInfo);
            }
            return appFolder;
        }

        /// <summary>
        /// Gives all users full access to this Directory
        /// </summary>
        /// <param name="directoryInfo"></param>
        public static void GiveAllUsersFullAccessToFolder(DirectoryInfo directoryInfo)
        {
            //NOTE: We are setting AllUsers policy here
            var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            DirectorySecurity directorySecurity = directoryInfo.GetAccessControl();
            // Grants the Everyone SID full control. The inherit flags carry the grant to files and
            // subfolders created later, and PropagationFlags.None applies it to this folder as
            // well.
            directorySecurity.AddAccessRule(new FileSystemAccessRule(everyone, FileSystemRights.FullControl,
                                                                      InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit,
                                                                      PropagationFlags.None,
                                                                      AccessControlType.Allow));
            // AddAccessRule only changes the in-memory copy; nothing reaches the file system until
            // this call, which merges with the existing rules.
            directoryInfo.SetAccessControl(directorySecurity);
        }
    }
}
