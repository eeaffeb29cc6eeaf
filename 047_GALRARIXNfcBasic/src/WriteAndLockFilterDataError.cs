/*
 * Result codes for writing and locking filter data; zero, NoError, is also the default value.
 */
namespace GALRARIX.Nfc.Basic {

    public enum WriteAndLockFilterDataError {
        NoError = 0,
        WriteError = 1,
        CheckError = 2,
        LockError = 3,
        LockedErrorOnWriting = 4,
        LockedErrorOnLocking = 5,
        UnknownFilterOnLocking = 6,
    }

}
