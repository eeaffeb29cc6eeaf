using System.Security.Permissions;

namespace GALRARIX.SoftMaxProGxP
{  
  /// <summary>
  /// Stores the Credentials to be used to Change User Passwords.
  /// </summary>
  public class ChangePasswordCredentials : GxPInterface.IChangePasswordCredentials
  {
    /// <summary>
    /// Gets or sets the user identifier.
    /// </summary>
    /// <value>
    /// The user identifier.
    /// </value>
    public string UserId { get; set; }
    /// <summary>
    /// Gets or sets the password.
    /// </summary>
    /// <value>
    /// The password.
    /// </value>
    public string Password { get; set; }
    /// <summary>
    /// Gets or sets the new password.
    /// </summary>
    /// <value>
    /// The new password.
    /// </value>
    public string NewPassword { get; set; }
  }
}
