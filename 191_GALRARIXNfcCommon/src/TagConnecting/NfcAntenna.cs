namespace GALRARIX.Nfc.Common.TagConnecting
{
	// indicates the different NFC antennas
    public enum NfcAntenna
    {
        A = 0,
        B = 1,
        C = 2,
        // names used by the Gimli NFC code: the touch antenna A and the slide antennas B and C
        AntennaNone = A,
        AntennaA = B,
        AntennaB = C,
        SLIDE_3 = A,
        SLIDE_1 = B,
        SLIDE_2 = C
    }
}
