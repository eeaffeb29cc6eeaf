using System;

using GALRARIX.Utilities;

namespace GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting
{
    /// <summary>
    /// Conversion from number to string.
    /// </summary>
    public interface INumberToStringConverter : IEquatable<INumberToStringConverter>
    {
        /// <summary>
        /// Human readable descriptive name for the converter.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Human readable descriptive name for the converter.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Returns the formatted value of the parsed value.
        /// </summary>
        /// <param name="value">Raw value.</param>
        /// <returns>Formatted value.</returns>
        string Convert(double value);

        /// <summary>
        /// Flag telling if the converter is configurable - i.e. its attribute can be changed.
        /// </summary>
        bool IsCustomizable { get; }

        /// <summary>
        /// Configuration of the formatting.
        /// </summary>
        NumberToStringConfiguration Configuration { get; }
    }
}
