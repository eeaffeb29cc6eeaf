namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Delegate signature for processing data
    /// </summary>
    public delegate void ProcessDataReceivedHandler();
}
