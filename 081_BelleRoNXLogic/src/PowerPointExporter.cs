/*
 * Exports a slide to PowerPoint through an injected IPowerPointDataExporter, running each export
 * as a background job. Initialize supplies and initializes the exporter and Shutdown releases it;
 * exports work only in between. An export request packs its arguments into
 * ExportToPowerPointArguments, makes PowerPointExporterEnabled unmodifiable and sets IsBusy; the
 * job then takes the bitmap or file-path route, and the completion handler restores the parameter,
 * shows any error as a warning and stores it in Error. A request made while a job is running is
 * ignored without notice.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Parameters;
using Microsoft.Win32;


namespace BelleRo.NX.Logic
{
    public class PowerPointExporter
    {
        #region Data members

        private const string PowerPointExporterEnabledID = "PowerPointExporterEnabled";

      private const string _resourceFacilityName = "PowerPointExporter";

      private static readonly NotificationHelper s_notification = new NotificationHelper(_resourceFacilityName);

        /// <summary>
        /// One runner shared by both export overloads; its IsBusy state is what limits exports to
        /// one at a time.
        /// </summary>
        private readonly BackgroundJobRunner _runExportToPowerPoint;
        private IPowerPointDataExporter _PowerPointDataExporter { get; set; }

        public StateAccessParameter PowerPointExporterEnabled { get; private set; }

        /// <summary>
        /// Carries one request into the job; a non-empty BitmapFileNamePath selects the file route
        /// with Width and Height, otherwise BitMap is used.
        /// </summary>
        private class ExportToPowerPointArguments
        {
            public PowerPointExportParameters PowerPointArguments { get; set; }
            public RenderTargetBitmap BitMap { get; set; }
            public string BitmapFileNamePath { get; set; }

            public int Width { get; set; }
            public int Height { get; set; }
        }
        #endregion

        #region Public Members

        public PowerPointExporter()
        {
            _runExportToPowerPoint = ThreadManager.CreateJobRunner("ExportToPowerPoint");

            // Its modifiable flag is switched off while an export runs and back on when the job
            // ends or fails to start.
            PowerPointExporterEnabled = StateAccessParameter.Create(null, PowerPointExporterEnabledID, Facets.Invisible);
        }

        /// <summary>
        /// Passing null leaves export unavailable; a non-null exporter is initialized immediately.
        /// </summary>
        public void Initialize(IPowerPointDataExporter dataExporter)
        {
            _PowerPointDataExporter = dataExporter;

            if (_PowerPointDataExporter != null)
            {

                _PowerPointDataExporter.Initialize();
            }
        }

        public void Shutdown()
        {
            if (_PowerPointDataExporter != null)
            {
                _PowerPointDataExporter.Shutdown();
                _PowerPointDataExporter = null;
            }
        }

        /// <summary>
        /// Holds the error of the last completed job, or null after a success; starting a new job
        /// does not clear it.
        /// </summary>
        public Exception Error { get; private set; }

        public bool IsBusy { get; private set; }

        public bool IsPowerPointExportAvailable
        {
            get { return _PowerPointDataExporter != null; }
        }

        /// <summary>
        /// Checks HKEY_CLASSES_ROOT for a PowerPoint.Application subkey and closes it straight
        /// away; registry access failures are reported as handled and count as not installed.
        /// </summary>
        public bool IsPowerPointInstalled
        {

            get
            {
                try
                {
                    var root = Registry.ClassesRoot;
                    var excel = root.OpenSubKey("PowerPoint.Application");
                    if (excel != null)
                    {
                        excel.Close();
                    }
                    return excel != null;
                }
                catch (ObjectDisposedException ex)
                {
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Handled);
                    return false;
                }
                catch (System.Security.SecurityException ex)
                {
                   ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Handled);
                    return false;
                }
            }

        }
        #endregion
        #region Private Methods


        /// <summary>
        /// Runs when the job ends, successful or not; an exception thrown by the job, including the
        /// argument checks in the synchronous methods, is read from e.Error.
        /// </summary>
        private void _HandleExportToPowerPointJobCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            PowerPointExporterEnabled.SetIsModifiable(true);
            if (e.Error != null)
            {
                s_notification.Warning(6000, e.Error.Message);
            }


            Error = e.Error;
            IsBusy = false;
        }

        private void _HandleExportToPowerPointJobStarted(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            var arguments = e.Argument as ExportToPowerPointArguments;

            if (arguments == null)
                throw new DataExporterException("invalid arguments for running exporter");

            if (!string.IsNullOrEmpty(arguments.BitmapFileNamePath))
            {
                _SynchronousExportToPowerPoint(arguments.PowerPointArguments,
                                      arguments.BitmapFileNamePath, arguments.Width, arguments.Height);
            }
            else
            {
                _SynchronousExportToPowerPoint(arguments.PowerPointArguments, arguments.BitMap);
            }
        }

        /// <summary>
        /// Checks in order that an exporter is present, the arguments exist and the bitmap exists,
        /// then passes the slide title and bitmap on.
        /// </summary>
        private void _SynchronousExportToPowerPoint(PowerPointExportParameters powerPointArguments, RenderTargetBitmap bitmap)
        {
            if (!IsPowerPointExportAvailable)
                throw new DataExporterException("PowerPoint is not available; check for availability before using");
            if (powerPointArguments == null)
                throw new ArgumentNullException("powerPointArguments");
            if (bitmap == null)
                throw new ArgumentNullException("bitmap");


            _PowerPointDataExporter.ExportData(powerPointArguments.SlideTitle.GetValue(), bitmap);
        }

        private void _SynchronousExportToPowerPoint(PowerPointExportParameters powerPointArguments,
            string bitmapFileNamePath, int width, int height)
        {
            if (!IsPowerPointExportAvailable)
                throw new DataExporterException("PowerPoint is not available; check for availability before using");
            if (powerPointArguments == null)
                throw new ArgumentNullException("powerPointArguments");
            if (string.IsNullOrEmpty(bitmapFileNamePath))
                throw new ArgumentNullException("bitmapFileNamePath");
            if (height == 0)
                throw new ArgumentException("height cannot be zero", "height");

            // Dividing as double keeps the fraction: 1600 by 900 gives about 1.78, where integer
            // division would give 1; height zero is rejected above so the divisor is never zero.
            var aspectRatio = (double)width / height;
            _PowerPointDataExporter.ExportData(powerPointArguments.SlideTitle.GetValue(), bitmapFileNamePath, aspectRatio);
        }

        #endregion Private Methods

        #region Public methods

        /// <summary>
        /// Does nothing if a job is already running. The flags are set before BeginJob so the
        /// parameter is locked before the job can finish; if starting fails, both are restored, the
        /// failure is reported to the user and rethrown wrapped in DataExporterException.
        /// </summary>
        public void AsynchronousExportToPowerPoint(PowerPointExportParameters powerPointArguments,
                      RenderTargetBitmap bitmap)
        {
            if (!_runExportToPowerPoint.IsBusy)
            {
                var arguments = new ExportToPowerPointArguments()
                {
                    PowerPointArguments = powerPointArguments,
                    BitMap = bitmap
                };

                try
                {
                    PowerPointExporterEnabled.SetIsModifiable(false);
                    IsBusy = true;
                    _runExportToPowerPoint.BeginJob(
                        _HandleExportToPowerPointJobStarted, _HandleExportToPowerPointJobCompleted, arguments);
                }
                catch (ThreadManagerFailureException ex)
                {
                    IsBusy = false;
                    PowerPointExporterEnabled.SetIsModifiable(true);
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.UserVisible);
                    throw new DataExporterException("Error trying to start data export job", ex);
                }
            }
        }

        /// <summary>
        /// Same flow as the bitmap overload; width and height serve only to compute the aspect
        /// ratio sent with the file path.
        /// </summary>
        public void AsynchronousExportToPowerPoint(PowerPointExportParameters powerPointArguments,
            string bitmapFileName, int width, int height)
        {
            if (!_runExportToPowerPoint.IsBusy)
            {
                var arguments = new ExportToPowerPointArguments()
                {
                    PowerPointArguments = powerPointArguments,
                    BitmapFileNamePath = bitmapFileName,
                    Width = width,
                    Height = height
                };

                try
                {
                    PowerPointExporterEnabled.SetIsModifiable(false);
                    IsBusy = true;
                   _runExportToPowerPoint.BeginJob(
                        _HandleExportToPowerPointJobStarted, _HandleExportToPowerPointJobCompleted, arguments);
                }
                catch (ThreadManagerFailureException ex)
                {
                    IsBusy = false;
                    PowerPointExporterEnabled.SetIsModifiable(true);
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.UserVisible);
                    throw new DataExporterException("Error trying to start data export job", ex);
                }
            }
        }
        #endregion Public methods

    }
}
