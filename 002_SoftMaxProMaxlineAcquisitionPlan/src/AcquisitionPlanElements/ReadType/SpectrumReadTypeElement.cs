/*
 * Spectrum read type element. It reports the Spectrum read type, builds child steps by read mode,
 * and creates settings that have no editor control. The icon is loaded once per class into a
 * static field that is set before any instance is built.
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
    internal class SpectrumReadTypeElement : BaseMaxlineElement, IReadTypeElement
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersCommon;component/Resources/Icon_Spectrum.png";
        private const string ElementText = "Spectrum";

        internal SpectrumReadTypeElement() : base(ImageSource, Resources.ToolTipAction, ElementText, ElementText)
        {
        }

        public SoftMaxPro.ReaderInterface.ReadType GetReadType()
        {
            return SoftMaxPro.ReaderInterface.ReadType.Spectrum;
        }

        /// <summary>
        /// Absorbance gives SpeedReadStep followed by MoreSettingsStep. Every other mode gives only
        /// MoreSettingsStep.
        /// </summary>
        public IEnumerable<BaseMaxlineStep> GetChildSteps(IReadModeElement readModeElement)
        {
            var childSteps = new List<BaseMaxlineStep>();

            if (readModeElement.GetReadMode() == SoftMaxPro.ReaderInterface.ReadMode.Absorbance)
            {
                childSteps.Add(new SpeedReadStep());
            }

            childSteps.Add(new MoreSettingsStep());
            return childSteps;
        }

        /// <summary>
        /// The view model is not used, and a new settings object is returned on each call.
        /// </summary>
        public IStepSettings GetReadTypeStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            return new SpectrumStepSettings();
        }

        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);
    }
}
