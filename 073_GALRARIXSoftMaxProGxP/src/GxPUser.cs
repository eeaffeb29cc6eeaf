using System;
using System.Collections.Generic;
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.SoftMaxProGxP
{
  /// <summary>
  /// GxPUser class which overrides the User from SoftMaxPro Interface.
  /// </summary>
  public class GxPUser : User
  {
    /// <summary>
    /// Stores the Username
    /// </summary>
    private string mUserName, mProjectName;
    /// <summary>
    /// Stores the User Guid.
    /// </summary>
    private Guid mUserGuid, mProjectGuid;
    /// <summary>
    /// Stores the User Token.
    /// </summary>
    private string mUserToken;    
    /// <summary>
    /// Boolena flag to indicate LDAP User.
    /// </summary>
    private bool mIsLdapUser;

    /// <summary>
    /// Collection Property to hold permissions for SMP Admin
    /// </summary>
    private ICollection<SMPAdminPermissions> mAdminPermissions;
    /// <summary>
    /// Initializes a new instance of the user.
    /// </summary>
    public GxPUser(string userName, Guid userGuid, string userToken, Guid projectGuid, string projectName, bool isldap, ICollection< SMPAdminPermissions> adminPermissions)
    {
      // The collection reference is kept as given, so GetPermissions returns the caller's instance
      // and later changes to it show through this user.
      mUserName = userName;
      mUserGuid = userGuid;
      mUserToken = userToken;
      mProjectGuid = projectGuid;
      mProjectName = projectName;
      mAdminPermissions = adminPermissions;
      // No argument is checked here; null names, tokens or permissions are stored and returned as
      // they are.
      mIsLdapUser = isldap;
    }
    /// <summary>
    /// returns the User name as string.
    /// </summary>
    public override string GetUserName()
    {
      return mUserName;
    }
    /// <summary>
    /// Gets the User Guid.
    /// </summary>
    /// <returns></returns>
    public override Guid GetUserGuid()
    {
      return mUserGuid;
    }
    /// <summary>
    /// Gets the User Token.
    /// </summary>
    /// <returns></returns>
    public override string GetUserToken()
    {
      return mUserToken;
    }
    /// <summary>
    /// Gets the project Guid Of Loggedin user.
    /// </summary>
    /// <returns></returns>
    public override Guid GetProjectGuid()
    {
      return mProjectGuid;
    }
    /// <summary>
    /// Gets the project Name Of Loggedin user.
    /// </summary>
    /// <returns></returns>
    public override string GetProjectName()
    {
      return mProjectName;
    }

    /// <summary>
    /// Gets the Logged in user is an LDAP user or Local SMP user.
    /// </summary>
    /// <returns></returns>
    public override bool GetIsLdapUser()
    {
      return mIsLdapUser;
    }

    /// <summary>
    /// Gets the Logged in user permission for SMP Admin.
    /// </summary>
    /// <returns></returns>
    public override ICollection<SMPAdminPermissions> GetPermissions()
    {
      // May be null when the constructor was given null; callers must check before enumerating.
      return mAdminPermissions;
    }


  }
}
