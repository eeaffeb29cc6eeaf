/*
 * Holds the message text of an error reply from the database service.
 */
namespace GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientResponse
{
    public class ErrorJsonResponse
    {
        public string message { get; set; }
        public ErrorJsonResponse()
        {
        }
    }
}
