namespace GALRARIX.Hw.Communication.PellalinFwProtocol
{
    /// <summary>
    /// Framing characters: every command and reply is wrapped as STX + body + ETX.
    /// </summary>
    public static class ProtocolConstants
    {
        // Start of Transmit
        public const char STX = (char)0x02;
        
        // End of Transmit
        public const char ETX = (char)0x03; 
    }
}
