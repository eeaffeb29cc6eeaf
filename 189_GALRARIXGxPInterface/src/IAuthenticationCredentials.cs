/*
 * Carries the user id and password pair for authentication requests.
 */
namespace GALRARIX.GxPInterface
{
    public interface IAuthenticationCredentials
    {
        string UserId { get; set; }
        string Password { get; set; }
    }
}
