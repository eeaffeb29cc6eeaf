namespace SoftMaxPro.ReaderInterface.ExternalDataSupport
{
    /// <summary>
    /// A plug-in operation that shows the display options of external data and keeps the
    /// configuration the user chose.
    /// </summary>
    public interface IDisplayOptionsContorolOperation
    {
        IExternalOperationCommand OperationInfo { get; }

        string SerializedConfig { get; }

        void Execute(IExternalControlOperationParams operationParams);
    }
}
