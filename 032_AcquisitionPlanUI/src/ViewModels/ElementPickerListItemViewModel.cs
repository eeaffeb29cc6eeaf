/*
 * Immutable display data for one entry in the floating element picker: the step it represents, its
 * label and three icons, all fixed at construction.
 */
using System.Windows.Media;
using AcquisitionPlanLib;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace AcquisitionPlanUI.ViewModels
{
    /// <summary>
    /// Represents an IAcquisitionPlanStep for an element selection in list
    /// </summary>
    public class ElementPickerListItemViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Values are stored exactly as the picker args supply them, and none of them is checked
        /// for null.
        /// </summary>
        public ElementPickerListItemViewModel(IAcquisitionPlanStep step, string foregroundText, ImageSource majorIcon, ImageSource minorIconForeground, ImageSource minorIconBackground)
        {
            Step = step;
            MinorIconBackground = minorIconBackground;
            MajorIcon = majorIcon;
            ForegroundText = foregroundText;
            MinorIconForeground = minorIconForeground;
        }

        public IAcquisitionPlanStep Step { get; private set; }

        public ImageSource MinorIconBackground { get; private set; }

        public ImageSource MinorIconForeground { get; private set; }

        public ImageSource MajorIcon { get; private set; }

        public string ForegroundText { get; private set; }
    }
}
