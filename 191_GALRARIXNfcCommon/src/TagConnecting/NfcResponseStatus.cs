namespace GALRARIX.Nfc.Common.TagConnecting
{
	// Indicates the problem of NFC Terminal
    public enum NfcResponseStatus
    {
        Bu = 0,
        Ok = 1,
        Ip = 2,
        Pe = 3,
        Nt = 4
    }
}
