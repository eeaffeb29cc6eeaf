/*
 * Holds the settings for turning a number into text: whether significant figures or decimal places
 * are used, how many of each, and the upper limits those counts are held to. Count setters clamp
 * through ValidateInput and raise ConfigurationChanged when they report a change, so subscribers
 * can react. DeepClone and MakeEquivalentTo copy settings between instances, and IsEquivalentTo
 * compares all five stored values.
 */
using System;

namespace GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting
{
    public class NumberToStringConfiguration : GALRARIX.Utilities.IDeepCloneable<NumberToStringConfiguration>
    {
        #region Fields

        private const byte DefaultSignificantFigures = 3;
        private const byte DefaultDecimalPlaces = 3;
        private const byte MinimumSignificantFiguresInternal = 1;
        private const byte MinimumDecimalPlacesInternal = 0;

        private const bool DefaultUseSignificantFigures = false;

        /// <summary>
        /// Starting upper limit for both counts; it fits in a byte, which is how the maximums are
        /// stored.
        /// </summary>
        private const int DefaultMaximumConfigurableValue = 20;

        private bool _useSignificantFigures;
        private byte _significantFigures;
        private byte _decimalPlaces;
        private byte _maximumSignificantFigures;
        private byte _maximumDecimalPlaces;

        #endregion

        #region Events

        public event EventHandler ConfigurationChanged;

        #endregion

        #region Constructor

        public NumberToStringConfiguration()
        {
            _maximumSignificantFigures = DefaultMaximumConfigurableValue;
            _maximumDecimalPlaces = DefaultMaximumConfigurableValue;
            _useSignificantFigures = DefaultUseSignificantFigures;
            _decimalPlaces = DefaultDecimalPlaces;
            _significantFigures = DefaultSignificantFigures;
        }

        #endregion

        #region Properties

        public bool UseSignificantFigures
        {
            get { return _useSignificantFigures; }
            set
            {
                // Setting the same value again returns early, so no ConfigurationChanged is
                // raised.
                if (_useSignificantFigures == value)
                    return;

                _useSignificantFigures = value;
                OnConfigurationChanged();
            }
        }

        public byte SignificantFigures
        {
            get { return _significantFigures; }
            set
            {
                // The value is clamped to the range from MinimumSignificantFigures to
                // MaximumSignificantFigures, so for example 0 is stored as 1.
                if (ValidateInput(value, MinimumSignificantFigures, MaximumSignificantFigures, ref _significantFigures))
                {
                    OnConfigurationChanged();
                }
            }
        }

        public byte DecimalPlaces
        {
            get { return _decimalPlaces; }
            set
            {
                if (ValidateInput(value, MinimumDecimalPlaces, MaximumDecimalPlaces, ref _decimalPlaces))
                {
                    OnConfigurationChanged();
                }
            }
        }

        public byte MaximumSignificantFigures
        {
            get { return _maximumSignificantFigures; }
            set
            {
                if (_maximumSignificantFigures == value)
                    return;
                _maximumSignificantFigures = value;

                // Lowering the maximum re-clamps the current count, e.g. a count of 3 becomes 2
                // when the maximum drops to 2; the event is raised once either way.
                ValidateInput(_significantFigures, MinimumSignificantFigures, MaximumSignificantFigures, ref _significantFigures);

                OnConfigurationChanged();
            }
        }

        public byte MaximumDecimalPlaces
        {
            get { return _maximumDecimalPlaces; }
            set
            {
                if (_maximumDecimalPlaces == value)
                    return;
                _maximumDecimalPlaces = value;

                // Same re-clamp as for significant figures, applied to the decimal places count.
                ValidateInput(_decimalPlaces, MinimumDecimalPlaces, MaximumDecimalPlaces, ref _decimalPlaces);

                OnConfigurationChanged();
            }
        }

        public byte MinimumDecimalPlaces
        {
            get { return MinimumDecimalPlacesInternal; }
        }

        public byte MinimumSignificantFigures
        {
            get { return MinimumSignificantFiguresInternal; }
        }

        #endregion

        #region Methods

        public virtual NumberToStringConfiguration DeepClone()
        {
            // Initializer setters run in the written order, so the counts are clamped against the
            // clone's starting maximum of 20 before the source maximums are copied.
            return new NumberToStringConfiguration()
            {
                UseSignificantFigures = UseSignificantFigures,
                SignificantFigures = SignificantFigures,
                DecimalPlaces = DecimalPlaces,
                MaximumDecimalPlaces = MaximumDecimalPlaces,
                MaximumSignificantFigures = MaximumSignificantFigures,
            };
        }

        public bool IsEquivalentTo(NumberToStringConfiguration other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            // Compares the backing fields directly; the configuration event has no part in this
            // check.
            return (_useSignificantFigures.Equals(other._useSignificantFigures) &&
                _significantFigures == other._significantFigures &&
                _decimalPlaces == other._decimalPlaces &&
                _maximumSignificantFigures == other._maximumSignificantFigures &&
                _maximumDecimalPlaces == other._maximumDecimalPlaces);
        }

        public void MakeEquivalentTo(NumberToStringConfiguration other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            if (IsEquivalentTo(other))
            {
                return;
            }

            // Fields are written directly, with no clamping and no per-property events, so
            // listeners see a single ConfigurationChanged after all five values are copied.
            _useSignificantFigures = other._useSignificantFigures;
            _significantFigures = other._significantFigures;
            _decimalPlaces = other._decimalPlaces;
            _maximumSignificantFigures = other._maximumSignificantFigures;
            _maximumDecimalPlaces = other._maximumDecimalPlaces;

            OnConfigurationChanged();
        }

        protected virtual void OnConfigurationChanged()
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot leave a null reference to invoke.
            EventHandler handler = ConfigurationChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private static bool ValidateInput(byte input, byte min, byte max, ref byte valueField)
        {
            // Clamps in two steps, first up to min and then down to max; e.g. input 25 with range
            // 1 to 20 yields 20.
            byte validValue = (input < min) ? min : input;
            validValue = (validValue > max) ? max : validValue;

            // Returns false only when the stored value is already the clamped value and the input
            // needed no clamping. An out-of-range input such as 25 with 20 already stored still
            // returns true, so the caller raises the event.
            if (valueField == validValue && validValue == input)
            {
                return false;
            }

            valueField = validValue;
            return true;
        }
        #endregion
    }
}
