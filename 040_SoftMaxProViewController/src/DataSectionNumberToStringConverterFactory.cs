/*
 * Supplies the number-to-string converters for data sections. It extends the basic factory so that
 * a converter built from the given settings container is both the default and the first entry of
 * the full list.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;
using SoftMaxPro.Utilities.NumberFormatting;
using System.Collections.Generic;

namespace SoftMaxPro.ViewController
{
    public class DataSectionNumberToStringConverterFactory : BasicNumberToStringConverterFactory
    {
        private readonly ISettingsContainer _settingsContainer;

        public DataSectionNumberToStringConverterFactory(ISettingsContainer settingsContainer)
        {
            // Rejects null up front, because both the default factory and GetAllConverters build
            // converters from this container.
            if (settingsContainer == null) throw new System.ArgumentNullException($"{nameof(settingsContainer)}");
            _settingsContainer = settingsContainer;
            // The lambda runs `new` on each call, so every request for the default gets a fresh
            // converter rather than a shared one.
            DefaultConverterFactory = () => new EndPointDefaultNumberToStringConverter(settingsContainer);
        }

        public override IEnumerable<INumberToStringConverter> GetAllConverters()
        {
            List<INumberToStringConverter> converters = new List<INumberToStringConverter>();
            // Added before the base converters so it comes first in the returned list, ahead of
            // everything the base factory supplies.
            converters.Add(new EndPointDefaultNumberToStringConverter(_settingsContainer));
            converters.AddRange(base.GetAllConverters());
            return converters;
        }
    }

}
