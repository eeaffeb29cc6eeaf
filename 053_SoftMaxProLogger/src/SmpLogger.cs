using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using GALRARIX.CommonComponents.Logging;

namespace SoftMaxPro.Logger {
    /// <summary>
    /// SMP-specific shared log handling
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Error", Justification = "SMP Specific Class")]
    [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", MessageId = "SmpLogger", Justification = "SMP Specific Class")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "no checking required")]
    public static class SmpLogger {
        /// <summary>
        /// Event priority for the 'Error' messages
        /// </summary>
        private const int mDefaultPriority = (int)EventPriority.Trace;

        /// <summary>
        /// Sends a trace message, appending the details when given.
        /// </summary>
        /// <param name="eventId">Event Id</param>
        /// <param name="message">Message</param>
        /// <param name="details">Details</param>
        public static void Trace(TraceEventId eventId, string message, string details = null) {
            // Details are appended only when they are non-empty, so a null or empty value leaves
            // the message unchanged and adds no trailing separator.
            if (!string.IsNullOrEmpty(details)) {
                message = string.Format(CultureInfo.InvariantCulture, "{0}, {1}", message, details);
            }
            // eventId is not passed on; every trace goes to the logger's Info level.
            var logger = LoggerFactory.Logger;
            // When no logger has been set up, the message is dropped without an error. Every
            // method here follows this rule, so logging never throws just because the service is
            // missing.
            if (logger != null) {
                logger.Info(message);
            }
        }

        /// <summary>
        /// A method that logs a debug message using the SMP logging libraries.
        /// </summary>
        /// <param name="eventId">Event Id</param>
        /// <param name="message">String to report</param>
        public static void Debug(TraceEventId eventId, string message) {
            // eventId is accepted only so the signature matches Trace; it is not passed to the
            // logger.
            var logger = LoggerFactory.Logger;
            if (logger != null) {
                logger.Debug(message);
            }
        }

        /// <summary>
        /// A method that logs a warning message using the SMP logging libraries.
        /// </summary>
        /// <param name="message">String to report</param>
        public static void Warn(string message) {
            // Warnings carry no event id or suffix; the text is passed through exactly as given.
            var logger = LoggerFactory.Logger;
            if (logger != null) {
                logger.Warning(message);
            }
        }

        /// <summary>
        /// A method that logs an error message using the SMP logging libraries.
        /// </summary>
        /// <param name="message">String to report</param>
        public static void Error(string message) {
            // The suffix reports mDefaultPriority, which holds the Trace value (4) even though the
            // category text says "Error". It is formatted with the current culture, unlike Trace,
            // which uses the invariant culture.
            message += string.Format(
                    CultureInfo.CurrentCulture,
                    @", Category: {0}\r\nPriority: {1}\r\n",
                    "Error",
                    mDefaultPriority);
            // The logger is read again on each call rather than cached, so a logger set up after
            // start-up is picked up by the next message.
            var logger = LoggerFactory.Logger;
            if (logger != null) {
                logger.Error(message);
            }
        }
        /// <summary>
        /// A method that logs a fatal message using the SMP logging libraries.
        /// </summary>
        /// <param name="message">String to report</param>
        public static void Fatal(string message) {
            // Fatal messages go through unchanged, without the category and priority suffix that
            // Error adds.
            var logger = LoggerFactory.Logger;
            if (logger != null) {
                logger.Fatal(message);
            }
        }
        /// <summary>
        /// A method that records just a test trace for testing purposes only.
        /// </summary>
        /// <param name="message">Message to write as a test comment.</param>
        [Conditional("DEBUG")]
        public static void TestTrace(string message) {
            // Because of the Conditional attribute, calls to this method are removed when the
            // calling code is built without DEBUG, and the message text is never evaluated.
            var logger = LoggerFactory.Logger;
            if (logger != null) {
                logger.Info(message);
            }
        }
    }

    /// <summary>
    /// Event Priority Enumeration
    /// </summary>
    public enum EventPriority {
        /// <summary>
        /// Fatal
        /// </summary>
        Fatal = 0,

        /// <summary>
        /// Critical (Event Loss)
        /// </summary>
        Critical = 1,

        /// <summary>
        /// Warning
        /// </summary>
        Warning = 2,

        /// <summary>
        /// Debug
        /// </summary>
        Debug = 3,

        /// <summary>
        /// Trace
        /// </summary>
        Trace = 4,

        /// <summary>
        /// Info
        /// </summary>
        Info = 5,

        /// <summary>
        /// Optional, always logged.
        /// </summary>
        Optional = 99
    }

    /// <summary>
    /// Event IDs for TraceEvent
    /// </summary>
    public enum TraceEventId {
        /// <summary>
        /// Program open
        /// </summary>
        ApplicationStart,

        /// <summary>
        /// Program close.
        /// </summary>
        ApplicationExit,

        /// <summary>
        /// Power mode event.
        /// </summary>
        WindowsPowerModeChanged,

        /// <summary>
        /// System is going to sleep.
        /// </summary>
        WindowsSuspended,

        /// <summary>
        /// System is resuming from sleeping.
        /// </summary>
        WindowsResumed,

        /// <summary>
        /// Error Reporting
        /// </summary>
        ErrorHandling,

        /// <summary>
        /// File open
        /// </summary>
        FileOpen = 100,

        /// <summary>
        /// File save
        /// </summary>
        FileSave,

        /// <summary>
        /// File close
        /// </summary>
        FileClose,

        /// <summary>
        /// File auto save.
        /// </summary>
        AutoSave,

        /// <summary>
        /// Start read
        /// </summary>
        ReadStart = 200,

        /// <summary>
        /// Stop read
        /// </summary>
        ReadStop,

        /// <summary>
        /// Read complete
        /// </summary>
        ReadCompleted,

        /// <summary>
        /// Raw data received
        /// </summary>
        DataReceived,

        /// <summary>
        /// Raw data pushed
        /// </summary>
        DataPushed,

        /// <summary>
        /// Data ready
        /// </summary>
        DataReady,

        /// <summary>
        /// Stop polling
        /// </summary>
        StopPolling,

        /// <summary>
        /// Status changed
        /// </summary>
        StatusChanged,

        /// <summary>
        /// COM port errors
        /// </summary>
        ComPortErrors,

        /// <summary>
        /// Read settings updated
        /// </summary>
        ReadSettingsChanged = 300,

        /// <summary>
        /// Reduction changed
        /// </summary>
        ReductionChanged,

        /// <summary>
        /// Display options changed
        /// </summary>
        DisplayOptionsChanged,

        /// <summary>
        /// Template changed
        /// </summary>
        TemplateChanged,

        /// <summary>
        /// Exp trace set
        /// </summary>
        TraceSet = 400,

        /// <summary>
        /// Exp trace clear
        /// </summary>
        TraceCleared,

        /// <summary>
        /// Automation trace event
        /// </summary>
        Automation = 500,

        /// <summary>
        /// Data range.
        /// </summary>
        DataRangeChanged,

        /// <summary>
        /// Device detection.
        /// </summary>
        DeviceDetection,

        /// <summary>
        /// Warning.
        /// </summary>
        Warning,

        /// <summary>
        /// Plate library file saved.
        /// </summary>
        FileSaved,

        /// <summary>
        /// Plate settings updated from the plate library.
        /// </summary>
        PlateLibraryChanged,

        /// <summary>
        /// Compound source library saved.
        /// </summary>
        CompoundSourceLibrarySerializerPartialLibrary,

        /// <summary>
        /// Reader plug-in read handling.
        /// </summary>
        ReaderPlugin,

        /// <summary>
        /// Reader plug-in data pushed to the document.
        /// </summary>
        ReaderPluginPushData,

        /// <summary>
        /// Serial reader models: status, port discovery, read timing and data, event handling,
        /// polling, interface tracking errors and information.
        /// </summary>
        Readers,
        ComPortDiscovery,
        ReadTimings,
        ReadData,
        EventHandling,
        Polling,
        InterfaceTrackingError,
        Information,
        // Names the view controller (040) uses.
        ApplicationUI,
        DocumentController,
        DataPersistence,
        PlateSectionRead,
        TimeMessage,
        DocumentClose,
        PlateSectionViewController,
        ReadStarted,
        ReductionSettingsChanged,
        DocumentAutoSaveStart,
        DocumentOpen,
        DocumentOperation,
        Error,
        ExperimentSectionDelete,
        PlateSection,
        // Names the multimode read (038) uses.
        ConnectionStatus,
        Update,
        // Names the Paradigm plug-in (086) uses.
        DataPathFactory_DataPathEvents = 601,
        DiagnosticsInfo = 602,
        Fwu = 603,
        GimliReaderModel = 604,
        ParadigmPlugIn = 605,
        ParadigmPlugInError = 606,
        ReaderModel_DiagnosticsMode = 607,
        // Names the view controller (040) uses.
        Application,
        HelpTopic,
        SerializablePlateSection,
        // Name the EmaxPlus model (183) uses.
        EMaxRead,
        // Names the SpecL model (137) uses.
        ReaderRead,
        SpectraMaxLPlugin,
        ReaderDataProcessing,
        ReaderStopRead,
        Toolbar,
        SPECL_WARNING,
        SPECL_ERROR,
        ReaderHardware,
        SpecLReaderUtility,
        ExceptionError,
        Default,
        Custom05,
        // Names the FilterMax plug-in (096) uses.
        InstrumentError,
        InstrumentInitialize,
        // Names the desktop program (063) uses.
        UserInteraction = 5000,
        PlateEditor,
        ExportFile,
        Operational,
        PROCESS_START,
        SectionHierarchyWidget,
        SmpClosedApplication,
        CuvetteSetSectionReadSettingsUpdated
    }
}
