/*
 * Queries plate presence, height and barcode, hands out injector operations, and checks or closes
 * the cartridge drawer.
 */
namespace SoftMaxPro.ParadigmPlugIn
{
    public interface IMaintenanceOperations
    {
        bool IsPlateInserted();
        double GetMeasuredPlateHeight();
        string GetPlateBarcode();

        IInjectorOperations GetInjectorOperations();

        bool IsCartridgeDrawerClosed();
        void CloseCartridgeDrawer();
    }
}
