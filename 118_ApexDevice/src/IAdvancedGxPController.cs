/*
 * Declares a cartridge-change callback and a lock-state query interface.
 */
namespace Apex.Device
{
    public delegate void CartridgeChangedEventHandler(Apex.Device.Cartridges.Cartridge c);

    public interface IAdvancedGxPController
    {
        bool IsLocked { get; }
    }
}
