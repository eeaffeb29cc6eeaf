namespace SoftMaxPro.ApplicationController.Licensing.CoreLicense
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using BCrypt.Net;
    using GALRARIX.CommonComponents.Logging;
    using GALRARIX.Licensing;
    using SoftMaxPro.ApplicationController.Licensing.Access;
    using SoftMaxPro.ApplicationController.Properties;
    using SoftMaxPro.ViewController.ViewModel.Licensing;
    using SoftMaxPro.Constants;
    using Logger;

    /// <summary>
    /// core license processor base
    /// </summary>
    internal abstract class CoreLicenseProcessorBase : ICoreLicenseProcessor
    {
        private readonly string BuildNumberString = "BuildNumber";
        private readonly string SupportString = "Support";
        /// <summary>
        /// Key files go under the machine-wide common application data folder, in a subfolder named
        /// by the Multimode resource. The trailing backslash lets a file name be appended directly.
        /// </summary>
        private readonly string _folderAndName =
            $"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\\{Resources.Multimode}\\";
        private string mLicenseFileExtension = ".lic";
        private ILogonToken _primaryToken;
        private int _mBuildNumber;

        /// <summary>
        /// core license metadata
        /// </summary>
        protected IEnumerable<SmpLicensingMetadata> Metadata;

        /// <summary>
        /// Core entitlement
        /// </summary>
        public EnumSoftMaxProLicensedFeature CoreEnum;

        /// <summary>
        /// Core 7.x entitlement
        /// </summary>
        public EnumSoftMaxProLicensedFeature Core7XEnum;

        /// <summary>
        /// Maintenance entitlement
        /// </summary>
        public EnumSoftMaxProLicensedFeature Maintenance;

        /// <summary>
        /// Priority support entitlement
        /// </summary>
        public EnumSoftMaxProLicensedFeature PrioritySupport;

        /// <summary>
        /// Licensing service
        /// </summary>
        protected ILicensing Licensing;

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="gxpAccess">Gxp plugin access</param>
        /// <param name="licensingService">Licensing service</param>
        /// <param name="metadata">core license metadata</param>
        protected CoreLicenseProcessorBase(IGxpPluginAccess gxpAccess, ILicensing licensingService,
            IEnumerable<SmpLicensingMetadata> metadata)
        {
            // Licensing and LicensingService hold the same object: one reference as ILicensing,
            // the other as the logon-services view used for TryToLogin.
            GxpAccess = gxpAccess;
            Licensing = licensingService;
            LicensingService = licensingService;
            Metadata = metadata;
            Logger = LoggerFactory.Logger;
            // The build number must be set before any key is checked or stored. While it stays 0,
            // StoreMaintenanceKey writes nothing and CheckMaintenanceKey returns false.
            GetBuildNumber();
        }

        /// <summary>
        /// Allows tests to set the build number
        /// </summary>
        internal int SetBuildNumber { set => _mBuildNumber = value; }

        /// <summary>
        /// Read the build number using reflection
        /// </summary>
        private void GetBuildNumber()
        {
            // Falls back to this assembly when GetEntryAssembly returns null.
            var assembly = Assembly.LoadFile(Assembly.GetEntryAssembly()?.Location ??
                                             Assembly.GetExecutingAssembly().Location);
            // The first type with a public field named BuildNumber wins. If no type has one, or
            // its value does not parse as an int, the build number stays 0.
            foreach (var type in assembly.GetTypes())
                if (type.GetField(BuildNumberString) is var field && field != null)
                {
                    Trace.WriteLine($"{BuildNumberString}: {field.GetValue(field)}");
                    int.TryParse(field.GetValue(field).ToString(), out _mBuildNumber);
                    break;
                }
        }

        /// <summary>
        /// Set Invisible
        /// </summary>
        protected void SetInvisible(List<int> searchTags)
        {
            // With null Metadata nothing happens. Otherwise each entry listing at least one search
            // tag is hidden, and break stops after its first match.
            if (Metadata != null)
                foreach (var m in Metadata)
                foreach (var i in m.EntitlementIds)
                    if (searchTags.Contains(i))
                    {
                        m.IsVisible = false;
                        break;
                    }
        }

        /// <summary>
        /// The licensing service
        /// </summary>
        protected ILicensingLogonServices LicensingService { get; }

        /// <summary>
        /// Gxp plugin access
        /// </summary>
        protected IGxpPluginAccess GxpAccess { get; }

        /// <summary>
        /// Logger
        /// </summary>
        public ISoftwareLog Logger { get; set; }

        /// <summary>
        /// Tries to obtain a 7.0 key before logging into the Enum, if not found, login as usual for 7.1.2
        /// </summary>
        /// <param name="logoff">Should we logoff afterwards</param>
        /// <param name="priority">Check for tiered support</param>
        protected bool Get7XLicense(bool logoff, bool priority)
        {
            // Order matters. The maintenance entitlement, or a valid cached key for it, must exist
            // before the 7.x core login is tried. Only the core token becomes PrimaryToken.
            ILogonToken temporaryToken = null;
            ILogonToken versionSevenTempToken = null;
            // Fields a processor never assigns keep the default None (0), so that id is what gets
            // tried.
            var @enum = priority ? PrioritySupport : Maintenance;

            try
            {
                var hasMaintenanceKey = CheckMaintenanceKey((int) @enum);
                if (hasMaintenanceKey ||
                    LicensingService.TryToLogin((int) @enum, out versionSevenTempToken))
                {
                    // Only a key proven by a live login is written, so a valid cached key file is
                    // not rewritten on every call.
                    if (!hasMaintenanceKey)
                        StoreMaintenanceKey((int)@enum);
                    
                    // Returns true only when the 7.x core login succeeds; a maintenance
                    // entitlement alone yields false.
                    if (LicensingService.TryToLogin((int) Core7XEnum, out temporaryToken))
                    {
                        PrimaryToken = temporaryToken;
                        return true;
                    }
                }
            }
            finally
            {
                // With logoff true, both temporary tokens are logged off on every exit path,
                // including exceptions.
                if (logoff)
                {
                    versionSevenTempToken?.LogOff();
                    temporaryToken?.LogOff();
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the SoftMaxPro version.
        /// </summary>
        /// <value>
        /// The get SMP version.
        /// </value>
        private int GetSmpVersion
        {
            get
            {
                // Example: a version string "7.1.2" becomes 712. If the string still fails to
                // parse after the dots are removed, 0 is returned.
                if (int.TryParse(SMPConstants.GetProductVersionString.Replace(".", ""), out var version))
                    return version;

                return 0;
            }
        }

        /// <summary>
        /// Gets the key string.
        /// </summary>
        /// <returns></returns>
        private string GetKeyString()
        {
            // Ties the hash to build number, machine name and version, so a file from another
            // machine, build or version fails to verify. Example: build 123, machine LAB1 and
            // version 712 give "123LAB1712".
            return $"{_mBuildNumber}{Environment.MachineName}{GetSmpVersion}";
        }

        /// <summary>
        /// Gets the key name string.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        private string GetKeyNameString(int key)
        {
            // Example: key 24 with build 100 gives "Support24124", so each build looks for its own
            // file.
            return $"{SupportString}{key}{key + _mBuildNumber}";
        }

        /// <summary>
        /// Stores the maintenance key.
        /// </summary>
        /// <param name="key">The key.</param>
        protected void StoreMaintenanceKey(int key)
        {
            if (_mBuildNumber == 0) return;

            // Work factor 4 is the smallest BCrypt accepts. The random salt makes every written
            // hash differ, even for the same key string.
            var hasPassword = BCrypt.HashPassword(GetKeyString(), BCrypt.GenerateSalt(4));
            WriteToFile(hasPassword, _folderAndName + GetKeyNameString(key) + mLicenseFileExtension);
        }

        /// <summary>
        /// Reads from file.
        /// </summary>
        /// <param name="filePathAndName">Name of the file path and.</param>
        /// <returns></returns>
        private string ReadFromFile(string filePathAndName)
        {
            // A missing file and a failed read both return empty, which CheckMaintenanceKey treats
            // as no key.
            if (!File.Exists(filePathAndName)) return string.Empty;
            StreamReader myStreamReader = null;
            var strError = string.Empty;
            var mPassword = string.Empty;

            try
            {
                // Must use the same UTF-16 encoding as WriteToFile. Only the first line is read,
                // and the hash holds no line break.
                myStreamReader = new StreamReader(filePathAndName, Encoding.Unicode);
                mPassword = myStreamReader.ReadLine();
                myStreamReader.Close();
            } 
            catch (UnauthorizedAccessException e)  
            {
                strError = e.Message;
            }
            catch (AccessViolationException e)
            {
                strError = e.Message;
            }
            catch (IOException e)
            {
                strError = e.Message;
            }
            finally
            {
                // Only the three caught exception types are logged and swallowed; any other
                // propagates to the caller.
                if (!string.IsNullOrEmpty(strError))
                    SmpLogger.Error("Error reading Maintenance entry: " + strError);

                myStreamReader?.Dispose();
            }

            return mPassword;
        }

        /// <summary>
        /// Writes to file.
        /// </summary>
        /// <param name="fileData">The file data.</param>
        /// <param name="filePathAndName">Name of the file path and.</param>
        private void WriteToFile(string fileData, string filePathAndName)
        {
            StreamWriter myStreamWriter = null;
            var strError = string.Empty;

            try
            {
                // Replaces any existing file. A missing folder raises DirectoryNotFoundException,
                // an IOException, which is only logged.
                myStreamWriter = new StreamWriter(filePathAndName, false, Encoding.Unicode);
                myStreamWriter.Write(fileData);
                myStreamWriter.Close();
            }
            catch (UnauthorizedAccessException e)
            {
                strError = e.Message;
            }
            catch (AccessViolationException e)
            {
                strError = e.Message;
            }
            catch (IOException e)
            {
                strError = e.Message;
            }
            finally
            {
                if (!string.IsNullOrEmpty(strError))
                    SmpLogger.Error("Error writing Maintenance entry: " + strError);

                myStreamWriter?.Dispose();
            }
        }
        
        /// <summary>
        /// Determines whether [has maintenance key].
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        protected bool CheckMaintenanceKey(int key)
        {
            if (_mBuildNumber == 0) return false;
            try
            {
                var mPassword = ReadFromFile(_folderAndName + GetKeyNameString(key) +
                                             mLicenseFileExtension);

                if (string.IsNullOrEmpty(mPassword)) return false;
                // The file alone is not enough. The entitlement must still be listed by the
                // licensing service, and the hash must verify against this machine's key string.
                return LicenseKeyExists(key) && BCrypt.Verify(GetKeyString(), mPassword);
            }
            catch (Exception ex)
            {
                // Any exception, such as one from a stored value that is not a valid hash, counts
                // as no key.
                Trace.WriteLine("Exception getting Maintenance-License: " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Does a Maintenance 7.0 license exist, is it in date?
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        /// true if there is an entitlement, otherwise return false
        /// </returns>
        protected bool LicenseKeyExists(int key)
        {
            // True when any entitlement from any source has the given id.
            return Licensing
                .GetAvailableEntitlements()
                .SelectMany(source => source.GetEntitlements())
                .ToList()
                .Select(maintenance => maintenance.GetIdentification().Id == key)
                .Any(p => p);
        }

        /// <summary>
        /// Primary token valid for the active session
        /// </summary>
        protected ILogonToken PrimaryToken
        {
            get { return _primaryToken; }
            set
            {
                // Assigning the same token again does nothing, so the LoggedOff handler is never
                // attached twice.
                if (_primaryToken == value)
                    return;

                // Detach from the old token first, so its later logoff cannot set off a login for
                // a token no longer in use.
                if (_primaryToken != null)
                    _primaryToken.LoggedOff -= PrimaryTokenOnLoggedOff;

                _primaryToken = value;

                // When the current token logs off, OnPrimaryTokenLoggedOff runs; by default it
                // calls Login again.
                if (_primaryToken != null)
                    _primaryToken.LoggedOff += PrimaryTokenOnLoggedOff;
            }
        }

        /// <summary>
        /// Is the license processor valid
        /// </summary>
        public virtual bool IsValid()
        {
            return GxpAccess.TryToLoadDefaultGxPPlugin();
        }

        /// <summary>
        /// Login but hides stuff from the data in the admin screen
        /// </summary>
        public void LoginWithHideList(List<int> enumList)
        {
            TryToLogin();
            // Entries are hidden only while a primary token is held.
            if (PrimaryToken != null)
                SetInvisible(enumList);
        }

        /// <summary>
        /// Tries to Log into Core
        /// </summary>
        public virtual void TryToLogin()
        {
            // Tries the core id first, then the 7.x core backed by maintenance, then backed by
            // priority support. Tokens are kept because one may become primary. If all three fail,
            // PrimaryToken is left unchanged.
            if (LicensingService.TryToLogin((int)CoreEnum, out var token))
            {
                PrimaryToken = token;
                return;
            }

            if (Get7XLicense(false, false)) 
                return;
            
            Get7XLicense(false, true);
        }

        /// <summary>
        /// Logs into the core license
        /// </summary>
        public virtual void Login()
        {
            TryToLogin();
        }

        /// <summary>
        /// Is the core license logged in
        /// </summary>
        public virtual bool IsLoggedIn()
        {
            return PrimaryToken != null && PrimaryToken.IsLoggedIn();
        }

        /// <summary>
        /// Gets the current license/ Entitlement
        /// </summary>
        public virtual IEntitlement GetCurrentEntitlement()
        {
            return PrimaryToken?.GetEntitlement();
        }

        private void PrimaryTokenOnLoggedOff(object sender, EventArgs eventArgs)
        {
            OnPrimaryTokenLoggedOff();
        }

        /// <summary>
        /// Called when the core license logged off
        /// </summary>
        protected virtual void OnPrimaryTokenLoggedOff()
        {
            Login();
        }
    }
}
