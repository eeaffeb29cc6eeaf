/*
 * Builds the two read-mode buttons of an imaging cartridge. Both getters go through one factory,
 * so the buttons differ only in read mode and resource text, and selecting either one raises the
 * pane's OnReadModeSelected handler.
 */
using Apex.Extensibility.Interfaces;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    /// <summary>
    /// The two read-mode buttons an imaging cartridge offers: imaging and image re-analysis.
    /// </summary>
    public partial class LMBSettingsPaneViewModel
    {
        private ParadigmReadModeObject GetImagingReadObject()
        {
            return CreateImagingReadModeObject(ReadMode.Imaging, Resources.ImagingReadMode);
        }

        private ParadigmReadModeObject GetImageAnalysisReadObject()
        {
            return CreateImagingReadModeObject(ReadMode.ImageAnalysis, Resources.ImagingReanalysisMode);
        }

        /// <summary>
        /// One name serves as label, image text and tool tip alike, and both modes carry
        /// white-light imaging as their method.
        /// </summary>
        private ParadigmReadModeObject CreateImagingReadModeObject(ReadMode readMode, string name)
        {
            return new ParadigmReadModeObject
            {
                Method = MeasureTech.WhiteLightImaging,
                Name = name,
                ReadMode = readMode,
                ImageText = name,
                ToolTipString = name,
                SelectedEvent = OnReadModeSelected
            };
        }
    }
}
