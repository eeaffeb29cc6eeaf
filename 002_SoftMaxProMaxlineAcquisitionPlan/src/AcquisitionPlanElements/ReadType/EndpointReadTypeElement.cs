/*
 * Endpoint read type element. It reports the Endpoint read type, builds the child steps that
 * follow it, and creates its settings, which have no editor. The icon is loaded once per class
 * into a static field and passed to the base constructor for every instance.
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
    public class EndpointReadTypeElement : BaseMaxlineElement, IReadTypeElement
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersCommon;component/Resources/Icon_Endpoint.png";
        private const string ElementText = "Endpoint";

        public EndpointReadTypeElement() : base(ImageSource, Resources.ToolTipAction, ElementText, ElementText)
        {
        }

        public SoftMaxPro.ReaderInterface.ReadType GetReadType()
        {
            return SoftMaxPro.ReaderInterface.ReadType.Endpoint;
        }

        /// <summary>
        /// Absorbance mode gives three steps in order: PathCheckStep, SpeedReadStep,
        /// MoreSettingsStep. Every other mode gives only MoreSettingsStep.
        /// </summary>
        public IEnumerable<BaseMaxlineStep> GetChildSteps(IReadModeElement readModeElement)
        {
            var childSteps = new List<BaseMaxlineStep>();

            if (readModeElement.GetReadMode() == SoftMaxPro.ReaderInterface.ReadMode.Absorbance)
            {
                childSteps.Add(new PathCheckStep());
                childSteps.Add(new SpeedReadStep());
            }

            childSteps.Add(new MoreSettingsStep());
            return childSteps;
        }

        /// <summary>
        /// The view model is not used; endpoint settings do not depend on the editor state.
        /// </summary>
        public AcquisitionPlanLib.IStepSettings GetReadTypeStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            return new EndpointStepSettings();
        }

        /// <summary>
        /// As a static readonly field it is set during type initialization, which runs before any
        /// constructor, so base(ImageSource) receives the loaded image.
        /// </summary>
        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);
    }
}
