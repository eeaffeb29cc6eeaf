using System.Collections.Generic;

namespace SoftMaxPro.Utilities.NumberFormatting
{
    /// <summary>
    /// Supplies the number to string converters backed by number formats of the document model.
    /// </summary>
    public interface IDocumentModelNumberToStringConverterFactory
    {
        IEnumerable<IDocumentModelNumberToStringConverter> GetAllDocumentModelConverters();

        /// <summary>
        /// Gets the converter matching the given number format of the document model.
        /// </summary>
        IDocumentModelNumberToStringConverter GetConverter(DocumentModelInterface.NumberFormatBase numberFormat);
    }
}
