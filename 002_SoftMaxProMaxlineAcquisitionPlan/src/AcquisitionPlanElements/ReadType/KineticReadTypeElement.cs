/*
 * Kinetic read type element. It reports the Kinetic read type, builds child steps by read mode,
 * and creates settings that use the editor view model for both the summary and the editor control.
 * The icon is loaded once per class.
 */
using System.Collections.Generic;
using System.Windows.Media;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Properties;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType
{
    internal class KineticReadTypeElement : BaseMaxlineElement, IReadTypeElement
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersCommon;component/Resources/Icon_Kinetic.png";
        private const string ReadTypeText = "Kinetic";

        internal KineticReadTypeElement() : base(ImageSource, Resources.ToolTipAction, ReadTypeText, ReadTypeText)
        {
        }

        public SoftMaxPro.ReaderInterface.ReadType GetReadType()
        {
            return SoftMaxPro.ReaderInterface.ReadType.Kinetic;
        }

        /// <summary>
        /// Absorbance gives SpeedReadStep followed by MoreSettingsStep. Every other mode gives only
        /// MoreSettingsStep. Unlike Endpoint, there is no PathCheckStep.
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
        /// A new settings object is made on every call, and each one looks up its editor control
        /// from the view model.
        /// </summary>
        public AcquisitionPlanLib.IStepSettings GetReadTypeStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            return new KineticReadTypeStepSettings(settingsPaneViewModel);
        }
        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);
    }
}
