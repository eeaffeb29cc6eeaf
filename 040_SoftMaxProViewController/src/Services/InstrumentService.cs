/*
 * Exposes the reader instrument behind the document controller's read controller: status queries,
 * drawer, shaking, temperature and reads, plus Busy, Idle, Stopped and Error events. Reader calls
 * go through SafeInstrumentCall wrappers that turn any exception into an InstrumentError event and
 * a default return value, so callers see false, 0 or null instead of an exception. Shake,
 * temperature, drawer and read operations mostly run through Dispatcher, which runs inline until
 * ApplicationServiceProvider.Initialize replaces it. Status changes from the read controller
 * become BecameIdle or BecameBusy and, for offline states, also InstrumentError.
 */
using System;
using System.Linq;
using System.Threading;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.Services;

namespace SoftMaxPro.ViewController.Services
{
    internal sealed class InstrumentService : IInstrumentService, IInstrumenService2
    {
        /// <summary>
        /// With 100 ms between tries this allows one initial attempt plus 600 retries, about 60
        /// seconds of sleeping before IsDrawerOpen gives up and reports false.
        /// </summary>
        private const int DrawOpenStatusMaxRetryCount = 600;
        private const int DefaultRetryFrequency = 100;

        private readonly IReadController _readController;
        private readonly IDocumentController _documentController;

        public event EventHandler ReaderStopped;
        public event EventHandler BecameBusy;
        public event EventHandler BecameIdle;
        public event EventHandler<InstrumentErrorArgs> InstrumentError;

        public InstrumentService(IDocumentController documentController)
        {
            
            if (documentController == null) throw new ArgumentNullException("documentController");
            Dispatcher = new NullDispatcher();
            _readController = documentController.ReadController;
            // Subscribed here and not removed anywhere in this class, so the read controller keeps
            // this service reachable while it lives.
            _readController.ReaderStatusChanged += OnReaderStatusChanged;
            _readController.ReaderStopped += ReadControllerOnReaderStopped;
            _documentController = documentController;
        }
        
        /// <summary>
        /// Catches every exception from func, raises InstrumentError with it wrapped, and returns
        /// default(T): false, 0 or null.
        /// </summary>
        private T SafeInstrumentCall<T>(Func<T> func)
        {
            try
            {
                return func.Invoke();
            }
            catch (Exception e)
            {
                OnInstrumentError(new InstrumentServiceException(e));
            }
            return default(T);
        }

        /// <summary>
        /// Calling methods on the ReadController that talk to the reader and have a side effect will sometimes require more than the default delay in order to succeed.
        /// In this case we want to wrap the calls in such a way that we can retry on failure up to a certain number of times with a customizable amount of delay.
        /// </summary>
        /// <typeparam name="T">The return type of the function.</typeparam>
        /// <param name="func">The action to execute.</param>
        /// <param name="retry">How many times to retry if the call fails (throws an exception).</param>
        /// <param name="freq">The frequency of the retries in milliseconds.</param>
        /// <returns>The return value of the <paramref name="func"/>.</returns>
        private T SafeInstrumentCallWithRetry<T>(Func<T> func, int retry, int freq)
        {
            try
            {
                return func.Invoke();
            }
            catch (Exception e)
            {
                // Each failure sleeps freq ms on the calling thread and recurses with one retry
                // fewer; only the final failure raises InstrumentError, so with retry 2 the call
                // is tried three times and at most one error event is raised.
                if (retry > 0)
                {
                    Thread.Sleep(freq);
                    return SafeInstrumentCallWithRetry(func, --retry, freq);
                }
                OnInstrumentError(new InstrumentServiceException(e));
            }
            return default(T);
        }

        private void SafeInstrumentCall(Action func)
        {
            try
            {
                func.Invoke();
            }
            catch (Exception e)
            {
                OnInstrumentError(new InstrumentServiceException(e));
            }
        }

        /// <summary>
        /// Blocking: while the reader keeps throwing, this getter can sleep for about a minute on
        /// the calling thread.
        /// </summary>
        public bool IsDrawerOpen =>
            SafeInstrumentCallWithRetry(() => _readController.DrawerStatus == ReaderInterface.DrawerStatus.Open
                , DrawOpenStatusMaxRetryCount, DefaultRetryFrequency);

        public bool IsOffline => SafeInstrumentCall(() => _readController.IsOffline);

        public bool IsSimulated => SafeInstrumentCall(() => _readController.IsSimulated);

        public bool IsIdle => SafeInstrumentCall(() => _readController.IsReaderIdle);

        public string CurrentReaderName => SafeInstrumentCall(() => _readController.ReaderName);

