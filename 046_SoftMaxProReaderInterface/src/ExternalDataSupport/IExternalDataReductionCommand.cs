namespace SoftMaxPro.ReaderInterface.ExternalDataSupport
{
    /// <summary>
    /// A plug-in command, found by the ID of a plate section's external data, that says whether
    /// the data reduction of that external data may be edited.
    /// </summary>
    public interface IExternalDataReductionCommand
    {
        bool CanExecute(IExternalOperationParamVer1 operationParameters);
    }
}
