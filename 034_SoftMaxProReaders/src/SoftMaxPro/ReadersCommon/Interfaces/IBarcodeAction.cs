/*
 * Holds flags for whether a barcode is available and how it is added to section names or file
 * names.
 */
namespace SoftMaxPro.ReadersCommon.Interfaces
{
    public interface IBarcodeAction
    {
        bool IsBarcodeAvailable { get; set; }

        bool AppendBarcodeToSectionName { get; set; }

        bool BarcodeFileNameOptionSelected { get; set; }

        bool AppendBarcodeToFileName { get; set; }

        bool ReplaceFilenameWithBarcode { get; set; }
    }
}
