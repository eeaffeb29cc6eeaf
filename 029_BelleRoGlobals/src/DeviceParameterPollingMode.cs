namespace BelleRo.Globals
{
    /// <summary>
    /// NeverPoll is zero and so the default polling mode.
    /// </summary>
    public enum DeviceParameterPollingMode
    {
        NeverPoll,          // This parameter should never be polled for current state (polling is suitably application defined)
        ForcePoll,          // This parameter should always be polled for current state
        /// <summary>
        /// Polls only while polling is on for the owning device, unlike ForcePoll.
        /// </summary>
        PollWhenEnabled,    // This parameter should always be polled for current state when polling is enabled for its associated device
    }
}
