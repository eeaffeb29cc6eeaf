using SoftMaxPro.ReadersCommon.Interfaces;

namespace SoftMaxPro.ReadersSpecLSettings.Interface
{
    /// <summary>
    /// Aperture, dark adapt and barcode options of a read ("more settings" pane).
    /// </summary>
    public interface IMoreSettings : IDarkAdaptSettings, IBarcodeAction
    {
        bool IsApertureAvailable { get; set; }
        ApertureType Aperture { get; set; }
        double DarkAdaptDelayInMinutes { get; set; }
    }
}
