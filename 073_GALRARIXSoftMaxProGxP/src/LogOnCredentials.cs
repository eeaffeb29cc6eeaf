/*
 * Holds a user id and password pair as settable properties for ILogOnCredentials.
 */
using GALRARIX.GxPInterface;

namespace GALRARIX.SoftMaxProGxP
{
    public class LogOnCredentials : ILogOnCredentials
    {
        public string UserId { get; set; }
        public string Password { get; set; }
    }
}
