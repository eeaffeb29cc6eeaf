namespace GALRARIX.GxPInterface
{
    /// <summary>
    /// User id and password given at log-on.
    /// </summary>
    public interface ILogOnCredentials : IAuthenticationCredentials
    {
    }
}
