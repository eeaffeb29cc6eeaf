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
        UserStopInstrument
    }
}
