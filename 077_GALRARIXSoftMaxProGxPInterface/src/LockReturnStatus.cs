namespace GALRARIX.SoftMaxProGxPInterface
{
    /// <summary>
    /// Outcome of Lock: the lock finished, the user chose to close, or the user stopped the
    /// instrument.
    /// </summary>
    public enum LockReturnStatus
    {
        Ok,
        UserClose,
        UserStopInstrument,
        // The outcomes the plug-ins (073, 164) return and the main window (063) checks.
        Success, Failure, InInstrumentReadLock, StopInstrument, UnknownError
    }
}
