namespace SoftMaxPro.ViewController
{
    /// <summary>Kinds of errors of the TCP connection.</summary>
    public enum ErrorKind
    {
        NoError,
        TCPServerStart,
        TCPServerStop,
        TCPServerListenForClients,
        TCPConnectionProcessConnection,
        TCPConnectionSendData
    }
}
