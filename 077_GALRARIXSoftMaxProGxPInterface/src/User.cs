/*
 * Defines the abstract user that GetLoggedInUser returns, and a NotLoggedInUser whose every
 * accessor yields an empty or false value, shared through the static NOT_LOGGED_IN instance.
 */
namespace GALRARIX.SoftMaxProGxPInterface
{
    using System;
    using System.Collections.Generic;

    public abstract class User
    {
        /// <summary>
        /// Created once in the static initializer of User and shared by all callers;
        /// NotLoggedInUser holds no fields.
        /// </summary>
        public static readonly NotLoggedInUser NOT_LOGGED_IN = new NotLoggedInUser();

        public abstract string GetUserName();

        public abstract Guid GetUserGuid();

        public abstract string GetUserToken();

        public abstract Guid GetProjectGuid();

        public abstract string GetProjectName();

        public abstract bool GetIsLdapUser();

        public abstract ICollection<SMPAdminPermissions> GetPermissions();
    }

    public class NotLoggedInUser : User
    {
        public override string GetUserName()
        {
            return string.Empty;
        }

        public override Guid GetUserGuid()
        {
            return Guid.Empty;
        }

        public override string GetUserToken()
        {
            return string.Empty;
        }

        public override Guid GetProjectGuid()
        {
            return Guid.Empty;
        }

        public override string GetProjectName()
        {
            return string.Empty;
        }

        public override bool GetIsLdapUser()
        {
            return false;
        }

        /// <summary>
        /// Returns a new empty list on each call, so a caller that adds to it changes no other
        /// caller's result; the user has no permissions.
        /// </summary>
        public override ICollection<SMPAdminPermissions> GetPermissions()
        {
            return new List<SMPAdminPermissions>();
        }
    }
}
