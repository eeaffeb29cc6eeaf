/*
 * Plate settings extended with a read type and a read mode, both of which can be read and set.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public interface ISpectraMaxLSettings : ISettingsWithPlate
    {
         ReadTypeSpecL ReadTypeSpecL { get; set; }
         ReadModeSpecL ReadModeSpecL { get; set; }
    }
}
