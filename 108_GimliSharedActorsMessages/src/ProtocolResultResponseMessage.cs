/*
 * Response that returns a document as a JSON-formatted string.
 */
namespace Gimli.Shared.Actors.Messages
{
    [System.Serializable]
    public class ProtocolResultResponseMessage : GimliResponse
    {
        public string JsonFormattedDocument { get; set; }
    }
}
