/*
 * Hands out decimal number converters, either by name or from a document model number format.
 * GetConverter looks the name up in GetAllConverters, which derived classes may override, and
 * falls back to DefaultConverterFactory. A non-null configuration is copied into the converter
 * only when that converter is customizable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;

namespace SoftMaxPro.Utilities.NumberFormatting
{
    /// <summary>
    /// Supplies the plain number to string converters; derived factories add their own to the list
    /// and may replace the default converter.
    /// </summary>
    public class BasicNumberToStringConverterFactory : INumberToStringConverterFactory, IDocumentModelNumberToStringConverterFactory
    {
        public BasicNumberToStringConverterFactory()
        {
            // A Func rather than a stored instance, so each default request gets a new converter
            // and configuring one cannot affect another.
            DefaultConverterFactory = () => new DecimalNumberToStringConverter(null);
        }

        /// <summary>
        /// Makes the converter used when no converter of the asked name exists.
        /// </summary>
        protected Func<INumberToStringConverter> DefaultConverterFactory { get; set; }

        public virtual IEnumerable<INumberToStringConverter> GetAllConverters()
        {
            return GetAllDocumentModelConverters().Cast<INumberToStringConverter>().ToList();
        }

        public IEnumerable<IDocumentModelNumberToStringConverter> GetAllDocumentModelConverters()
        {
            // A new converter on each call, so callers may configure it freely.
            return new List<IDocumentModelNumberToStringConverter> { new DecimalNumberToStringConverter(null) };
        }

        public INumberToStringConverter GetDefaultConverter()
        {
            return DefaultConverterFactory();
        }

        public INumberToStringConverter GetConverter(string name, NumberToStringConfiguration configuration)
        {
            // Names are compared by exact, case-sensitive string equality. An unknown or null
            // name, such as "Scientific" in this base list, yields the default converter.
            INumberToStringConverter converter = GetAllConverters().FirstOrDefault(c => c.Name == name) ?? GetDefaultConverter();
            if (configuration != null && converter.IsCustomizable)
                converter.Configuration.MakeEquivalentTo(configuration);
            return converter;
        }

        public IDocumentModelNumberToStringConverter GetConverter(DocumentModelInterface.NumberFormatBase numberFormat)
        {
            var configuration = new NumberToStringConfiguration();
            // Only one of significant figures or decimal places is copied, and the other stays at
            // the new configuration's default.
            if (numberFormat.mUseSignificantFigures)
            {
                configuration.UseSignificantFigures = true;
                configuration.SignificantFigures = numberFormat.mNumSignificantFigures;
            }
            else
            {
                configuration.DecimalPlaces = numberFormat.mNumDecimalPlaces;
            }
            return new DecimalNumberToStringConverter(configuration);
        }
    }
}
