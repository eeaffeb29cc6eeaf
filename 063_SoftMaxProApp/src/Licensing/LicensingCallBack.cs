/*
 * Answers licensing events raised by the core application with UI actions: a plugin choice dialog,
 * message boxes, a license summary dialog, or process exit. The missing-plugin message goes
 * through the injected show-message delegate, while the system error uses MessageBox directly. The
 * missing-feature and warning paths share one summary dialog and differ only in its main message.
 * The warning path is skipped when the user has unticked the warning checkbox in that same dialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;

using GALRARIX.CommonComponents.Logging;

using GALRARIX.Licensing;

using SoftMaxPro.ApplicationController.Licensing.Access;
using SoftMaxPro.Logger;
using SoftMaxPro.ViewController.ViewModel.Licensing;
using SoftMaxProApp.Properties;

namespace SoftMaxProApp.Licensing
{
    /// <summary>
    /// Allows the core application to raise events related to licensing.
    /// </summary>
    internal class LicensingCallBack : ILicensingCallBack
    {
        #region Fields
        /// <summary>
        /// Takes a title and then a message. It comes from the creator, is not checked for null
        /// here, and is invoked only when the plugin load fails.
        /// </summary>
        private readonly Action<string,string> _showMessageAction;
        #endregion

        #region Constructors
        public LicensingCallBack(Action<string,string> showMessageAction)
        {
            _showMessageAction = showMessageAction;
        }
        #endregion

        #region Public and Protected Methods and Operators
        /// <summary>
        /// Shows a modal plugin picker over the given choices. Returns the chosen name, or an empty
        /// string when the dialog is cancelled or closed without confirming.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Not applicable")]
        public string ConfigurableLicenseDecision(IEnumerable<string> choices)
        {
            ConfigurePluginViewModel vm = new ConfigurePluginViewModel(choices);
            ConfigurePlugin view = new ConfigurePlugin(vm);
            var result = view.ShowDialog();
            bool expectedResult = true;
            // ShowDialog returns a nullable bool, and only an explicit true counts as
            // confirmation. Both false and null give the empty string.
            if (result.HasValue == false || result.GetValueOrDefault() != expectedResult)
            {
                return String.Empty;
            }
            return vm.SelectedPlugin;
        }

        /// <summary>
        /// Logs the failure, shows the missing-plugin message through the injected delegate, traces
        /// the close and then ends the process with exit code 0. No caller code after this call
        /// runs.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification =
                "Anything specified will not work as can really be anything should log and terminate")]
        [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1500:CurlyBracketsMustNotBeOmitted", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1117:ParametersMustBeOnSameLineOrSeparateLines", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
        public void GxPPluginNotLoaded()
        {
            // Both the error log and the trace are written before Exit, because nothing in this
            // process runs afterwards.
            const string LogMessage = "[SoftMaxPro] Application closing as unable to load GxP related plugin";
            LoggerFactory.Logger.Error(LogMessage);
            var secureMessage = String.Format(CultureInfo.CurrentCulture,
                ResourceHelper.GetString("PluginsMissingMessage"));
            string title = ResourceHelper.GetString("SoftMaxPro");
            _showMessageAction.Invoke(title,secureMessage);
            SmpLogger.Trace(TraceEventId.SmpClosedApplication, "[SoftMaxPro] Application closed\r\n\r\n", String.Empty);
            Environment.Exit(0);
        }

        /// <summary>
        /// The core session has been ended. May never happen.
        /// </summary>
        [SuppressMessage(
            "StyleCop.CSharp.SpacingRules",
            "SA1023:DereferencingMemberAccessSymbolsMustBeSurroundedBySpaces",
            Justification = "The blank lines help understanding")]
        [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1500:CurlyBracketsMustNotBeOmitted", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1119:StatementMustNotUseUnnecessaryParenthesis", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
        public void CoreSessionLoggedOff()
        {
        }

        /// <summary>
        /// A failure completing the licensing system. Show message and user should communicate with Sales
        /// </summary>
        public void OnLicensingSystemError()
        {
            // Shown with no owner window and only the message text, with no title.
            MessageBox.Show(Resources.License_LicensingSystemError);
        }

        /// <summary>
        /// Called when a core feature is missing and application will most probably fail to function. Allows the user
        /// to perform an action to remedy the issue.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1062:Validate arguments of public methods",
            MessageId = "3: metadata",
            Justification = "Not applicable")]
        public void OnCoreFeatureMissing(
            ILicensing licensing,
            ILicenseLogProvider licenseLog,
            IEnumerable<SmpLicensingMetadata> metadata)
        {
            string dialogMainMessage = Resources.NoLicenseActivated;
            // Uses the same summary dialog as LicenseWarningDetected, with the no-license text as
            // its main message.
            ShowLicenseSummaryDialog(licensing, licenseLog, metadata, dialogMainMessage);
        }

        /// <summary>
        /// Builds the view model, binds it to a new LicensingDetails window and blocks until the
        /// user closes it. On close, that window saves the warning checkbox setting.
        /// </summary>
        private static void ShowLicenseSummaryDialog(
            ILicensing licensing,
            ILicenseLogProvider licenseLog,
            IEnumerable<SmpLicensingMetadata> metadata,
            string dialogMainMessage)
        {
            var viewModel = new LicenseDisplayViewModel(licensing, licenseLog, dialogMainMessage, metadata);
            LicensingDetails view = new LicensingDetails(viewModel);
            view.ShowDialog();
        }

        /// <summary>
        /// Exit the application
        /// </summary>
        public void ExitApplication()
        {
            // Terminates the process immediately with exit code 0.
            Environment.Exit(0);
        }

        /// <summary>
        /// Called when a core feature warning has been generated and application should continue to function. Allows the user
        /// to perform an action to remedy the issue.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Not applicable")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3: metadata", Justification = "Not applicable")]
        public void LicenseWarningDetected(
            ILicensing licensing,
            ILicenseLogProvider licenseLog,
            IEnumerable<SmpLicensingMetadata> metadata)
        {
            // LicensingDetails writes this setting from its checkbox on close, so unticking the
            // box there suppresses every later warning dialog.
            if (Settings.Default.WarnOnLicenseWarning)
            {
                ShowLicenseSummaryDialog(licensing, licenseLog, metadata, Resources.License_WarningMessage);
            }
        }
        #endregion
    }
}
