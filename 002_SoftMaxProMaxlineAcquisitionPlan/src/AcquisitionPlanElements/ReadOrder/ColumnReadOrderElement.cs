using System.Windows.Media;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    using Properties;
    using ReadOrder = SoftMaxPro.Readers.SettingsModel.ReadOrder;

    /// <summary>
    /// Represents the Column-wise Read order mode: Column X : Wavelengths{w1...wn} : Plates : Wells
    /// </summary>
    public class ColumnReadOrderElement : BaseMaxlineElement, IReadOrderElement
    {
        /// <summary>
        /// This reuses the plate type icon.
        /// </summary>
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Icon_PlateType_Step.png";
        private const string StepText = "Column Order";

        /// <summary>
        /// Static, so the icon is loaded once and shared by every instance.
        /// </summary>
        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);
 
        /// <summary>
        /// Represents the Column-wise Read order mode: Column X : Wavelengths{w1...wn} : Plates : Wells
        /// </summary>
        public ColumnReadOrderElement() : base(ImageSource, Resources.ToolTipAction, StepText, StepText) { }

        /// <summary>
        /// Always ColumnWise; the element carries no per-instance state.
        /// </summary>
        public ReadOrder GetReadOrder()
        {
            return  ReadOrder.Column;
        }
    }
}
