using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Security;
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Parameters;
using Microsoft.Win32;

namespace BelleRo.Measurement
{
    /// <summary>
    /// Component class that provides the Measurement subsystem with a capability to export data into XLS format.
    /// <para>NOTE: The export runs as a background job; only one export can run at a time.</para>
    /// </summary>
    public class ExcelMeasurementExporter
    {
        #region static constants and instances

        private static readonly NotificationHelper s_notification = new NotificationHelper("Measurement Subsystem");

        #endregion

        #region private constants

        private const string _resourceFacilityName = "Measurement Subsystem";
        private const string ExcelExporterEnabledID = "ExcelExporterEnabled";

        #endregion // private constants

        #region fields

        private readonly BackgroundJobRunner _runExportToExcel;

        #endregion // fields

        #region constructor

        /// <summary>
        /// Constructs a new instance of the Measurement Data Exporter class
        /// </summary>
        public ExcelMeasurementExporter()
        {
            // One runner per exporter instance; its IsBusy flag is what keeps a second export from
            // starting while one is still in progress.
            _runExportToExcel = ThreadManager.CreateJobRunner("ExportToExcel");

            // Created with a null owner and the PersistState facet, so the enabled flag is kept
            // apart from any parameter suite and its state is persisted.
            ExcelExporterEnabled = StateAccessParameter.Create(
                null,
                ExcelExporterEnabledID,
                Facets.ReadWriteSerialize);
        }

        #endregion // constructor

        #region public methods

        /// <summary>
        /// Initializes the exporter object with a concrete exporter object
        /// </summary>
        /// <param name="dataExporter"></param>
        public void Initialize(IExcelDataExporter dataExporter)
        {
            _ExcelDataExporter = dataExporter;

            // A null exporter is accepted; IsExcelExportAvailable then stays false and any export
            // job fails with DataExporterException.
            if (_ExcelDataExporter != null)
            {
                _ExcelDataExporter.Initialize();
            }
        }

        /// <summary>
        /// Teardown method for the Measurement Data Export object
        /// </summary>
        public void Shutdown()
        {
            if (_ExcelDataExporter != null)
            {
                _ExcelDataExporter.Shutdown();
                // Clearing the reference makes IsExcelExportAvailable false, so an export started
                // after shutdown fails instead of calling a torn-down exporter.
                _ExcelDataExporter = null;
            }
        }

        /// <summary>
        /// Determines if excel has been installed on the local machine
        /// </summary>
        public bool IsExcelInstalled
        {
            get
            {
                var isInstalled = false;
                try
                {
                    // Only the presence of the ProgID key is checked; it is closed at once and
                    // never read.
                    var excelKey = Registry.ClassesRoot.OpenSubKey("Excel.Application");
                    if (excelKey != null)
                    {
                        excelKey.Close();
                    }

                    // Registry failures leave this false, so a caller cannot tell an access error
                    // from a missing installation.
                    isInstalled = excelKey != null;
                }
                catch (ObjectDisposedException ode)
                {
                    ExceptionReporter.Reporter.HandleException(ode, ExceptionStatus.CaughtAndContinued);
                }
                catch (SecurityException se)
                {
                    ExceptionReporter.Reporter.HandleException(se, ExceptionStatus.CaughtAndContinued);
                }

                return isInstalled;
            }
        }

        /// <summary>
        /// Writes measurements to an excel file synchronously
        /// </summary>
        /// <param name="excelArguments"></param>
        /// <param name="tables"></param>
        private void _SynchronousExportToExcel(
            ExcelMeasurementExportParameters excelArguments,
            IEnumerable<DataTable> tables)
        {
            // Runs on the worker thread, so these exceptions surface as the completed event's
            // Error, not to the caller of AsynchronousExportToExcel.
            if (!IsExcelExportAvailable)
            {
                throw new DataExporterException("Excel is not available; check for availability before using");
            }

            if (excelArguments == null)
            {
                throw new ArgumentNullException("excelArguments");
            }

            if (tables == null)
            {
                throw new ArgumentNullException("tables");
            }

            _ExcelDataExporter.ExportData(excelArguments.WorksheetTitle.GetValue(), tables);
        }

