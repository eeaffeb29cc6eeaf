/*
 * Connector contract: send a command, poll IsResultReady, then map Result to a status; also
 * releases the device and leaves the server.
 */
namespace GALRARIX.Nfc.Common.TagConnecting
{
	// Interface for connecting all instruments
    public interface ITagConnector
    {
        string Result { get; set; }

        void SendCommand(string cmd);
        void ReleaseDevice();
        void ServerExit();

        bool IsResultReady { get; set; }

        StrTagManipulator.MapResponseToStatusCodeData MapResponseToStatusCode();

        NfcResponseStatus Status { get; set; }
    }
}
