using System;
using System.Collections.Generic;
using GALRARIX.GxPInterface;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    /// <summary>
    /// SessionSummary
    /// </summary>
    public class SessionSummary : ISessionSummary
    {

        #region Private fields
        private readonly string mSessionId;
        private readonly string mUserId;
        private readonly string mUserName;
        private readonly string mLogOnTime;
        private readonly ICollection<GxPAdminPermission> mPermissions;
        private readonly string mPermissionsString;
        private readonly Guid mUserGuid;
        private readonly string mUserToken;
        private readonly Guid mProjectGuid;
        private readonly string mProjectName;
        private readonly bool mIsLdapUser;
        #endregion

        #region Constructor
        /// <summary>
        /// The session id stays the text of an all-zero GUID when no user id is given; any
        /// non-empty user id gets a fresh random GUID per session.
        /// </summary>
        internal SessionSummary(String userId, String userName, ICollection<GxPAdminPermission> permissions, String permissionsString, string logOnTime, Guid userGuid, String userToken, Guid projectGuid, string projectName, bool isLdap)
        {
            Guid sessionID = Guid.Empty;
            mSessionId = sessionID.ToString();

            mUserId = userId;
            mUserName = userName;
            mPermissions = permissions;
            mPermissionsString = permissionsString;
            mLogOnTime = logOnTime;

            // A new session id is drawn on every construction, so two sessions for the same user
            // never share an id.
            if (!String.IsNullOrEmpty(userId))
                mSessionId = Guid.NewGuid().ToString();

            // Database based items.
            mUserGuid = userGuid;
            mUserToken = userToken;
            mProjectGuid = projectGuid;
            mProjectName = projectName;
            mIsLdapUser = isLdap;
        }

        public string GetSessionId()
        {
            return mSessionId;
        }

        public string GetUserId()
        {
            return mUserId;
        }

        /// <summary>
        /// Returns the user id, not the stored user name.
        /// </summary>
        public string GetUserName()
        {
            return mUserId;
        }

        /// <summary>
        /// Returns the permission text passed in; it is not rebuilt from the permission collection,
        /// so the two can differ.
        /// </summary>
        public string GetPermissions()
        {
            return mPermissionsString;
        }

        public string GetLogOnTime()
        {
            return mLogOnTime;
        }

        public bool GetIsLdapUser()
        {
            return mIsLdapUser;
        }

        /// <summary>
        /// Throws if the session was built with a null permission collection.
        /// </summary>
        public bool HasUserPermission(GxPAdminPermission gxpAdminPermission)
        {
            return mPermissions.Contains(gxpAdminPermission);
        }
        #endregion

        /// <summary>
        /// Get user's GUID from the session.
        /// </summary>
        /// A GUID that represents the user loaded in this session.
        /// 
        public Guid GetUserGuid()
        {
            return mUserGuid;
        }

        /// <summary>
        /// Get SMP User Token from the session.
        /// </summary>
        /// A token to use with the web client to identify the user.
        /// 
        public String GetUserToken()
        {
            return mUserToken;
        }

        /// <summary>
        /// Get SMP Project GUID from the session.
        /// </summary>
        /// <returns>GUID of the user's project.</returns>
        /// 
        public Guid GetProjectGuid()
        {
            return mProjectGuid;
        }

        /// <summary>
        /// Get SMP Project Name from the session.
        /// </summary>
        /// <returns>Name of the user's project.</returns>
        /// 
        public String GetProjectName()
        {
            return mProjectName;
        }

        /// <summary>
        /// Get the admin permissions from the session
        /// </summary>
        /// <returns></returns>
        public ICollection<GxPAdminPermission> GetAdminPermissions()
        {
            // Hands out the stored collection itself, so changes by the caller affect this
            // session's permission checks.
            return this.mPermissions;
        }

    }
}