        public bool InstrumentServiceLocked
        {
            // Getter and setter touch different controller members: the getter asks whether a read
            // is in progress, while the setter writes the external lock flag.
            get { return SafeInstrumentCall(() => _readController.ReadIsInProgress()); }
            set { SafeInstrumentCall(() => _readController.ExternalLockOnReadControler = value); }
        }

        public bool HasUserPermission(SMPAdminPermissions userPermission)
        {
            // Returns false, instead of throwing, when the controller has no command controller.
            return _documentController.CommandController != null 
                && _documentController.CommandController.HasUserPermission(userPermission);
        }

        public bool CanEditExtensition => _documentController.CommandController.HasUserPermission(SMPAdminPermissions.EditFormulaPermission);

        /// <summary>
        /// Ready means online and not remotely offline, or simulated; not in an error state; the
        /// user has default permission and may either read an empty plate or cuvette or overwrite
        /// its data; and at least one selected section is unlocked, so an empty selection fails.
        /// IsOffline and IsSimulated are wrapped themselves, so a failure there raises its own
        /// InstrumentError and counts as false instead of aborting the check.
        /// </summary>
        public bool IsInstrumentServiceReadyToUse => SafeInstrumentCall(() =>
         (!IsOffline && _readController.ReaderStatusEnum != ReaderInterface.ReaderStatus.REMOTELYOFFLINE || IsSimulated) 
         && !_readController.IsReaderInErrorState()
         && _documentController.CommandController.IsUserHasDefaultPermission 
         && (_documentController.CommandController.UserHasPermissionToReadEmptyPlateOrCuvette
            || _documentController.CommandController.HasUserPermissionToOverwritePlateCuvetteData)
         && !_documentController.SelectedDocument.SelectedExperiment.SelectedSections.All(baseSection => baseSection.IsSelectedSectionLocked));


        public bool StartShake()
        {
            var result = false;
            // The Func overload's return value is ignored and the captured result is read instead,
            // which relies on Invoke running the delegate before it returns, as NullDispatcher
            // does.
            Dispatcher.Invoke(() =>
            {
                result = SafeInstrumentCall(() => _readController.StartShake());
                return result;
            });
            return result;
        }

        public void StopShake()
        {
            Dispatcher.Invoke(() =>
            {
                SafeInstrumentCall(() => _readController.StopShake());
            });
        }

        public string GetTemperature()
        {
            return Dispatcher.Invoke(()=>
                SafeInstrumentCall(() => _readController.GetTemperature()));
        }

        public double MinimumTemperature()
        {
            // Read directly, without the dispatcher; 0 when the call fails.
            return SafeInstrumentCall(() => _readController.Reader.MinimumTemperature);
        }

        public double MaximumTemperature()
        {
            return SafeInstrumentCall(() => _readController.Reader.MaximumTemperature);
        }

        public bool SetTemperature(double temperature)
        {
            var result = false;
            Dispatcher.Invoke(() =>
            {
                result = SafeInstrumentCall(() => _readController.SetTemperature(temperature));
                return result;
            });
            return result;
        }

        public bool IsTemperatureValid(double temperature)
        {
            var retval = false;
            // Both bounds are inclusive; each failed limit read becomes 0, so with a failed
            // maximum and a minimum of 4 nothing passes, since no value is both at least 4 and at
            // most 0.
            var maxTemp = SafeInstrumentCall(() => _readController.Reader.MaximumTemperature);
            var minTemp = SafeInstrumentCall(() => _readController.Reader.MinimumTemperature);
            if (temperature >= minTemp && temperature <= maxTemp)
            {
                retval = true;
            }
            return retval;
        }

        public bool StartRead(IPlateSectionPublic section)
        {
            return Dispatcher.Invoke(() =>
            {
                var plateCuvetteSet = section as PlateOrCuvetteSetSection;
                // Exact type check: only a section whose runtime type is PlateSection itself takes
                // this branch; any other section goes to the path below, which casts it to
                // CuvetteSetSection.
                if (plateCuvetteSet != null && plateCuvetteSet.GetType() == typeof(PlateSection) )
                {
                    var plateSection = (PlateSection) section;
                    // Appends only when the section already has data and allows appending,
                    // otherwise a normal read starts; these controller calls are not wrapped, so
                    // their exceptions reach the caller.
                    var shouldBeAppended = plateCuvetteSet.HasData && plateSection.CanAppendData;
                    if (shouldBeAppended)
                    {
                        return _documentController.StartAppendRead(plateCuvetteSet, true);
                    }
                    return _documentController.StartRead(plateCuvetteSet, false);
                }
                var cuvetteSection = (CuvetteSetSection)section;
                var shouldBeAppendedcuvette = plateCuvetteSet.HasData && cuvetteSection.CanAppendData;
                if (shouldBeAppendedcuvette)
                {
                    return _documentController.StartAppendRead(plateCuvetteSet, true);
                }
                return _documentController.StartRead(plateCuvetteSet, false);
            });
        }

