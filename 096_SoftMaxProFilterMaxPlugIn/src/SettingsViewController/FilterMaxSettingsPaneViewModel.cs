using Apex.Device.Methods;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.FilterMaxPlugIn.SettingsViewController
{
    /// <summary>
    /// Settings pane of the FilterMax settings window: the Maxline pane over FilterMax settings,
    /// with what the FilterMax pages ask of the connected reader.
    /// </summary>
    public class FilterMaxSettingsPaneViewModel : MaxlineSettingsPaneViewModel
    {
        private readonly FilterMaxReaderModel mReaderModel;

        public FilterMaxSettingsPaneViewModel(FilterMaxSettings settings, FilterMaxReaderModel readerModel)
            : base(settings)
        {
            mReaderModel = readerModel;
        }

        /// <summary>True when a real (not simulated) reader is behind the model.</summary>
        public bool IsReaderReal => !mReaderModel.IsSimulated;

        /// <summary>ID of the excitation slider in the device, "0" when none.</summary>
        public string InsertedExSlide => mReaderModel.FilterMax.GetCurrentDeviceSliders()[0].ToString();

        /// <summary>ID of the emission slider in the device, "0" when none.</summary>
        public string InsertedEmSlide => mReaderModel.FilterMax.GetCurrentDeviceSliders()[1].ToString();

        /// <summary>
        /// Keeps path check selected only while the chosen detect method supports it, then
        /// refreshes the summary.
        /// </summary>
        public void SetPathCheckOption()
        {
            var pathCheck = ((FilterMaxSettings)Settings).DetectMethod as IPathCheck;
            if (Settings.PathCheckSettings != null)
                Settings.PathCheckSettings.IsPathCheckSelected &= pathCheck != null && pathCheck.SupportPathCheck;
            RefreshSettingsSummary();
        }
    }
}
