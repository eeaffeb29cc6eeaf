using Apex.Extensibility.Interfaces;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MultiModeSettings
{
    /// <summary>
    /// Reader settings of a cartridge read: its measure technique and read type.
    /// </summary>
    public interface ICartridgeMeasureTechSettingsSource
    {
        ReadType GetReadType();
        MeasureTech GetMeasureTech();
        bool IsPmtOpticsInError();
    }
}
