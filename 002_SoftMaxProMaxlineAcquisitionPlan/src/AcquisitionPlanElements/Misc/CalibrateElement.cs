/*
 * A toolbox element for a calibration action, built from a shared icon, the action tooltip
 * resource and fixed text, with nothing added to the base element.
 */
using System.Windows.Media;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using Resources = SoftMaxPro.MaxlineAcquisitionPlanManager.Properties.Resources;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc
{
    public class CalibrateElement : BaseMaxlineElement
    {
        private const string ImageResourceName = @"pack://application:,,,/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Calibration.png";
        private const string StepText = "Calibrate";

        /// <summary>
        /// Static, so the icon is loaded once and shared by every instance.
        /// </summary>
        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);

        /// <summary>
        /// The same literal is passed for both text arguments of the base element.
        /// </summary>
        public CalibrateElement() : base(ImageSource, Resources.ToolTipAction, "Calibrate", "Calibrate")
        {
        }
    }
}
