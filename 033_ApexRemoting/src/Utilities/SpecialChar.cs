/*
 * Framing characters, each given both as a char and as a one-character string. Nak is the
 * printable '!', unlike the control codes around it.
 */
namespace Apex.Remoting.Utilities
{
    public class SpecialChar
    {
        public const char Stx = (char)0x02;
        public const char Etx = (char)0x03;
        public const char Eot = (char)0x04;
        public const char Enq = (char)0x05;
        public const char Acq = (char)0x06;

        public const char Nak = '!';

        public const string StxString = "\x02";
        public const string EtxString = "\x03";
        public const string EotString = "\x04";
        public const string EnqString = "\x05";
        public const string AcqString = "\x06";

        public const string NakString = "!";

        public const string CrLfString = "\r\n";
        public const string CrString = "\r";
    }
}
