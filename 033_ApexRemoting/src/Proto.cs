namespace Apex.Remoting
{
    /// <summary>
    /// Framing characters of the USB STX/ETX protocol: a message is STX, its text, ETX.
    /// </summary>
    internal static class Proto
    {
        public const char STX = '\x02';
        public const char ETX = '\x03';
    }
}
