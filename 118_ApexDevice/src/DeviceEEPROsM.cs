/*
 * Declares three EEPROM kinds and a parameterless callback delegate.
 */
namespace Apex.Device
{
    public enum EEPROMTypes { Device, Pic, Cartridge }

    public delegate void CallMethod();
}
