using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using Properties = GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// This class is the base class to NameValidator. It checks that the name is valid, does not contain
    /// characters that are not allowed, optionally has matching square brackets and is not already in use.
    /// Note that the name is permitted to have blank space.
    /// </summary>

    public class GenericNameValidator : NameWithAnyCharacterValidationRule
    {
        #region property
        /// <summary>
        /// Contain the existing file string.
        /// </summary>
        public string OriginalName { get; set; }

        /// <summary>
        /// To indicate if the item is new. New equals true or existing old equals false.
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// Property that contains a reference to a custom validation method.
        /// </summary>
        public IsNameAlreadyExist IsNameAlreadyExist { get; set; }
        #endregion

        #region override
        /// <summary>
        /// Description of the function. This function is inherited from ValidationRule.
        /// </summary>
        public override ValidationResult Validate(
            Object value,
            CultureInfo cultureInfo)
        {
            // Brackets are not checked on this path. Only NameValidator turns that check on.
            return Validate(value, cultureInfo, false);
        }
        #endregion

        #region function
        /// <summary>
        /// This validation function uses validateSquareBrackets to know if the square brackets check needs to be done or not.
        /// </summary>
        internal ValidationResult Validate(Object value, CultureInfo cultureInfo, bool validateSquareBrackets)
        {

            // A missing OriginalName is treated as a setup error, because the rename comparison
            // below needs it.
            if (OriginalName == null || (value != null && value.GetType() != typeof(string)))
            {
                return new ValidationResult(false, XamlResourceHelper.GetString("ValidationSetupError"));
            }
            if (validateSquareBrackets)
            {
                if (value != null)
                {
                    String NewName = value.ToString();

                    String s = "\\[";
                    String t = "\\]";
                    // The counts must match first. For example "a[b" gives 1 and 0 and is
                    // rejected.
                    int first = Regex.Matches(NewName, s).Count;
                    int second = Regex.Matches(NewName, t).Count;
                    if (first != second)
                    {
                        return new ValidationResult(false, XamlResourceHelper.GetString("ValidationSetupError"));
                    }

                    if (first > 0)
                    {
                        // Rejects a "]" before the first "[" and a "[" after the last "]". For
                        // example "]a[" fails here.
                        if ((NewName.IndexOf('[') > NewName.IndexOf(']', NewName.IndexOf('['))) || (NewName.LastIndexOf(']') < NewName.LastIndexOf('[')))
                        {
                            return new ValidationResult(false, XamlResourceHelper.GetString("ValidationSetupError"));
                        }
                        else
                        {
                            List<int> listOpenPosition = new List<int>();
                            List<int> listClosePosition = new List<int>();
                            for (int x = 0; x < NewName.Length; x++)
                            {
                                if (NewName[x].CompareTo('[') == 0)
                                    listOpenPosition.Add(x);
                                else if (NewName[x].CompareTo(']') == 0)
                                    listClosePosition.Add(x);
                            }

                            // Pairs the i-th "[" with the i-th "]". Each "[" must come before its
                            // "]", and the next "[" must not come before that "]". So "[a]b[c]"
                            // passes, while nested "[[a]]" fails.
                            for (int i = 0; i < listOpenPosition.Count; i++)
                            {
                                if (listOpenPosition[i] > listClosePosition[i])
                                {
                                    return new ValidationResult(false, XamlResourceHelper.GetString("ValidationSetupError"));
                                }
                                else if (i + 1 < listOpenPosition.Count)
                                {
                                    if (listOpenPosition[i + 1] < listClosePosition[i])
                                    {
                                        return new ValidationResult(false, XamlResourceHelper.GetString("ValidationSetupError"));
                                    }
                                }
                            }
                        }
                    }

                }
            }
           

            // trim white space from both ends.
            string valueToValidate = null;
            if (value != null)
            {
                // Trimming means a name that differs only by surrounding spaces counts as the same
                // name.
                valueToValidate = value.ToString().Trim();
            }

            // Check that the user has entered correctly in the UI.
            ValidationResult validationResult = base.Validate(valueToValidate, cultureInfo);
            if (validationResult.IsValid)
            {
                // Name has a forbidden character.
                if (valueToValidate.IndexOfAny(InvalidFileNameChars) != -1)
                {
                    return new ValidationResult(
                        false,
                        FieldOrPropertyName + " " + Properties.Resources.NameCannotContainAtSymbol);
                }

                // Name is a new addition or the existing name has been changed.
                if (IsNew || (valueToValidate.ToUpper(CultureInfo.CurrentCulture) !=
                    OriginalName.ToUpper(CultureInfo.CurrentCulture)))
                {
                    // check we are not using a name that already exists in the SMP.
                    if ((IsNameAlreadyExist != null) && IsNameAlreadyExist(valueToValidate))
                    {
                        return new ValidationResult(
                            false,
                            FieldOrPropertyName + " " + Properties.Resources.NameIsInUse);
                    }
                }

                return new ValidationResult(true, null);
            }
            return validationResult;
        }        

        #endregion

        #region Variable
        /// <summary>
        /// A public field that NameValidator overwrites on every call.
        /// </summary>
        public char[] InvalidFileNameChars = new char[] { };
        #endregion
    }
}
