namespace Apex.Remoting
{
    /// <summary>
    /// contains the comm protocols as has been defined in Proteocol names.config
    /// </summary>
    public enum CommunicationProtocol
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 is not a defined protocol.
        /// </summary>
        ASTM = 1,
        PlainASCII,
        StxEtx,
        AstmSimplified
    }
}
