/*
 * Turns a displayable setting into a step summary with a header, a short text summary and help
 * calls. The summary text comes from the setting's parameter summary, plus an optional callback.
 * Help calls are passed to an optional help provider. Generate uses only the setting, the header
 * name, the help provider and the callback from its arguments. With no help provider, the help
 * text is empty and external help is neither offered nor opened.
 */
using System;
using System.Text;
using System.ComponentModel;
using AcquisitionPlanLib;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using GALRARIX.Utilities;

namespace LmbAcquisitionPlanManager
{
    internal class DisplayableSettingsStepSummary : IStepSummary, IDisposable
    {
        private readonly IDisplayableSetting mDisplayableSetting;
        /// <summary>
        /// Optional callback that appends extra lines after the parameter lines and before the
        /// final newline is trimmed.
        /// </summary>
        private readonly Action<IDisplayableSetting, StringBuilder> mAddToSummaryAction;                
        private readonly IStepHelpProvider _helpProvider;

        private string mDisplayName;        
        private bool mDisposed;

              
        internal static IStepSummary Generate(IDisplayableSetting displayableSetting, ISettingsUserControl settingsUserControl, INotifyPropertyChanged pvmNotifyPropertyChanged, string displayHeaderName, IStepHelpProvider helpProvider = null, Action<IDisplayableSetting, StringBuilder> addToSummaryAction = null)
        {
            return new DisplayableSettingsStepSummary(displayableSetting, helpProvider, addToSummaryAction, displayHeaderName);
        }

        private DisplayableSettingsStepSummary(IDisplayableSetting displayableSetting, IStepHelpProvider helpProvider, Action<IDisplayableSetting, StringBuilder> addToSummaryAction, string displayHeaderName)
        {                    
            mDisplayableSetting = displayableSetting;
            mAddToSummaryAction = addToSummaryAction;
            _helpProvider = helpProvider;
            mDisplayName = displayHeaderName;
        }
        
        public string GetStepHelp()
        {
            if (_helpProvider != null)
            {
                return _helpProvider.GetStepHelp();
            }

            return string.Empty;
        }

        public void OpenExternalHelp()
        {
            if (_helpProvider != null)
            {
                _helpProvider.OpenExternalHelp();
            }
        }

        public bool CanOpenExternalHelp()
        {
            return _helpProvider != null && _helpProvider.CanOpenExternalHelp();           
        }

        /// <summary>
        /// Fallback text when no summary was built, for example "Temperature: Off" for a setting
        /// named "Temperature", or just "Off" when the name is null or empty.
        /// </summary>
        private string GetInfoFromDisplayName()
        {
            if (!string.IsNullOrEmpty(mDisplayableSetting.DisplayName))
            {
                return mDisplayableSetting.DisplayName + ": " + "Off";
            }
            else
            {
                return "Off";
            }
        }

        /// <summary>
        /// Shows the header name given at construction unless it is null or empty; the step
        /// creators shown pass an empty string, so the setting's own display name is used.
        /// </summary>
        public string Header
        {
            get
            {
                if (string.IsNullOrEmpty(mDisplayName))
                {
                    return mDisplayableSetting.DisplayName;
                }
                else
                {
                    return mDisplayName;
                }
            }
        }

        /// <summary>
        /// Splits the summary text on CRLF and drops empty lines. When there is more than one line,
        /// the first is skipped, and tabs become spaces. For example, "Header\r\nDelay Time\t2.5"
        /// gives "Delay Time 2.5", while a single line is kept.
        /// </summary>
        public string ShortSummary()
        {
            var lines = mDisplayableSetting.ParameterSummary == null ? new string[] { } : mDisplayableSetting.ParameterSummary.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            int spacesToTrim = lines.Length > 1 ? 1 : 0;
            var builder = new StringBuilder();
            for (int i = spacesToTrim; i < lines.Length; i++)
                builder.AppendLine(lines[i].Replace('\t', ' '));
            if (mAddToSummaryAction != null)
            {
                mAddToSummaryAction(mDisplayableSetting, builder);
            }

            string value = builder.ToString();            
            // An empty builder yields "", which fails this test, so a setting with no lines and no
            // callback output reports the "Off" text.
            if (value.EndsWith(Environment.NewLine) && value.Length > 2) // get rid of last newline
            {
                return value.Remove(value.Length - Environment.NewLine.Length);
            }
            else
            {
                return GetInfoFromDisplayName();
            }            
        }

        public void Dispose()
        {
            Dispose(true);            
        }

        private void Dispose(bool disposing)
        {
            if (!mDisposed)
            {
            }
            mDisposed = true;
        }

    }
}
