namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Identifies operations on Data Acquisition sections
    /// </summary>
    internal enum DataAcquisitionSectionOperation
    {
        ReductionSettingsUpdated,
        SettingsUpdated,
        StartRead,
        StopRead,
        DataReady,
        ReadInfoUpdated
    }
}
