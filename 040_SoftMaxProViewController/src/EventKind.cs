/*
 * Covers a connection's lifecycle from added through opened and closing to removed, plus messages
 * and errors.
 */
namespace SoftMaxPro.ViewController
{
    /// <summary>Kinds of connection events.</summary>
    public enum EventKind
    {
        ConnectionAdded,
        ConnectionRemoved,
        ConnectionOpened,
        ConnectionWillClose,
        MessageReceived,
        ErrorOccurred
    }
}
