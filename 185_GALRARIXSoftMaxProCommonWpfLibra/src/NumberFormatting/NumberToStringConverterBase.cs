using System;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;
using SoftMaxPro.Utilities;

namespace GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting
{
    /// <summary>
    /// Is the abstract base class of all number to string converters.
    /// </summary>
    public abstract class NumberToStringConverterBase : INumberToStringConverter, IEquatable<INumberToStringConverter>
    {
        /// <summary>
        /// Set once in the constructor; the configuration can be shared by several converters and
        /// can change under them.
        /// </summary>
        private NumberToStringConfiguration _configuration;
        #region Properties

        /// <summary>
        /// Gets a brief name for this converter for programmatic
        /// manipulation. 
        /// </summary>
        /// <value>Name of the converter</value>
        public abstract string Name { get; }

        /// <summary>
        /// Gets a localized name for this converter that can be
        /// displayed to the user.
        /// </summary>
        /// <value>DisplayName of the converter</value>
        public abstract string DisplayName { get; }

        #endregion // Properties

        #region Constructor (s)

        /// <summary>
        /// The configuration is required, so a converter never exists without one.
        /// </summary>
        protected NumberToStringConverterBase(NumberToStringConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            SetConfiguration(configuration);
        }

        #endregion // Constructor (s)

        #region Public Methods

        /// <summary>
        /// Indicates if the converter is customizable.
        /// </summary>
        /// <value>[true|false]</value>
        /// <remarks>
        /// To indicate whether or not this converter can reasonably expect
        /// to be customized by the end-user.
        /// For example, Standard Decimal Scientific converter cannot be
        /// customized. The end-user cannot control the format in which
        /// the number is converted.
        /// Number specifications include converters like Significant Figures and Round,
        /// which can very reasonably expect to be customized by the
        /// end-user based on specification defined.
        /// However, converters for 'treatment of out of range values' like
        /// Show Actual Value cannot be considered to be customizable.
        /// While they are specified by the end-user, they cannot be customized!
        /// </remarks>
        public virtual bool IsCustomizable { get { return true; } }

        /// <summary>
        /// Gets the configuration instance hooked to this number to string
        /// converter instance.
        /// </summary>
        /// <value>The configuration instance.</value>
        public virtual NumberToStringConfiguration Configuration
        {
            get { return _configuration; }
        }

        /// <summary>
        /// Determines whether the specified <see cref="INumberToStringConverter"/> is equal to the current <see cref="INumberToStringConverter"/>.
        /// </summary>
        /// <param name="other">The <see cref="INumberToStringConverter"/> to compare with the current <see cref="INumberToStringConverter"/>.</param>
        /// <returns><c>true</c> if the specified <see cref="INumberToStringConverter"/> is equal to the current <see cref="INumberToStringConverter"/>; otherwise, <c>false</c>.</returns>
        public bool Equals(INumberToStringConverter other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Converters of different runtime types are never equal, even when their names match.
            if (other.GetType() != GetType())
            {
                return false;
            }

            // The configuration is not compared, so two converters of the same type with different
            // settings are equal.
            return Name == other.Name && DisplayName == other.DisplayName;
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to the current <see cref="object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="object"/> to compare with the current <see cref="object"/>.</param>
        /// <returns><c>true</c> if the specified <see cref="object"/> is equal to the current <see cref="object"/>; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            // Any object that is not an INumberToStringConverter, including null, compares as not
            // equal.
            return Equals(obj as INumberToStringConverter);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // The hash uses only the two names, the same members Equals compares, so equal
                // converters hash alike. 397 is just a mixing multiplier.
                return ((DisplayName != null ? DisplayName.GetHashCode() : 0) * 397) ^ (Name != null ? Name.GetHashCode() : 0);
            }
        }
        #endregion // Public Methods

        #region Abstract Methods

        /// <summary>
        /// Converts a number to a string and returns the string
        /// </summary>
        /// <param name="value">Value to be converted</param>
        /// <returns>Converted string value</returns>
        public abstract string Convert(double value);

        #endregion // Abstract Methods

        #region Virtual Methods

        /// <summary>
        /// Called whenever the configuration has changed. Derived types can
        /// use this to determine whether the given configuration is valid.
        /// </summary>
        protected virtual void ValidateOnConfigurationChanged()
        {
        }

        /// <summary>
        /// Called whenever the configuration has changed. Derived types can
        /// use this to determine what other parts of the object should be updated.
        /// </summary>
        protected virtual void OnConfigurationChanged()
        {
        }

        #endregion // Virtual Methods

        #region Private Methods

        private void SetConfiguration(NumberToStringConfiguration configuration)
        {
            // The constructor has already checked for null; this check guards any other caller of
            // this method.
            if (configuration == null)
                throw new ArgumentNullException("configuration");

            _configuration = configuration;
            // The handler is attached through a weak reference, so a configuration that outlives
            // its converter does not keep the converter alive.
            _configuration.ConfigurationChanged += new EventHandler(new WeakEventReference<EventArgs>(OnConfigurationChangedInternal).Handler);
        }

        private void OnConfigurationChangedInternal(object sender, EventArgs eventArgs)
        {
            // Validation runs before the update hook, so derived types can reject or adjust
            // settings before updating their state.
            ValidateOnConfigurationChanged();
            OnConfigurationChanged();
        }
        #endregion
        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(NumberToStringConverterBase left, NumberToStringConverterBase right)
        {
            // Object.Equals handles null on either side and then calls the overridden Equals
            // above.
            return Object.Equals(left, right);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(NumberToStringConverterBase left, NumberToStringConverterBase right)
        {
            return !Object.Equals(left, right);
        }
    }
}
