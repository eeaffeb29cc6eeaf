namespace BelleRo.NX.Logic
{
    using System;
    using System.ComponentModel.Composition.Hosting;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using BelleRo.ErrorHandling;
    using BelleRo.PersistentStorage;
    using BelleRo.StatusOutput;
    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;
    using SystemPath = System.IO.Path;

    /// <summary>
    /// StatusOutputComponent responsible for the starting up and the shutting down of the component
    /// </summary>
    [Scriptable]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class StatusOutputComponent : ParameterSuite, Globals.ILogicComponent
    {
        /// <summary>
        /// The default threshold
        /// </summary>
        private const int _DefaultThreshold = 0;

        /// <summary>
        /// The file maximum size mb
        /// </summary>
        private const double _DefaultFileMaximumSizeMB = 10;

        /// <summary>
        /// Minimum allowable file size for the log file
        /// </summary>
        private const double _MinimumFileSizeMB = 0.01;

        /// <summary>
        /// Maximum allowable file size for the log file (1000 MB)
        /// </summary>
        private const double _MaximumFileSizeMB = 1000;

        /// <summary>
        /// Resource file facility name.
        /// </summary>
        private const string _ResourceFacilityName = "StatusLogicComponent";

        /// <summary>
        /// notification helper
        /// </summary>
        private static readonly NotificationHelper s_notification = new NotificationHelper(_ResourceFacilityName);

        /// <summary>
        /// Initial creaton time
        /// </summary>
        private static readonly DateTime s_createTime = DateTime.Now - new TimeSpan(0, 1, 0);

        /// <summary>
        /// Gets the unique id of this component
        /// </summary>
        public string UniqueId
        {
            // This id identifies the component and must stay stable so it is still recognised once
            // set.
            get
            {
                return "BelleRoComponent.StatusOutput";
            }
        }

        /// <summary>
        /// Gets the value that tells if the component was initialized.
        /// </summary>
        public bool IsComponentActive { get; private set; }

        /// <summary>
        /// Gets the UI parameters
        /// </summary>
        public ParameterSuite ConfigurationSettings
        {
            // The component is its own parameter suite, so the configuration UI edits these
            // parameters directly.
            get { return this; }
        }

        /// <summary>
        /// Gets the configuration setting property name of the component
        /// </summary>
        public string ConfigurationSettingsPropertyName
        {
            get
            {
                return "StatusOutputConfiguration";
            }
        }

        /// <summary>
        /// Gets the name of the log file
        /// </summary>
        [Scriptable]
        public PathParameter StatusLogFileName { get; private set; }

        /// <summary>
        /// Gets the logging threshold level
        /// </summary>
        [Scriptable]
        public ValueParameter<int> MinimumLoggingThresholdLevel { get; private set; }

        /// <summary>
        /// Gets the maximum size of the log file in megabytes
        /// </summary>
        [Scriptable]
        public ValueParameter<double> MaximumFileSizeMB { get; private set; }

        /// <summary>
        /// Gets the status indicating if debug output should be displayed or not
        /// </summary>
        [Scriptable]
        public ValueParameter<bool> EnableDebugOutput { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusOutputComponent"/> class.
        /// </summary>
        public StatusOutputComponent()
            : base("StatusOutputComponent", UserStrings.AdministrationStatusOutputConfigurationTitle)
        {
            // The default log file sits in the user's temp folder under the status output
            // manager's default file name.
            StatusLogFileName = PathParameter.CreatePathParameter(this, "StatusLogFilename", UserStrings.LogFileNameDisplayName, UserStrings.LogFileNameDescription, SystemPath.Combine(SystemPath.GetTempPath(), StatusOutputManager.DefaultLogFileName), PathType.FileOpen);
            // Only the file name is explicitly marked persistent here; the other parameters rely
            // on DefaultFacets.
            StatusLogFileName.SetIsPersistent(true);

            // The threshold level is limited to 0 through 4, with 0 as the default.
            MinimumLoggingThresholdLevel = ValueParameter<int>.Create(
                this,
                "MinimumLoggingThresholdLevel",
                UserStrings.ThresholdDisplayName,
                UserStrings.ThresholdDescription,
                Facets.DefaultFlags,
                _DefaultThreshold,
                new FixedLimitInt(0, 4));
            // The size is set in megabytes, from 0.01 to 1000, with a default of 10.
            MaximumFileSizeMB = ValueParameter<double>.Create(
                this,
                "MaximumFileSizeMB",
                UserStrings.FileMaximumSizeDisplayName,
                UserStrings.FileMaximumSizeDescription,
                Facets.DefaultFlags,
                _DefaultFileMaximumSizeMB,
                new FixedLimitDouble(_MinimumFileSizeMB, _MaximumFileSizeMB));

            EnableDebugOutput = ValueParameter<bool>.Create(
                this,
                "EnableDebugOutput",
                UserStrings.EnableDebugOutputDisplayName,
                UserStrings.EnableDebugOutputDescription,
                Facets.DefaultFlags,
                false,
                null);
        }

        /// <summary>
        /// Initializes this logic component.
        /// </summary>
        /// <param name="container">Composition container.</param>
        public void Initialize(CompositionContainer container)
        {
            // Stored settings are loaded and tracked before the component is marked active.
            UemStorage.LoadAndTrackConfiguration(this, true);
            IsComponentActive = true;
        }

        /// <summary>
        /// Apply the parameter values to the logic layer.
        /// </summary>
        public void ApplyConfiguration()
        {
            // From the parameterless overload, configuration errors become warnings instead of
            // exceptions.
            ApplyConfiguration(ExceptionHandling.ReportExceptionAsNotification);
        }

        /// <summary>
        /// Attempts to update the capture settings.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        public static void UpdateCaptureSettings(string fileName)
        {
            // The pattern is the log file name with a trailing wildcard; for example "status.log"
            // becomes "status.log*", which also matches names that continue after it.
            string pattern = string.Format(CultureInfo.CurrentCulture, "{0}*", SystemPath.GetFileName(fileName));

            // Any earlier capture with the same pattern is removed first, so repeated calls do not
            // register it twice.
            CaptureSettings.UniqueInstance.RemoveCapture(pattern);
            // The capture time is one minute before the class was first used, which is intended to
            // include files written just before that.
            CaptureSettings.UniqueInstance.CaptureFilePatternDeferred(SystemPath.GetDirectoryName(fileName), pattern, s_createTime);
        }

        /// <summary>
        /// Apply the parameter values to the logic layer based on the method to execute
        /// when an error is encountered.
        /// </summary>
        /// <param name="method">Determines whether to record an error or to report it as a notification.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Handling all exceptions is valid in this scenario.")]
        public void ApplyConfiguration(ExceptionHandling method)
        {
            string errorMessage = null;
            int errorCode = 0;
            // An illegal file name skips every setting, so none of the values are applied to the
            // manager.
            if (!StatusLogFileName.IsLegal)
            {
                errorMessage = "Illegal characters in status log file name: {0}";
                errorCode = ErrorMessageId.IllegalCharactersInStatusLogFileName;
            }
            else
            {
                try
                {
                    // Megabytes are converted to the manager's unit by multiplying by 1024 and
                    // truncating; for example, 10 MB becomes 10240 and 0.01 MB becomes 10.
                    StatusOutputManager.SetFileMaximumSize((int)(MaximumFileSizeMB.GetValue() * 1024));
                    StatusOutputManager.SetThreshold(MinimumLoggingThresholdLevel.GetValue());
                    // The log file is changed after the size and threshold are set, and
                    // UpdateCaptureSettings is passed as the callback for the new file.
                    StatusOutputManager.ChangeLogFile(StatusLogFileName.GetValue(), UpdateCaptureSettings);

                    // This runs only if the earlier calls succeed; a subsystem failure leaves
                    // debug output unchanged.
                    StatusOutputManager.ShowDebugOutput(EnableDebugOutput.GetValue());
                }
                catch (StatusOutputSubsystemFailureException repException)
                {
                    // The exception is reported as a system error first, and then also surfaces as
                    // a warning or as an ArgumentException.
                    ExceptionReporter.Reporter.HandleException(repException, ExceptionStatus.SystemError);
                    errorMessage = "Error configuring the status output subsystem with the target file: {0}";
                    errorCode = ErrorMessageId.ErrorConfiguringStatusOutput;
                }
            }

            // An error is handled only when both a message and a non-zero code were set.
            if (!string.IsNullOrEmpty(errorMessage) && errorCode != 0)
            {
                if (method == ExceptionHandling.ReportExceptionAsNotification)
                {
                    s_notification.Warning(errorCode, StatusLogFileName.GetValue());
                }
                else
                {
                    // The message uses invariant culture and the raw file name, and the original
                    // exception is not attached.
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, errorMessage, StatusLogFileName.GetValue()));
                }
            }
        }

        /// <summary>
        /// Update the UI parameter values with parameter values from the logic layer.
        /// </summary>
        public void UpdateConfiguration()
        {
            StatusLogFileName.SetValue(StatusOutputManager.OutputLogFileName);
            // Dividing by 1024 reverses the conversion made in ApplicationConfiguration, for
            // example 10240 becomes 10 MB.
            MaximumFileSizeMB.SetValue(StatusOutputManager.MaximumFileSize / 1024d);
            MinimumLoggingThresholdLevel.SetValue(StatusOutputManager.Threshold);
            EnableDebugOutput.SetValue(StatusOutputManager.EnableDebugOutput);
        }

        /// <summary>
        /// Shutdown this component
        /// </summary>
        public void Shutdown()
        {
            IsComponentActive = false;
        }

        /// <summary>
        /// Finish initialization after all compontents are up.
        /// </summary>
        public void PostInitialize()
        {
        }

        /// <summary>
        /// Prepare for shutdown while components are available.
        /// </summary>
        public void PreShutdown()
        {
        }
    }
}
