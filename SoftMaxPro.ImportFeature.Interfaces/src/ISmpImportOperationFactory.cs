using GALRARIX.Import.Interfaces;
using SoftMaxPro.Services.Notification;

namespace SoftMaxPro.ImportFeature.Interfaces
{
    /// <summary>
    /// Creates import operations and hands out the controller and user interaction they share.
    /// </summary>
    public interface ISmpImportOperationFactory
    {
        ISmpImportOperation CreateSmpImportOperation(IImportDataSource importDataSource);

        IImportOperationController GetSmpImportOperationController();

        IUserInteractivity GetUserInteractivity();
    }
}
