/*
 * Builds WPF settings views: a standard view from a pane view model and an acquisition view from
 * settings. Availability flags are exposed alongside and refreshed by either
 * UpdateViewAvailability overload, one from whole settings and one from a cartridge and read type.
 */
using System.Windows.Controls;

namespace SoftMaxPro.ParadigmPlugIn.SettingsViewController
{
    public interface ISettingsViewFactory
    {
        bool SupportsViewToggle { get; }

        bool IsStandardViewAvailable { get; }
        UserControl CreateStandardView(ParadigmSettingsPaneViewModel paneViewModel);

        bool IsAcquisitionViewAvailable { get; }
        UserControl CreateAcquisitionView(IParadigmSettings settings);

        void UpdateViewAvailability(IParadigmSettings settings);
        void UpdateViewAvailability(CartridgeTypeObject selectedCartridge, SoftMaxPro.ReaderInterface.ReadType readType);

        /// <summary>
        /// Tells which of the two views is shown first.
        /// </summary>
        bool IsAcquisitionViewDefault { get; }
    }
}
