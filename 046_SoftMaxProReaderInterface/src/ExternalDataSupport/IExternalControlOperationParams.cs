namespace SoftMaxPro.ReaderInterface.ExternalDataSupport
{
    /// <summary>
    /// What an external data control is handed for an operation: the control, the data, the
    /// plate details and the control's serialized configuration.
    /// </summary>
    public interface IExternalControlOperationParams
    {
        IExternalDataControl Control { get; }

        string SerializedConfig { get; }

        IExternalData ExternalData { get; }

        IPlateInfo PlateInfo { get; }
    }
}
