using System.Collections.Generic;
using GALRARIX.CommonComponents.PlateUtility;

namespace SoftMaxPro.ReaderInterface.ExternalDataSupport
{
    /// <summary>
    /// The operations a reader offers on the external data of a plate.
    /// </summary>
    public interface IExternalOperations
    {
        IEnumerable<IExternalOperationCommand> AvailableOperations { get; }
    }

    /// <summary>
    /// One operation on external data.
    /// </summary>
    public interface IExternalOperationCommand
    {
        string OperationID { get; }
        string Name { get; }
        string Description { get; }
        void Execute(IExternalOperationParam operationParams);
    }

    /// <summary>
    /// The plate an operation works on.
    /// </summary>
    public interface IExternalOperationParam
    {
        IPlateInfo PlateInfo { get; }
    }

    /// <summary>
    /// The plate, its external data, the wells and the saved parameters an operation works on.
    /// </summary>
    public interface IExternalOperationParamVer1 : IExternalOperationParam
    {
        IPlateInfo PlateInfo { get; }
        IExternalData GetExternalData();
        IEnumerable<RowColumnBase> GetWells();
        string SerializedParameters { get; }
    }
}
