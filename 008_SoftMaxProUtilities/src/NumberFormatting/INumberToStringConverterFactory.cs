using System.Collections.Generic;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;

namespace SoftMaxPro.Utilities.NumberFormatting
{
    /// <summary>
    /// Supplies the number to string converters a user can choose from.
    /// </summary>
    public interface INumberToStringConverterFactory
    {
        IEnumerable<INumberToStringConverter> GetAllConverters();

        INumberToStringConverter GetDefaultConverter();

        /// <summary>
        /// Gets the converter of the given name, set up with the given configuration.
        /// </summary>
        INumberToStringConverter GetConverter(string name, NumberToStringConfiguration configuration);
    }
}
