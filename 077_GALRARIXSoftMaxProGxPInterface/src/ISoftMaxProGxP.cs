namespace GALRARIX.SoftMaxProGxPInterface
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using GALRARIX.GuiAccessor;
    using GALRARIX.GuiAccessorInterface;

    /// <summary>
    /// Methods expected from plugin assemblies with GxP enabled. Typically that would be SoftMaxProGxP/SafeCell assemblies.
    /// </summary>
    public interface ISoftMaxProGxP
    {
        bool GuestLogonSupport { get; }

        object PrintStatements();
            
        /// <summary>
        /// Each tuple holds a user Guid and two strings whose meaning the signature does not name.
        /// </summary>
        List<Tuple<System.Guid, string, string>> GetUserNames();

        IPluginAssemblyInformation GetPluginInformation { get; }

        // Functions to be executed on the SMP GxP interface so that the SMP Client app can execute them.
        void SetStatementData(Collection<ISoftMaxProStatement> softMaxProStatements);

        IEnumerable<ISoftMaxProStatement> GetSoftMaxProStatementData();

        //AuditTrail
        void SetSoftMaxProAuditKey(string auditKey);

        /// <summary>
        /// Returns an int count or status; the audit rows are string arrays keyed by the audit key
        /// and document key.
        /// </summary>
        int ImportAuditTrail(string key, List<string[]> auditList, string documentKey);

        bool AddAuditTrail(string key, string[] auditData, string documentKey);

        void DisplayAuditTrail(string auditKey, string header);

        void FlushAuditData();

        string SelectedAuditKey { get; set; }

        /// <summary>
        /// The out array receives candidate row positions for page breaks alongside the printable
        /// object.
        /// </summary>
        object PrintAuditTrail(out double[] pageBreakRowCandidates);

        void SetAuditTrailPrintLocked(bool locked);

        bool IsAuditTrailPrintLocked();

        bool IsDocumentSigned();

        void DocumentSigned(bool isDocumentSigned);

        void DocumentIsLocked(bool isLocked);

        bool IsStatementLocked();

        void StatementLocked(bool isStatementLocked);

        bool IsStatementPrintLocked();

        void StatementPrintLocked(bool isStatementPrintLocked);

        event EventHandler OnSoftMaxProGxPDataModified;

        event EventHandler OnSoftMaxProGxPStatementSigned;

        event EventHandler<NetworkEventArgs> OnNetworkChangeEventHandler;

        //SoftMaxProGxP
        string PluginName { get; }

        bool HasGxPMenu { get; }

        /// <summary>
        /// Use the EnumExtension helpers to classify this state instead of comparing against single
        /// values.
        /// </summary>
        ConnectionState OnlineState { get; }

        bool IsFileOverWriteAllowed();

        string GetProtocolFileExtension();

        string GetProtocolAndDataFileExtension();

        int GetIdleTimeout();

        System.Collections.Generic.Dictionary<string, string> GetFilterEntriesForOpen(string smpCurrentVersion);

        System.Collections.Generic.Dictionary<string, string> GetFilterEntriesForSave();

        string ApplicationSubTitle { get; }

        string GetSplashScreenPage { get; }

        IGuiAccessor GetGuiAccessor(string name);

        void SuppressDisplays(bool suppress);

        string GetSessionId();

        // set the current SessionId. If it already exists don't need to set it.
        void SetSessionId(string id);

        bool StartupLogOn();

        void DisplayUserAccountInformation();

        void DisplayStatements();

        void ChangePassword(string sessionId);

        /// <summary>
        /// The argument is a flags value; combining several flags makes the check depend on how the
        /// implementation tests them.
        /// </summary>
        bool HasUserPermission(SMPAdminPermissions userPermission);

        // returns true if the user has logged on again
        bool LogOff(string sessionId, bool automaticLogOff);

        // returns true if the user has logged on again
        bool LogOnAfterLogOff();

        /// <summary>
        /// The instrument-read flag lets the result report UserStopInstrument as well as Ok or
        /// UserClose.
        /// </summary>
        LockReturnStatus Lock(bool instrumentReadInProgress);

        /// <summary>
        /// Returns a User; a logged-out session may be represented by User.NOT_LOGGED_IN.
        /// </summary>
        User GetLoggedInUser(string sessionId);
    }
}
