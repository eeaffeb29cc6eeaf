namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// The values a native message box returns for the button that closed it (IDOK to IDNO).
    /// </summary>
    internal enum MBReturn
    {
        OK = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7
    }
}
