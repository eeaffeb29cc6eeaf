using System;
using System.Globalization;
using System.Linq;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Validates that a name is not empty and does not exceed the maximum number of characters.
    /// </summary>
    public class NameWithAnyCharacterValidationRule : EmptyFieldValidator
    {
        /// <summary>
        /// A validation rule wrapper for Name property that supports maximum of thirty two character that
        /// include the notation if the string is empty.
        /// </summary>   
        public NameWithAnyCharacterValidationRule()
        {
            // Default limit, which can be changed per instance from XAML.
            MaximumCharacters = 32;
        }

        /// <summary>
        /// Gets or set the max value of maximum character that plate name should contain.
        /// </summary>
        public int MaximumCharacters
        {
            get;
            set;
        }

        /// <summary>
        /// Validates the value of plate name that is entered by user and validate it exceeds the maximum character limit.
        /// </summary>
        public override System.Windows.Controls.ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The base checks for emptiness first, so value is not null by the time ToString is
            // called below.
            System.Windows.Controls.ValidationResult validateEmptyString = base.Validate(value, cultureInfo);

            if (!validateEmptyString.IsValid)
            {
                return validateEmptyString;
            }

            string name = value.ToString();
            if (IsNameExceedsMaximumCharacters(name))
            {
                // The resource string must hold a {0} placeholder for the limit.
                string maximumCharMsg = string.Format(CultureInfo.CurrentCulture, XamlResourceHelper.GetString("MaximumStringLength"), MaximumCharacters);
                return new System.Windows.Controls.ValidationResult(false, maximumCharMsg);
            }

            return new System.Windows.Controls.ValidationResult(true, null);
        }

        private bool IsNameExceedsMaximumCharacters(string name)
        {
              // Counts UTF-16 chars, so a character outside the Basic Multilingual Plane counts as
              // two.
              if (name.Count() > MaximumCharacters)
              {
                 return true;
              }

              return false;
        }
    }
}
