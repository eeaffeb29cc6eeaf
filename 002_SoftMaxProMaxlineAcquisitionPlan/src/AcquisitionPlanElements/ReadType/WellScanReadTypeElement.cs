/*
 * WellScan read type element. It reports the WellScan read type, always has a single
 * MoreSettingsStep child, and creates settings tied to the editor view model. The icon is loaded
 * once per class into a static field.
 */
using System.Collections.Generic;
using System.Windows.Media;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Properties;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsViewController;
using AcquisitionPlanLib;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType
{
    internal class WellScanReadTypeElement : BaseMaxlineElement, IReadTypeElement
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersCommon;component/Resources/Icon_WellScan.png";
        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);
        private const string ElementText = "WellScan";

        internal WellScanReadTypeElement() : base(ImageSource, Resources.ToolTipAction, ElementText, ElementText)
        {
        }

        public SoftMaxPro.ReaderInterface.ReadType GetReadType()
        {
            return SoftMaxPro.ReaderInterface.ReadType.WellScan;
        }

        /// <summary>
        /// The read mode is ignored: every mode gets exactly one MoreSettingsStep.
        /// </summary>
        public IEnumerable<BaseMaxlineStep> GetChildSteps(IReadModeElement readModeElement)
        {
            return new List<BaseMaxlineStep> {new MoreSettingsStep()};
        }

        /// <summary>
        /// The view model is passed on so that the settings can build their summary and their
        /// editor control from it.
        /// </summary>
        public IStepSettings GetReadTypeStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            return new WellScanReadTypeStepSettings(settingsPaneViewModel);
        }
    }
}
