using System;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;

namespace SoftMaxPro.Utilities.NumberFormatting
{
    /// <summary>
    /// Supplies the decimal converter, the one converter backed by a number format of the document
    /// model. The default converter is a decimal one unless a derived factory sets another.
    /// </summary>
    public class BasicNumberToStringConverterFactory : INumberToStringConverterFactory, IDocumentModelNumberToStringConverterFactory
    {
        public BasicNumberToStringConverterFactory()
        {
            DefaultConverterFactory = () => new DecimalNumberToStringConverter(null);
        }

        /// <summary>
        /// Makes a new default converter on each call.
        /// </summary>
        protected Func<INumberToStringConverter> DefaultConverterFactory { get; set; }

        public virtual IEnumerable<INumberToStringConverter> GetAllConverters()
        {
            return GetAllDocumentModelConverters();
        }

        public INumberToStringConverter GetDefaultConverter()
        {
            return DefaultConverterFactory();
        }

        /// <summary>
        /// A converter of an unknown name gives the default converter; the configuration is
        /// copied into the converter found.
        /// </summary>
        public INumberToStringConverter GetConverter(string name, NumberToStringConfiguration configuration)
        {
            INumberToStringConverter converter = GetAllConverters().FirstOrDefault(c => c.Name == name) ?? GetDefaultConverter();
            if (configuration != null)
                converter.Configuration.MakeEquivalentTo(configuration);
            return converter;
        }

        public IEnumerable<IDocumentModelNumberToStringConverter> GetAllDocumentModelConverters()
        {
            return new IDocumentModelNumberToStringConverter[] { new DecimalNumberToStringConverter(null) };
        }

        public IDocumentModelNumberToStringConverter GetConverter(DocumentModelInterface.NumberFormatBase numberFormat)
        {
            var configuration = new NumberToStringConfiguration();
            configuration.UseSignificantFigures = numberFormat.mUseSignificantFigures;
            configuration.SignificantFigures = numberFormat.mNumSignificantFigures;
            configuration.DecimalPlaces = numberFormat.mNumDecimalPlaces;
            return new DecimalNumberToStringConverter(configuration);
        }
    }
}
