/*
 * Extends the credential pair with the new password for a change.
 */
namespace GALRARIX.GxPInterface
{
    public interface IChangePasswordCredentials : IAuthenticationCredentials
    {
        string NewPassword { get; set; }
    }
}
