using BelleRo.Acquisition;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Gives the status text of an illumination row; an empty result leaves the built-in text.
    /// </summary>
    public delegate string StatusTextCallback(AcquisitionState state, DeviceSetting<IlluminationSettingItem> illuminationSetting);
}