        /// <summary>
        /// Writes measurements to an excel file asynchronously
        /// </summary>
        public void AsynchronousExportToExcel(
            ExcelMeasurementExportParameters excelArguments,
            IEnumerable<DataTable> tables)
        {
            // A request made while a job is running is dropped silently, not queued, and the
            // caller gets no signal that it was ignored.
            if (_runExportToExcel.IsBusy)
            {
                return;
            }

            // Only references are captured; the tables are enumerated later on the worker thread,
            // so callers should not change them until IsBusy goes false.
            var args = new ExportToExcelArguments
            {
                ExcelArguments = excelArguments,
                Tables = tables
            };

            try
            {
                // parameters cannot be changed during export
                ExcelExporterEnabled.SetIsModifiable(false);
                // Set before BeginJob so IsBusy already reads true while the job runs; the
                // completed handler is the only normal path that clears it.
                IsBusy = true;
                _runExportToExcel.BeginJob(_HandleExportToExcelJobStarted, _HandleExportToExcelJobCompleted, args);
            }
            catch (ThreadManagerFailureException tmfe)
            {
                // Undo both state changes in reverse order so a failed start leaves the exporter
                // idle and modifiable before the exception is rethrown.
                IsBusy = false;
                ExcelExporterEnabled.SetIsModifiable(true);
                ExceptionReporter.Reporter.HandleException(tmfe, ExceptionStatus.CaughtAndPropagating);
                throw new DataExporterException("Error trying to start data export job", tmfe);
            }
        }

        #endregion // public methods

        #region private properties

        private class ExportToExcelArguments
        {
            public ExcelMeasurementExportParameters ExcelArguments { get; set; }
            public IEnumerable<DataTable> Tables { get; set; }
        }

        private IExcelDataExporter _ExcelDataExporter { get; set; }

        #endregion // private properties

        #region public properties

        /// <summary>
        /// A Boolean parameter holding on to whether the exporter is enabled
        /// </summary>
        public StateAccessParameter ExcelExporterEnabled { get; private set; }

        /// <summary>
        /// Gets a value indicating whether an exporter has been injected and is available for excel export
        /// </summary>
        public bool IsExcelExportAvailable
        {
            get
            {
                return _ExcelDataExporter != null;
            }
        }

        public Exception Error { get; private set; }

        public bool IsBusy { get; private set; }

        #endregion // public properties

        #region job management methods and event handlers

        /// <summary>
        /// Method that is called when the worker thread finishes executing <see cref="_HandleExportToExcelJobStarted"/>.
        /// Records any error and makes the exporter parameters modifiable again.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _HandleExportToExcelJobCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // The failure is reported here as a warning and also kept in Error, so callers can
                // check it after IsBusy returns to false.
                s_notification.Warning(1201, e.Error.Message);
            }
            // Overwritten on every completion, so a successful run clears the error of an earlier
            // failed one.
            Error = e.Error;

            // Unlocked before IsBusy is cleared, so any code that sees IsBusy false can already
            // change the enabled setting.
            ExcelExporterEnabled.SetIsModifiable(true);
            IsBusy = false;
        }

        /// <summary>
        /// Method that is called when the exporter is started (i.e. <see cref="BackgroundJobRunner.BeginJob"/> is called
        /// in <see cref="ExcelMeasurementExporter.AsynchronousExportToExcel"/> method.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _HandleExportToExcelJobStarted(object sender, DoWorkEventArgs e)
        {
            // The argument is always the ExportToExcelArguments built in
            // AsynchronousExportToExcel; the null check guards against any other payload.
            var args = e.Argument as ExportToExcelArguments;
            if (args == null)
            {
                throw new DataExporterException("invalid arguments for running exporter");
            }

            _SynchronousExportToExcel(args.ExcelArguments, args.Tables);
        }
        #endregion // job management methods and event handlers
    }
}
