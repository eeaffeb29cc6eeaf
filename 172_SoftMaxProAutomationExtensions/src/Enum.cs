/*
 * Enumerations for a reader drawer's open state and an instrument's operating status.
 */
namespace SoftMaxPro.AutomationExtensions;

public enum SMPDrawerStatus
{
    Open,
    Closed,
}

public enum SMPInstrumentStatus
{
    Idle,
    Initializing,
    Busy,
    Stopping,
    Error,
    Timeout,
    Offline,
}
