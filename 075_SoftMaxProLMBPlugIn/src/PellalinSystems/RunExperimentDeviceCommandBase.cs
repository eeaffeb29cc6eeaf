/*
 * Base for commands that run an experiment on the imaging component and turn each well's summary
 * table into reader data for a data-ready sink. Run hooks the experiment-done and dataset-result
 * events, resets two completion signals, and then calls the subclass's StartExperiment. Each
 * dataset result whose ID matches the current experiment is converted under a lock. A summary row
 * becomes key-value ReadData at the well's row and column, which is wrapped with a progress
 * message and passed on. OnDone is raised asynchronously once both signals are set: the
 * experiment-done event has fired and the experiment reports all datasets created.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using GALRARIX.CommonComponents.ErrorHandling;
using System.Diagnostics.CodeAnalysis;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.ImagingSystemInterface;
using SoftMaxPro.LMBPlugIn.PellalinAccessors;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ReadDataTypes;
using SoftMaxPro.LMBPlugIn.Properties;
using ChecksumResult = SoftMaxPro.ReaderInterface.ChecksumResult;
using SettingsType = SoftMaxPro.ReaderInterface.SettingsType;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal abstract class RunExperimentDeviceCommandBase : EventClassDisposable, IDeviceCommand
    {
        public event VoidCommand OnDone;

        #region Data Members

        protected IImageProcessing _imageProcessing;
        protected IDataReady _dataReady;
        private readonly object _lockProcessData = new object();
        /// <summary>
        /// Set by the experiment-done event or by interruption; it is one of the two conditions
        /// gating OnDone.
        /// </summary>
        private readonly ManualResetEventSlim _experimentDone = new ManualResetEventSlim(false);
        /// <summary>
        /// Set once the current experiment reports IsDone after a dataset, or on interruption; it
        /// is the other condition gating OnDone.
        /// </summary>
        private readonly ManualResetEventSlim _imagesAnalyzed = new ManualResetEventSlim(false);
        private readonly object _lockExperimentDone = new object();
        protected bool _isCancelled;
        protected IExperiment _currentExperiment;
        /// <summary>
        /// Maps table column display names to reader accessor names when rows are converted.
        /// </summary>
        private readonly IAccessorDictionary _accessorDictionary = AccessorDictionaryFactory.CreateAccessorDictionary();

        #endregion

        #region Constructors

        protected RunExperimentDeviceCommandBase(IImageProcessing imageProcessing, IDataReady dataReady)
        {
            if (imageProcessing == null)
            {
                AcquisitionErrorStatics.ThrowExceptionInvalidArgument();
            }
            _imageProcessing = imageProcessing;
            _dataReady = dataReady;
            _isCancelled = false;
            IsThrowException = false;

        }

        #endregion

        #region Methods

        protected override void HookEvents()
        {
            _imageProcessing.EventExperimentDone += _instrument_EventExperimentDone;
            _imageProcessing.EventDatasetResults += _instrument_EventDatasetResults;
        }

        protected override void UnhookEvents()
        {
            _imageProcessing.EventExperimentDone -= _instrument_EventExperimentDone;
            _imageProcessing.EventDatasetResults -= _instrument_EventDatasetResults;
        }

        private void _OnReadStatusCompleted()
        {
            if (OnDone != null)
            {
				OnDone.BeginInvoke(null, null);
            }
        }

        /// <summary>
        /// Returns early unless both signals are set, so whichever of the two events completes the
        /// pair is the one that raises OnDone and unhooks.
        /// </summary>
        private void _OnExperimentDone()
        {
            lock (_lockExperimentDone)
            {
                if (!_imagesAnalyzed.IsSet || !_experimentDone.IsSet)
                {
                    return;
                }
            }
            _OnReadStatusCompleted();
            UnhookEvents();
        }

        private void _instrument_EventExperimentDone(object sender, ExperimentDoneEventArgs e)
        {
            _experimentDone.Set();
            _OnExperimentDone();
        }

        private void _instrument_EventDatasetResults(object sender, DatasetProcessingResultsEventArgs e)
        {
            // Results with no payload, results arriving while no experiment is current, and
            // results carrying another experiment's ID are ignored. The ID is compared
            // case-sensitively with the experiment's result set name.
            if (e == null || e.Results == null || _currentExperiment == null || !string.Equals(e.Results.ExperimentID, _currentExperiment.ResultSetName))
            {
                return;
            }
            lock (_lockProcessData)
            {
                try
                {
                    // A result without a summary table still counts as a created dataset, but
                    // nothing is sent to the sink.
                    if (e.Results.SummaryResults != null)
                    {
                        LoggerHelper.Debug(": Well " + e.Results.WellY.ToString(CultureInfo.InvariantCulture) + "-" + e.Results.WellX.ToString(CultureInfo.InvariantCulture) + " data received");

                        DataTable result = e.Results.SummaryResults;
                        RowColumn rowColumn = new RowColumn(e.Results.WellY, e.Results.WellX);
                        Collection<RowColumnBase> rcCol = new Collection<RowColumnBase> { rowColumn };
                        // The jagged array is sized only up to this well. For RowIndex 2 and
                        // ColumnIndex 5 it has one plate of 3 rows, only row 2 gets 6 slots, and
                        // only [0][2][5] is filled.
                        ReadData[][][] readDataArray = new ReadData[1][][];
                        readDataArray[0] = new ReadData[rowColumn.RowIndex + 1][];
                        readDataArray[0][rowColumn.RowIndex] = new ReadData[rowColumn.ColumnIndex + 1];

                        // Each row is converted into the same well slot, so the last row's data is
                        // what is sent.
                        for (int r = 0; r < result.Rows.Count; r++)
                        {
                            readDataArray[0][rowColumn.RowIndex][rowColumn.ColumnIndex] = ProcessExperimentTablesRow(result, result.Rows[r].ItemArray);
                        }
                        
                        // The progress text counts the dataset being sent: with 4 created of 96
                        // expected it shows 5 of 96, because SetDatasetCreated runs only after the
                        // message is built.
                        var readingItemProgressMsg = string.Format(CultureInfo.CurrentCulture, Resources.MsgReadingItemProgress,
                                                                   _currentExperiment.DatasetsCreated() + 1,
                                                                   _currentExperiment.DatasetsExpected());
                        var args = new DataReadyEventArgs(new ReadAcquiredData(readDataArray,0, 0.0, 0, ChecksumResult.NotAvailable,
                                                                               SettingsType.Results, rcCol, 0, readingItemProgressMsg));
                        _currentExperiment.SetDatasetCreated();
                        if (_dataReady != null)
                        {
                            _dataReady.DataReadyEvent(args);
                        }
                    }
                    else
                    {
                        _currentExperiment.SetDatasetCreated();
                    }
                }
                catch (Exception ex)
                {
                    // A failure while building or sending the data is recorded and not rethrown,
                    // so the done check below still runs.
                    SetLastError(PellalinSystemsDeviceErrors.EventDataGeneral, ex);
                }
            }
            // Checked outside the data lock. When the experiment reports every dataset done, the
            // images-analyzed signal is set and the combined done check runs.
            if (_currentExperiment.IsDone())
            {
                _imagesAnalyzed.Set();
                _OnExperimentDone();
            }
        }

        /// <summary>
        /// Builds one key-value ReadData from a table row. It matches column i's name against
        /// accessor display names and stores the row value under each matching accessor name.
        /// Columns with no name, or named No Measurements, are skipped. The finally block adds
        /// entries even after a conversion exception, with the value left as NaN. If the exception
        /// came before matching, the accessor list is empty and nothing is added for that column.
        /// </summary>
        private ReadData ProcessExperimentTablesRow(DataTable dataTable, object[] objects)
        {
            if (objects == null)
            {
                throw new ArgumentNullException("objects");
            }
            var readData = new ReadData {Time = 0, IsKeyValueData = true};
            var list = _accessorDictionary.AvailableAccessors.ToList();
            for (int i = 0; i < objects.Count(); i++)
            {
                var currentAccessor = new List<IReaderAccessor>();
                double convertedValue = double.NaN;
                try
                {
                    var currentColumn = dataTable.Columns[i];
                    if(currentColumn == null)
                    {
                        LoggerHelper.Debug("RunExperimentDeviceCommandBase received data with no DataTable representation");
                        continue;
                    }

                    var columnName = currentColumn.ColumnName;
                    if (string.IsNullOrEmpty(columnName) || columnName.Equals("No Measurements"))
                    {
                        continue;  // no data to add
                    }
                    convertedValue = GetExperimentValue(objects[i]);
                    // Several accessors may share a display name; each of them receives the same
                    // value.
                    currentAccessor.AddRange(list.Where(a => a.DisplayName == columnName));
                }
                catch (Exception ex)
                {
                    SetLastError(PellalinSystemsDeviceErrors.EventDataConvert, ex);
                }
                finally
                {
                    foreach (var ca in currentAccessor)
                    {
                        readData.MapData.Add(ca.AccessorName, convertedValue);
                    }
                }
            }
            return readData;
        }

        /// <summary>
        /// Converts a cell to double with the invariant culture, so the text 1.5 parses the same
        /// under any user locale. Null and DBNull give NaN, and cast or overflow failures record an
        /// error and also give NaN. Other conversion exceptions, such as a FormatException for
        /// non-numeric text, reach the caller's catch.
        /// </summary>
        private Double GetExperimentValue(object obj)
        {
            if (obj == null || obj is DBNull)
            {
                return double.NaN;
            }

            try
            {
                return (double)Convert.ChangeType(obj, typeof(Double), CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException ex)
            {
                SetLastError(PellalinSystemsDeviceErrors.EventDataCast, ex);
            }
            catch (OverflowException ex)
            {
                SetLastError(PellalinSystemsDeviceErrors.EventDataOverflowResult, ex);
            }
            return Double.NaN;
        }

        /// <summary>
        /// Marks the run cancelled and sets both completion signals so that nothing waits on them,
        /// then detaches the handlers; OnDone is not raised here.
        /// </summary>
        public void SetInterrupted()
        {
            _isCancelled = true;
            if (_experimentDone != null)
            {
                _experimentDone.Set();
            }
            if (_imagesAnalyzed != null)
            {
                _imagesAnalyzed.Set();
            }
            UnhookEvents();
        }

        private void ResetEvents()
        {
            if (_experimentDone != null)
            {
                _experimentDone.Reset();
            }
            if (_imagesAnalyzed != null)
            {
                _imagesAnalyzed.Reset();
            }
        }

        protected abstract bool StartExperiment();

        public bool Run()
        {
            // hook events before running in case it finish too quickly
            HookEvents();
            // Signals are reset after hooking and before starting, so leftovers from a previous
            // run cannot satisfy the done check.
            ResetEvents();

            var res =  StartExperiment();

            return res;
        }

        /// <summary>
        /// Unhooks before asking the imaging component to stop, so this command ignores events
        /// raised after the stop request; it then marks the run interrupted.
        /// </summary>
        public virtual void Stop()
        {
            UnhookEvents();
            _imageProcessing.StopExperiment();
            SetInterrupted();
        }

        /// <summary>
        /// Error cleanup performs a full stop, including the stop request to the imaging component.
        /// </summary>
        protected override void OnErrorCleanUp()
        {
            Stop();
        }

        #endregion
    }
}
