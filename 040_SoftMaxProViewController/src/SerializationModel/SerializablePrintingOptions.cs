/*
 * Saves and restores printed page header and footer settings between the header-and-footer view
 * model and its serializable data. These are six flags choosing which items are shown, three
 * custom header text lines, the custom image path and the DPI value. Both methods copy the same
 * eleven values in the same order, with no checks or conversions.
 */
using GALRARIX.Printing;
using SoftMaxPro.DataPersistence;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public static class SerializablePrintingOptions
    {
        /// <summary>
        /// Every field of the data object is written and nothing is checked, so empty header texts
        /// or an empty image path are stored exactly as they are.
        /// </summary>
        internal static void CopyToSerializableProperties(CustomizableHeaderAndFooterViewModel customizableHeaderAndFooterViewModel, SerializablePrintingOptionsData data)
        {
            data.IsExperimentNameToDisplay = customizableHeaderAndFooterViewModel.IsExperimentNameToDisplay;
            data.IsImageToDisplay = customizableHeaderAndFooterViewModel.IsImageToDisplay;
            data.IsFilePathAndNameToDisplay = customizableHeaderAndFooterViewModel.IsFilePathAndNameToDisplay;
            data.IsApplicationNameToDisplay = customizableHeaderAndFooterViewModel.IsApplicationNameToDisplay;
            data.IsDateAndTimeToDisplay = customizableHeaderAndFooterViewModel.IsDateAndTimeToDisplay;
            data.IsPageNumberToDisplay = customizableHeaderAndFooterViewModel.IsPageNumberToDisplay;
            data.PageHeaderTopLeftCustomText = customizableHeaderAndFooterViewModel.PageHeaderTopLeftCustomText;
            data.PageHeaderTopCenterCustomText = customizableHeaderAndFooterViewModel.PageHeaderTopCenterCustomText;
            data.PageHeaderTopCenterSecondLineCustomText = customizableHeaderAndFooterViewModel.PageHeaderTopCenterSecondLineCustomText;
            // Only the image path is stored here, not the image content.
            data.CustomImagePath = customizableHeaderAndFooterViewModel.CustomImagePath;
            data.DPI = customizableHeaderAndFooterViewModel.DPI;
        }

        /// <summary>
        /// Mirror of CopyToSerializableProperties. A field added to one method must also be added
        /// to the other, or it does not survive a save followed by a load.
        /// </summary>
        internal static void CopyFromDeserializedProperties(SerializablePrintingOptionsData data, CustomizableHeaderAndFooterViewModel customizableHeaderAndFooterViewModel)
        {
            customizableHeaderAndFooterViewModel.IsExperimentNameToDisplay = data.IsExperimentNameToDisplay;
            customizableHeaderAndFooterViewModel.IsImageToDisplay = data.IsImageToDisplay;
            customizableHeaderAndFooterViewModel.IsFilePathAndNameToDisplay = data.IsFilePathAndNameToDisplay;
            customizableHeaderAndFooterViewModel.IsApplicationNameToDisplay = data.IsApplicationNameToDisplay;
            customizableHeaderAndFooterViewModel.IsDateAndTimeToDisplay = data.IsDateAndTimeToDisplay;
            customizableHeaderAndFooterViewModel.IsPageNumberToDisplay = data.IsPageNumberToDisplay;
            customizableHeaderAndFooterViewModel.PageHeaderTopLeftCustomText = data.PageHeaderTopLeftCustomText;
            customizableHeaderAndFooterViewModel.PageHeaderTopCenterCustomText = data.PageHeaderTopCenterCustomText;
            customizableHeaderAndFooterViewModel.PageHeaderTopCenterSecondLineCustomText = data.PageHeaderTopCenterSecondLineCustomText;
            customizableHeaderAndFooterViewModel.CustomImagePath = data.CustomImagePath;
            // DPI is passed through as stored, without any range check.
            customizableHeaderAndFooterViewModel.DPI = data.DPI;
        }
    }
}
