/*
 * Runs a one-shot prescreen read on a fluorescence-type detect method and reports its progress as
 * an imaging operation. Execute builds reader settings from the first visible cartridge with a
 * suitable method, then starts a read that calls back into this object as its IDataReady. Acquired
 * data is forwarded asynchronously as PrescreenData through DataResults. Read status changes
 * become OperationDone or a recorded error, and they also set the _stopping event that Stop waits
 * on. _lockObject serialises Execute, Stop, error cleanup and status handling.
 */
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.ImagingSystemInterface;
using SoftMaxPro.Logger;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;
using System;
using System.Linq;
using System.Threading;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Carries one block of acquired read data out through the DataResults event.
    /// </summary>
    internal class PrescreenData : DataResultsArgs
    {
        internal PrescreenData(AcquiredData acquiredData)
        {
            AcquiredData = acquiredData;
        }
        internal AcquiredData AcquiredData { get; private set; }
    }
    /// <summary>
    /// _isStopping tells the status handler whether a Failed read is an expected result of Stop or
    /// a real prescreen error.
    /// </summary>
    internal class PrescreenOperation :  ErrorHandlingImplDisposable, IImagingOperation, IDataReady
    {
        private readonly IMiniMaxSettings _lmbSettings;
        private IParadigmRead _read;
        private bool _isStopping;
        private readonly object _lockObject = new object();
        private readonly ManualResetEventSlim _stopping = new ManualResetEventSlim(false);

        internal static IImagingOperation GetOperation(IMiniMaxSettings lmbSettings)
        {
            return new PrescreenOperation(lmbSettings);
        }

        public event ImageResultsHandler ImageCaptured = (CapturedImageInfo a) => { };

        private PrescreenOperation(IMiniMaxSettings lmbSettings)
        {
            _isStopping = false;
            _lmbSettings = lmbSettings;
            // ImageCaptured is cleared here and never raised by this class, so subscribers get no
            // image events from a prescreen.
            ImageCaptured = null;
        }

        /// <summary>
        /// Releases any Stop call waiting on _stopping and detaches from the read when an error is
        /// handled.
        /// </summary>
        protected override void OnErrorCleanUp()
        {
            lock (_lockObject)
            {
                _isStopping = false;
                _stopping.Set();
                UnhookEvents();
            }
        }

        protected override void UnhookEvents()
        {
            if (_read == null)
                return;

            _read.ReadStatusChanged -= read_ReadStatusChanged;
        }

        public void DataReadyEvent(DataReadyEventArgs e)
        {
            // BeginInvoke runs handlers on a pool thread; if the data is not an AcquiredData, the
            // PrescreenData carries null.
            if (DataResults != null) DataResults.BeginInvoke(this, new PrescreenData(e.AcquiredData as AcquiredData), null, null);
        }

        public void Stop()
        {
            lock (_lockObject)
            {
                _isStopping = true;
                // Resetting before StopRead stops a Set left over from an earlier run from ending
                // the wait at once.
                _stopping.Reset();
                if (_read != null)
                {
                    _read.StopRead();
                }
                // Waits at most 5000 ms for a Failed or Completed status or error cleanup; the
                // result is ignored, so Stop continues after a timeout.
                _stopping.Wait(5000);
            }
            UnhookEvents();
        }

        public void Execute()
        {
            lock (_lockObject)
            {
                // Clearing the flag makes a Failed status from this run count as an error, not as
                // a stop.
                _isStopping = false;
                DoPrescreen();
            }
        }
       
        /// <summary>
        /// Minimal read arguments for the prescreen: only PlateInfo is supplied,
        /// ExternalDataReadArgs is null, no workflow is running and ReadPlateDataArgs throws if
        /// read.
        /// </summary>
        class ReadArgs : IReadArgsBase
        {
            internal ReadArgs(IPlateInfo plateInfo)
            {
                PlateInfo = plateInfo;
            }
            public IPlateInfo PlateInfo
            {
                get;
                private set;
            }

            public IExternalDataReadArgs ExternalDataReadArgs
            {
                get
                {
                    return null;
                }
            }

            public IReadPlateDataArgs ReadPlateDataArgs
            {
                get { throw new NotImplementedException(); }
            }
            public bool IsWorkflowRunning
            {
                get
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns settings for the first qualifying method found, scanning cartridges in pool
        /// order, or null when no cartridge offers one.
        /// </summary>
        private ILMBSettings GetFluorescenceSettings()
        {
            ILMBSettings logLmbSettings = LMBSettings.CreateLMBSettings(_lmbSettings);

            var readerModel = _lmbSettings.GetCurrentReaderModel();
            foreach (var cartridge in readerModel.GetVisibleCartridgePool())
            {
                if (cartridge == null)
                    continue;
                
                // The non-short-circuit | on booleans gives the same result as ||; only methods
                // that report CanSingle are kept.
                var detectMethod = readerModel.GetMethodsFromSelectedCartridge(cartridge.Name)
                    .Where(method => method.Technique == Apex.Extensibility.Interfaces.MeasureTech.FluorescenceIntensityTop
                                | method.Technique == Apex.Extensibility.Interfaces.MeasureTech.TimeResolvedFluorescence
                                | method.Technique == Apex.Extensibility.Interfaces.MeasureTech.Luminescence
                                | method.Technique == Apex.Extensibility.Interfaces.MeasureTech.AlphaScreen)
                    .Select(method => readerModel.GetDetectMethod(cartridge.Name, method.Technique))
                    .Where(methodToSet => methodToSet.CanSingle);

                // The loop body always returns, so only the first qualifying method of the first
                // qualifying cartridge is used.
                foreach (var method in detectMethod)
                {
                    //changes made to support any reader model read
                    logLmbSettings.SetCurrentReaderModel(readerModel);
                    logLmbSettings.SelectedCartridge = cartridge.Name;
                    logLmbSettings.DetectMethod = method;
                    logLmbSettings.SetMethod(method.MeasTech);
                    ((IMultimodeSettings)logLmbSettings).ShowOptimizationDialog = false;

                    // The optimisation dialog flag is cleared on the multimode settings and also
                    // on MoreSettings when that is a ParadigmMoreSettings.
                    var moreSettings = logLmbSettings.MoreSettings as ParadigmMoreSettings;
                    if (moreSettings != null && moreSettings.ShowOptimizationDialog == true)
                    {
                        moreSettings.ShowOptimizationDialog = false;
                    }

                    return logLmbSettings;
                }
            }
            return null;
        }

        private void DoPrescreen()
        {
            ILMBSettings lmbSettings = GetFluorescenceSettings();
            
            // No suitable cartridge: an error is recorded and no read is started.
            if (lmbSettings == null)
            {
                SetLastError(new ComponentError(AcquisitionErrors.NoFluorescenceCartridge));
                return;
            }

            LmbReaderModel readerModel = lmbSettings.GetCurrentReaderModel() as LmbReaderModel;
            // A reader model of another type ends the prescreen without an error or OperationDone.
            if (readerModel == null)
                return;
            
            ParadigmReader lmbReader = readerModel.LmbReader as ParadigmReader;
            ReadArgs p = new ReadArgs(lmbSettings.PlateInfo);

            _read = ReadFactory.GetLmbRead(lmbReader, lmbSettings, this);
            // Subscribing before StartRead ensures status changes raised during start-up are seen.
            _read.ReadStatusChanged += read_ReadStatusChanged;
            _read.StartRead(p);
        }

        private void read_ReadStatusChanged(ReadStatus status, string message)
        {
            lock (_lockObject)
            {
                switch (status)
                {
                    // A Failed status during Stop counts as success; otherwise it is recorded as
                    // PrescreenError carrying the read's message, with no OperationDone raised
                    // here.
                    case ReadStatus.Failed:
                        _stopping.Set();
                        if (_isStopping)
                        {
                            UnhookEvents();
                            if (OperationDone != null) OperationDone.BeginInvoke(OperationState.s_OperationSuccess, null, null);
                            break;
                        }
                        var error = new ComponentError(AcquisitionErrors.PrescreenError, new object[] { message });
                        SetLastError(error);
                        break;
                    // Normal completion unhooks from the read and reports success.
                    case ReadStatus.Completed:
                        _isStopping = false;
                        _stopping.Set();
                        UnhookEvents();
                        if (OperationDone != null) OperationDone.BeginInvoke(OperationState.s_OperationSuccess, null, null);
                        break;
                    // Stopping and any other status are ignored; only Failed and Completed end the
                    // operation.
                    case ReadStatus.Stopping:
                        break;
                    default:
                        break;
                }

            }
        }

        public event CommandWithStateHandler OperationDone;

        public event EventHandler<DataResultsArgs> DataResults;

        /// <summary>
        /// Routes IErrorHandling.SetLastError to the base implementation so errors raised by the
        /// read reach this operation's error handling.
        /// </summary>
        int IErrorHandling.SetLastError(IComponentError eError)
        {
            return SetLastError(eError);
        }
    }
}
