using System;
using System.Globalization;
using System.Windows;

using SoftMaxPro.Logger;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using SoftMaxPro.ViewController;
using SoftMaxPro.Utilities;
using SoftMaxProApp.Properties;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxProApp.ExternalDataSupport
{
    /// <summary>
    /// A wrapper to an external data command provider.
    /// </summary>
    internal class ExternalDataCommandWrapper
    {
        #region Data
        /// <summary>
        /// Set only through Generate; the wrapper assumes it is not null.
        /// </summary>
        private IExternalDataCommand mDataCommand;
        #endregion

        #region Methods
        /// <summary>
        /// A factory method to create the wrapper.
        /// </summary>
        internal static ExternalDataCommandWrapper Generate(IExternalDataCommand dataCommand)
        {
            return new ExternalDataCommandWrapper() {mDataCommand = dataCommand};
        }

        /// <summary>
        /// No public constructor.
        /// </summary>
        private ExternalDataCommandWrapper()
        {

        }

        /// <summary>
        /// Execute the wrapped command.
        /// </summary>
        public void Execute(PlateOrCuvetteSetSection section)
        {
            // Execute takes its settings from the section's external data control. CanExecute
            // reads them from app settings under a key built from the data ID.
            string serialized = section.ExternalDataControl.SerializedSettings;

            IExternalOperationParamVer1 operationParam = ExternalDataCommandParam.Generate(section,serialized);

            //catch any unhandled exceptions errors when executing "third party" commands and show them to the user
            try
            {
                // The command is add-in code, so any exception is shown to the user rather than
                // allowed to end the application.
                mDataCommand.Execute(operationParam);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resources.ErrorExternalCommandFailed + ex.Message, Resources.ExternalCommandErrorTitle,MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Query if the command can be executed.
        /// </summary>
        public bool CanExecute(PlateOrCuvetteSetSection section)
        {
            // With no section or no external data there is nothing to run against, so the command
            // reports it cannot execute.
            if (section == null)
            {
                return false;
            }

            IExternalData externalData = section.GetExternalData();
            if (externalData == null)
            {
                return false;
            }
            string serialized = GetCommandSerializedSettings(externalData.ID);
            IExternalOperationParamVer1 operationParam = ExternalDataCommandParam.Generate(section, serialized);

            //catch any unhandled exceptions errors when executing "third party" commands and log to SoftMaxProLog
            try
            {
                // CanExecute can be polled often, so failures are logged rather than shown, and
                // the command is treated as unavailable.
                return mDataCommand.CanExecute(operationParam);
            }

            catch (Exception ex)
            {
                SmpLogger.Error(
                    String.Format(CultureInfo.InvariantCulture,
                    "CanExecute failed for {0} command . Error: {1}",
                    mDataCommand.OperationInfo.Name, ex));
                return false;
            }
        }

        private static string GetExternalCommandRegistryKey(string controlId)
        {
            // For example, control ID "Abc" gives the key "ExternalDataCommand_Abc\".
            return String.Format(CultureInfo.CurrentCulture,
                                 "{0}_{1}\\",
                                 "ExternalDataCommand",
                                 controlId);
        }

        private static string GetCommandSerializedSettings(string controlId)
        {
            string registrykey = GetExternalCommandRegistryKey(controlId);
            try
            {
                // A missing setting or a failed read both yield an empty string, so the add-in
                // always receives a non-null string.
                return SettingsUtility.GetAppSetting(registrykey, String.Empty);
            }
            catch (Exception ex)
            {
                SmpLogger.Error(
                    "Cannot read external command settings from config file. Error: " + ex);
                return String.Empty;
            }
        }
        #endregion
    }
}
