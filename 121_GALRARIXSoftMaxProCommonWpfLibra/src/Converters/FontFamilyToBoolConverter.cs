using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary.Converters
{
    /// <summary>
    /// Keeps a font family name only if it is an installed system font
    /// </summary>
    [ValueConversion(typeof(string), typeof(bool))]
    public class FontFamilyToBoolConverter : IValueConverter
    {
        #region Fields

        /// <summary>
        /// The original font name
        /// </summary>
        private string mOriginalFontName;

        #endregion Fields

        #region private methods

        /// <summary>
        /// validate and convert the value in compared of fontfamily
        /// </summary>
        /// <param name="value">Font Family</param>
        /// <returns>The last valid font name</returns>
        private object ValidateFontFamily(object value)
        {
            //find the font family available in the list and assign the value else return the original font.
            if ((value != null) && (Fonts.SystemFontFamilies.Any(fontFamily => fontFamily.Source == value.ToString())))
            {
                // The name is stored only if it exactly and case-sensitively matches the Source of
                // an installed font family.
                mOriginalFontName = value.ToString();
            }

            // Any unknown or null name returns the last valid name seen by this converter
            // instance, or null if none has been seen yet; this means a shared instance carries
            // state across all of its bindings.
            return mOriginalFontName;
        }

        #endregion private methods

        #region IValueConverter Members

        /// <summary>
        /// Validate the font family name.
        /// </summary>
        /// <param name="value">Font family.</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture Info</param>
        /// <returns>The last valid font name</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ValidateFontFamily(value);
        }

        /// <summary>
        /// Validate the font family name.
        /// </summary>
        /// <param name="value">Font family</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture Info</param>
        /// <returns>The last valid font name</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ValidateFontFamily(value);
        }

        #endregion
    }
}
