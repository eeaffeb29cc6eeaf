/*
 * Whether high-speed acquisition streams images to RAM or saves while acquiring.
 */
namespace BelleRo.Globals
{
    public enum HighSpeedAcquisitionImageSavingMode
    {
        StreamToRAM,
        SaveWhileAcquiring,
    }
}
