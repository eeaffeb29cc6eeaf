namespace GALRARIX.Nfc.Common.TagConnecting
{
	// indicates the different NFC antennas
    public enum NfcAntenna
    {
        A = 0,
        B = 1,
        C = 2
    }
}
