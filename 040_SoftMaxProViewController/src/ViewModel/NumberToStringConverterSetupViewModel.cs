/*
 * Offers the available number-to-string converters and tracks one selected converter for a
 * formatting setup. The constructor lists the factory's converters and picks the one whose Name
 * exactly equals formatingName, or the factory default when none matches. When a configuration is
 * passed, it makes the chosen converter's configuration equivalent to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class NumberToStringConverterSetupViewModel : NotifyPropertyChanged
    {
        private INumberToStringConverter _selectedConverter;
        private bool _isEnabled;

        /// <summary>
        /// A null factory throws ArgumentNullException. A null or unmatched formatingName falls
        /// back to the default converter; for example, "Scientific" with no converter of exactly
        /// that name selects the default.
        /// </summary>
        public NumberToStringConverterSetupViewModel(SoftMaxPro.Utilities.NumberFormatting.INumberToStringConverterFactory converterFactory, string formatingName, NumberToStringConfiguration formatingConfiguration)
        {
            if (converterFactory == null) throw new ArgumentNullException("converterFactory");

            ConvertersAvailable = converterFactory.GetAllConverters();

            INumberToStringConverter selectedConverter = ConvertersAvailable.FirstOrDefault(converter => converter.Name.Equals(formatingName)) ?? converterFactory.GetDefaultConverter();
            if (formatingConfiguration != null) selectedConverter.Configuration.MakeEquivalentTo(formatingConfiguration);

            SelectedConverter = selectedConverter;
        }

        public IEnumerable<INumberToStringConverter> ConvertersAvailable { get; private set; }
        
        public INumberToStringConverter SelectedConverter
        {
            get { return _selectedConverter; }
            set
            {
                // Both setters skip the notification when the value is unchanged; IsEnabled starts
                // as false.
                if (Equals(_selectedConverter, value)) return;
                _selectedConverter = value;
                OnPropertyChanged(() => SelectedConverter);
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled == value) return;
                _isEnabled = value;
                OnPropertyChanged(() => IsEnabled);
            }
        }
    }
}
