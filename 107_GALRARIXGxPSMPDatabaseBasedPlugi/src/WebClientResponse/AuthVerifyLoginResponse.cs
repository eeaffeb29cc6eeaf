/*
 * Carries the outcome of a login verification request: a success flag, a password-change flag,
 * contact text, and error details as a message plus two integer codes.
 */
using GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientReturn;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientResponse
{
    /// <summary>
    /// AuthVerifyLogin response from Database
    /// </summary>
    public class AuthVerifyLoginResponse
    {
        public bool Success { get; set; }
        public bool PasswordChangeRequired { get; set; }
        public string ContactInfo { get; set; }
        /// <summary>
        /// The codes stay plain integers, and nothing in this class maps them to named values.
        /// </summary>
        public int LoginErrorType { get; set; }
        public int ErrorReason { get; set; }
        public string ErrorMessage { get; set; }
        public AuthVerifyLoginResponse()
        {
        }
    }
}
