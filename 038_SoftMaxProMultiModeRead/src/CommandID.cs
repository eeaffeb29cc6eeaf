namespace SoftMaxPro.MultiModeRead
{
    /// <summary>
    /// Instrument commands sent as plain text; the value is passed as the command's estimated time.
    /// </summary>
    internal enum CommandID
    {
        BootloaderVersionRequest = 1,
        Reset = 2
    }
}
