/*
 * Immutable login-verification result holding a success flag and an error message, both set only
 * by its constructor.
 */
namespace GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientReturn
{
    public class GxPVerifyLogin
    {
        public GxPVerifyLogin(bool success, string errorMessage)
        {
            Success = success;
            ErrorMessage = errorMessage;
        }

        public bool Success { get; }
        public string ErrorMessage { get; }
    }
}
