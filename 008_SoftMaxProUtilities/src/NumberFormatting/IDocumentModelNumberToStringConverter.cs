using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;

namespace SoftMaxPro.Utilities.NumberFormatting
{
    /// <summary>
    /// A number to string converter backed by a number format of the document model.
    /// </summary>
    public interface IDocumentModelNumberToStringConverter : INumberToStringConverter
    {
        DocumentModelInterface.NumberFormatBase GetRepresentativeNumberFormat();
    }
}