        public void StopRead()
        {
            Dispatcher.Invoke(()=>
                    SafeInstrumentCall(() => _readController.StopRead()));
        }

        public void InterruptRead()
        {
            Dispatcher.Invoke(() =>
            {
                // Interrupts when the controller says it can, otherwise stops the read; if
                // CanInterrupt itself fails it counts as false, so StopRead is attempted.
                if (SafeInstrumentCall(() => _readController.CanInterrupt()))
                    SafeInstrumentCall(() => _readController.InterruptRead());
                else
                {
                    SafeInstrumentCall(() => _readController.StopRead());
                }
            });
        }

        public void CloseDrawer()
        {
            Dispatcher.Invoke(()=>
                    SafeInstrumentCall(() => _readController.CloseDrawer()));
        }

        public bool IsReadPossible(IPlateSectionPublic sectionToRead)
        {
            return Dispatcher.Invoke(() =>
            {
                // Checks run in order and stop at the first failure; a throwing reader query
                // raises InstrumentError and counts as false, so a failed error-state or
                // in-progress check lets the later checks decide.
                if (!_documentController.CommandController.IsUserHasDefaultPermission)
                {
                    return false;
                }
                if (SafeInstrumentCall(() => _readController.IsReaderInErrorState()))
                {
                    return false;
                }
                if (SafeInstrumentCall(() => _readController.ReadIsInProgress()))
                {
                    return false;
                }
                if (!_documentController.ReadCanBeStarted())
                {
                    return false;
                }
                if (sectionToRead == null)
                {
                    return false;
                }
                return sectionToRead.IsReadPermissionGranted();
            });
        }

        public bool IsReadPermitted(IPlateSectionPublic sectionToRead)
        {
            // Unlike IsReadPossible this ignores reader state and is not dispatched; sections that
            // are not a PlateOrCuvetteSetSection are never permitted.
            if (!_documentController.CommandController.IsUserHasDefaultPermission)
            {
                return false;
            }

            var plateCuvetteSet = sectionToRead as PlateOrCuvetteSetSection;
            if (plateCuvetteSet != null)
            {
                return plateCuvetteSet.IsReadPermissionGranted();
            }
            return false;
        }

        public void OpenDrawer()
        {
            Dispatcher.Invoke(()=>
                    SafeInstrumentCall(() => _readController.OpenDrawer(true)));
        }

        /// <summary>
        /// Defaults to NullDispatcher, which runs delegates inline on the calling thread, until
        /// Initialize on the service provider replaces it.
        /// </summary>
        internal IDispatcher Dispatcher { get; set; }

        private void OnReaderStatusChanged(object sender, SoftMaxPro.ReaderInterface.StatusChangedEventArgs statusChangedEventArgs)
        {
            // Every status other than Idle, including Offline, raises BecameBusy; the two offline
            // states also raise InstrumentError.
            if (statusChangedEventArgs.NewReaderStatus == ReaderInterface.ReaderStatus.Idle)
            {
                OnBecameIdle();
            }
            else
            {
                OnBecameBusy();
            }

            if (statusChangedEventArgs.NewReaderStatus == ReaderInterface.ReaderStatus.REMOTELYOFFLINE
                || statusChangedEventArgs.NewReaderStatus == ReaderInterface.ReaderStatus.Offline)
            {
                OnInstrumentError(new InstrumentServiceException("Instrument went offline."));
            }
        }

        private void ReadControllerOnReaderStopped(object sender, EventArgs eventArgs)
        {
            ReaderStopped?.Invoke(this, EventArgs.Empty);
        }

        private void OnBecameBusy()
        {
            BecameBusy?.Invoke(this, EventArgs.Empty);
        }

        private void OnBecameIdle()
        {
            BecameIdle?.Invoke(this, EventArgs.Empty);
        }

        private void OnInstrumentError(InstrumentServiceException instrumentException)
        {
            InstrumentError?.Invoke(this, new InstrumentErrorArgs(instrumentException));
        }
        public bool HasExternalCloseDrawerButton
        {
            get
            {
                // Readers not implementing IReaderPluginVersion4 are treated as having the button;
                // for those that do, a failing query raises InstrumentError and reports false.
                var reader = _readController.Reader as ReaderFramework.IReaderPluginVersion4;
                return reader == null || SafeInstrumentCall(() => reader.HasExternalCloseDrawerButton);
            }
        }
    }
}
