namespace BelleRo.Measurement
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;

    using BelleRo.ErrorHandling;
    using BelleRo.Globals;
    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Core;
    using BelleRo.Utilities.Parameters;

    public class FileMeasurementExporter
    {
        #region Private Constants and Fields
        private class ExportToFileParameters
        {
            public FileMeasurementExportParameters ExportParameters { get; set; }

            public IEnumerable<DataTable> Tables { get; set; }
        }

        private const string FileExporterEnabledID = "FileExporterEnabled";

        private readonly BackgroundJobRunner _runExportToFile;

        private const string _resourceFacilityName = "FileExporter";
        private static readonly NotificationHelper s_notification = new NotificationHelper(_resourceFacilityName);

        #endregion Private Constants and Fields

        #region Private Properties

        private FileDataExporter _FileDataExporter
        {
            get { return Singleton<FileDataExporter>.UniqueInstance; }
        }

        #endregion Private Properties

        #region Constructor

        public FileMeasurementExporter()
        {
            // One job runner is used for each exporter, so only one export runs at a time.
            _runExportToFile = ThreadManager.CreateJobRunner("ExportToFile");
            FileExporterEnabled = StateAccessParameter.Create(null, FileExporterEnabledID, Facets.ReadWriteSerialize);
        }

        #endregion Constructor

        #region Public Properties

        public StateAccessParameter FileExporterEnabled { get; private set; }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Called when [export to file job completed].
        /// </summary>
        /// <remarks>
        /// This is an asynchronous return point for the background thread job method, which is 
        /// excuted in a thread other than the main thread. 
        /// </remarks>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The completion arguments, holding any error of the job.</param>
        private void _HandleExportToFileJobCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The job's error is kept in Error until the next export completes and overwrites it.
            Error = e.Error;
            if (Error != null)
            {
                s_notification.Error(1200, Error.Message);
            }

            // The setting is unlocked and IsBusy is cleared on both success and failure, undoing
            // what AsynchronousExportToFile set before the job began.
            FileExporterEnabled.SetIsModifiable(true);
                
            IsBusy = false;
        }

        public Exception Error { get; private set; }

        /// <summary>
        /// Called when [export to file job started].
        /// </summary>
        /// <remarks>
        /// This method is executed in a background thread to do the export. Ensure that nothing in the
        /// cross-thread access list is touched in this method.
        /// </remarks>
        /// <param name="sender">Unused argument. </param>
        /// <param name="e">The argument must hold the export parameters and tables.</param>
        private void _HandleExportToFileJobStarted(object sender, DoWorkEventArgs e)
        {
            // Retrieve the parameters
            var p = e.Argument as ExportToFileParameters;
            // A wrong argument type throws on the background thread. The runner reports it through
            // the completion handler's e.Error.
            if (p == null)
            {
                throw new DataExporterException("invalid arguments for running exporter");
            }

            _SynchronousExportToFile(p.ExportParameters, p.Tables);
        }

        private void _SynchronousExportToFile(FileMeasurementExportParameters exportParameters, IEnumerable<DataTable> tables)
        {
            if (exportParameters == null)
            {
                throw new ArgumentNullException("exportParameters");
            }

            if (tables == null)
            {
                throw new ArgumentNullException("tables");
            }

            try
            {
                // Only CSV and XLS are handled. Any other file type skips the open step and goes
                // straight to ExportData.
                switch (exportParameters.FileType.GetValueAsEnum())
                {
                    case DataExportFileType.Csv:
                        _FileDataExporter.OpenCsvFile(exportParameters.Path.GetValue());
                        break;
                    case DataExportFileType.Excel:
                        _FileDataExporter.OpenExcelFile(exportParameters.Path.GetValue());
                        // Excel output needs a worksheet before any data is written. CSV has no
                        // worksheet step.
                        _FileDataExporter.AddExcelWorksheet(exportParameters.WorksheetTitle.GetValue());
                        break;
                }

                _FileDataExporter.ExportData(tables);
            }
            finally
            {
                // CloseFile runs whether or not the export succeeds, so a failed write or worksheet
                // does not leave the file open in the shared exporter.
                _FileDataExporter.CloseFile();
            }
        }

        #endregion Private Methods

        #region Public Methods

        public bool IsBusy { get; private set; }

        public void AsynchronousExportToFile(FileMeasurementExportParameters exportParameters, IEnumerable<DataTable> tables)
        {
            // When an export is already running, the request is dropped silently. It is neither
            // queued nor reported as an error.
            if (!_runExportToFile.IsBusy)
            {
                var p = new ExportToFileParameters { ExportParameters = exportParameters, Tables = tables };
                try
                {
                    // The enabled setting is locked and IsBusy is set before the job starts, so
                    // the completion handler always finds both set.
                    FileExporterEnabled.SetIsModifiable(false);
                    IsBusy = true;
                    _runExportToFile.BeginJob(_HandleExportToFileJobStarted, _HandleExportToFileJobCompleted, p);
                }
                catch (ThreadManagerFailureException e)
                {
                    // If the job could not start, the flags are restored here, because the
                    // completion handler will never run.
                    IsBusy = false;
                    FileExporterEnabled.SetIsModifiable(true);
                    ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Final);
                    throw new DataExporterException("Error trying to start data export job", e);
                }
            }
        }

        #endregion Public Methods
    }
}
