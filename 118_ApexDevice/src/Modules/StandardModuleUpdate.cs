/*
 * Talks to one instrument unit through "UPDATE" commands. The query form asks for a module's
 * installed version, and the plain form asks the instrument to start an update. NeedsUpdate
 * decides by comparing the reply with the file's version and hardware tag. StartUpdate succeeds
 * only when the reply equals ExpectedReplyOnStart, which subclasses may change.
 */
namespace Apex.Device.Modules
{
    using System;
    using Apex.Extensibility.Interfaces;
    using GALRARIX.CommonComponents.Logging;

    internal class StandardModuleUpdate : IModuleUpdate
    {
        private readonly IDirectCommunication mCommunication;
        private readonly int mUnitType;

        public static IModuleUpdate Generate(int unitType, IDirectCommunication communication)
        {
            return new StandardModuleUpdate(unitType, communication);
        }

        protected StandardModuleUpdate(int unitType, IDirectCommunication communication)
        {
            this.mUnitType = unitType;
            this.mCommunication = communication;
            this.ExpectedReplyOnStart = string.Empty;
        }

        #region IModuleUpdate Members

        public virtual void SetParameters(string parameters)
        {
        }

        public virtual bool NeedsUpdate(int moduleIndex, string fwVersion, string hwVersion)
        {
            string version;
            try
            {
                // "E50" counts as version zero, so any newer file triggers an update. Other "E"
                // replies or "REJECTED" mean no update, and any other reply not starting with "V"
                // also counts as zero. A null reply throws inside the try and returns false.
                version = this.mCommunication.SendSimpleCmd(this.CreateUpdateCommand(true, this.mUnitType, moduleIndex), 5, 5);
                if (version.StartsWith("E50"))
                {
                    version = ModuleVersion.ZeroVersion;
                }
                else if (version.StartsWith("E") || version.Contains("REJECTED"))
                {
                    return false;
                }
                else if (!version.StartsWith("V"))
                {
                    version = ModuleVersion.ZeroVersion;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.Logger.Info("ModuleUpdater: failed to get version - " + e);
                return false;
            }

            // "+" signs are removed and leading spaces trimmed before parsing.
            ModuleVersion moduleVersion =
                new ModuleVersion(version.Replace("+", string.Empty).TrimStart(' '));
            // A hardware tag in the reply must equal the file's hwVersion; a reply without a tag
            // skips this check.
            if ((moduleVersion.AdditionalInfo != null) && hwVersion != moduleVersion.AdditionalInfo)
            {
                return false;
            }

            // An update is needed only when the installed version is strictly older than
            // fwVersion.
            return moduleVersion.CompareTo(new ModuleVersion(fwVersion)) < 0;
        }

        public virtual bool StartUpdate(int moduleIndex)
        {
            string line = this.mCommunication.SendSimpleCmd(this.CreateUpdateCommand(false, this.mUnitType, moduleIndex), 60, 60);
            // With the default empty expectation, only an empty reply confirms the start.
            return line != null && line == 
                    this.ExpectedReplyOnStart;
        }

        protected virtual string CreateUpdateCommand(bool isOnlyChecking, int unitType, int moduleIndex)
        {
            // Example: unit 1, module 2 gives "UPDATE ? 1 2" for the check and "UPDATE 1 2" for
            // the start.
            return string.Format("UPDATE {0}{1} {2}", isOnlyChecking ? "? " : string.Empty, unitType, moduleIndex);
        }

        protected string ExpectedReplyOnStart { get; set; }
        #endregion
    }
}
