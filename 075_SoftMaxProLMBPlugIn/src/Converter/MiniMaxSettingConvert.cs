#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.Logger;
using SoftMaxPro.Readers.SettingsModel;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.Converter
{
    internal interface ISettingsConverter
    {
        IMaxlineSettings Convert(IMaxlineSettings settingsToConvert);

        string GetErrorsString();

        bool IsError();

        IEnumerable<string> GetConvertErrors();
    }

    /// <summary>
    /// Converts the settings captured at construction into a caller-supplied IMaxlineSettings and
    /// keeps the errors from the last conversion for later queries.
    /// </summary>
    internal class MiniMaxSettingsConverter : ISettingsConverter
    {
        private IEnumerable<string> _errorList = null;
        private readonly ILMBSettings _settingsIn;
        private string _error;

        /// <summary>
        /// Factory entry point; the constructor is private, so this is the only way to get an
        /// instance. A null argument throws ArgumentNullException.
        /// </summary>
        internal static ISettingsConverter GenerateConverter(ILMBSettings lmbSettings)
        {
            if (lmbSettings == null)
            {
                throw new ArgumentNullException(Properties.Resources.ExceptionArgumentNull);
            }

            var settingsConverter = new MiniMaxSettingsConverter(lmbSettings);

            return settingsConverter;
        }

        /// <summary>
        /// Private Constructor
        /// </summary>
        /// <param name="lmbSettings">The settings to convert</param>
        private MiniMaxSettingsConverter(ILMBSettings lmbSettings)
        {
            _settingsIn = lmbSettings;
        }

        /// <summary>
        /// Method that will call into settings conversion
        /// </summary>
        /// <param name="settingsToConvert">MaxlineSettings instance that will be overwritten by params</param>
        /// <returns>Always null; the passed in instance is modified in place</returns>
        public IMaxlineSettings Convert(IMaxlineSettings settingsToConvert)
        {
            // Error state is reset first, so a second Convert call never reports errors left over
            // from the previous run.
            _errorList = null;
            _error = String.Empty;

            // A fresh MiniMax settings object is built from the stored input on every call, so
            // changes made to the input between calls are picked up.
            var miniMaxSettings = SoftMaxPro.LMBPlugIn.MiniMaxSettings.GenerateMiniMaxSettings(_settingsIn);
            var convertErrors = MiniMaxSettingConverter.Convert(miniMaxSettings, settingsToConvert);
            _errorList = convertErrors;

            // IsError reads _errorList, which is why that field has to be assigned before this
            // check.
            if (IsError())
            {
                _error = GenerateErrorString(convertErrors);
            }

            return null;
        }

        /// <summary>
        /// Method that formats the error list into an error string to send back to LMB error reporting.
        /// The errors are separated by the \r\n escape sequence.
        /// </summary>
        /// <param name="errors">The enumerable error list</param>
        /// <returns>The formatted error string</returns>
        private string GenerateErrorString(IEnumerable<string> errors)
        {
            // The first error is taken on its own and each later one is prefixed with the
            // separator. For three errors A, B, C the result is "A\r\nB\r\nC", and for a single
            // error it is just that error.
            string returnString = errors.FirstOrDefault();
            // The loop bound counts _errorList, while the elements come from errors; Convert
            // assigns both the same sequence. The verbatim string adds the four literal characters
            // backslash, r, backslash, n rather than a line break.
            for (int index = 1; index < _errorList.Count(); index++)
            {
                returnString = returnString + @"\r\n" + errors.ElementAtOrDefault(index);
            }

            return returnString;
        }

        public string GetErrorsString()
        {
            return _error;
        }

        public bool IsError()
        {
            // Both a null list and an empty list count as no error.
            return (_errorList != null) && (_errorList.Count() > 0);
        }

        public IEnumerable<string> GetConvertErrors()
        {
            return _errorList;
        }
    }
}
