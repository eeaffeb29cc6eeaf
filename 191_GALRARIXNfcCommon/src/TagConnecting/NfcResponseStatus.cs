namespace GALRARIX.Nfc.Common.TagConnecting
{
	// Indicates the problem of NFC Terminal
    public enum NfcResponseStatus
    {
        Bu = 0,
        Ok = 1,
        Ip = 2,
        Pe = 3,
        Nt = 4,
        // names used by the Gimli NFC code for the same replies: Bu no reply in time, Ip error,
        // Pe empty (cleared) tag, Nt no tag
        RESP_OK = Ok,
        RESP_TOO_LESS_TIME = Bu,
        RESP_ERROR = Ip,
        RESP_TAG_CLEARED = Pe,
        RESP_NO_TAG = Nt,
        NfcTagStatusOk = Ok,
        NfcTagStatusReadingError = Bu,
        NfcTagStatusWrongFormat = Ip,
        NfcTagStatusNotReadable = Pe,
        NfcTagStatusNoTag = Nt
    }
}
