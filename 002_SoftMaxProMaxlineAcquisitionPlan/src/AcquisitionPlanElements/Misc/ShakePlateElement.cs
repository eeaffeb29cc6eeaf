using System.Windows.Media;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Properties;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc
{
    /// <summary>
    ///     Represents the Shake Plate and Implements <see cref="BaseMaxlineElement" /> and <see cref="IAcquisitionPlanElement" />
    /// </summary>
    public class ShakePlateElement : BaseMaxlineElement
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Icon_Shake.png";
        private const string StepText = "Shake Plate";
        /// <summary>
        /// Loaded once and shared by every instance of the element.
        /// </summary>
        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);

        /// <summary>
        ///     Constructor for the <see cref="ShakePlateElement" /> class that uses some default description text and images.
        /// </summary>
        public ShakePlateElement() : base(ImageSource, Resources.ToolTipAction, StepText, StepText)
        {
        }
    }
}
