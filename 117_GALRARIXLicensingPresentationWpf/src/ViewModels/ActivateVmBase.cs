/*
 * Drives a key activation in three steps. OnActivate validates NewKey and calls the subclass
 * PreActivation. It then runs the subclass OnAsyncActivate on a background Task. AsyncCallBack
 * returns to the WPF dispatcher and turns the outcome into ActivateResults items:
 * EntitlementSummaryVm rows on success, ErrorVm items on failure. IsActivating is true exactly
 * while a task is stored, and both the Activate and Done commands are disabled during that time.
 * Done clears the key and results and raises ActivationComplete.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GALRARIX.Licensing.Presentation.Wpf.Properties;
using Action = System.Action;

namespace GALRARIX.Licensing.Presentation.Wpf.ViewModels
{
    internal abstract class ActivateVmBase : VmBase
    {
        private string _newKey;
        private string _activationSuccessLabel;
        private System.Threading.Tasks.Task<IEnumerable<IEntitlement>> _task;
        /// <summary>
        /// Lets a second Activate press on an already listed key go through after the warning has
        /// been shown once.
        /// </summary>
        private bool _checkForAlreadyActivatedKeyPerformed;
        private IEnumerable<EntitlementAggregateMetadata> _metadata;

        protected abstract IEnumerable<IEntitlement> OnAsyncActivate();
        protected abstract bool PreActivation();


        public event EventHandler ActivationComplete;

        protected ILicensing Licensing { get; private set; }

        public ActivateVmBase(ILicensing licensing)
        {
            Licensing = licensing;
            ActivateResults = new ObservableCollection<object>();
        }

        public string NewKey
        {
            get { return _newKey; }
            set
            {
                if (value == _newKey) return;
                _newKey = value;
                OnPropertyChanged("NewKey");
            }
        }

        public ICommand Done
        {
            get
            {
                // Each read creates a new Command. CanExecute re-reads IsActivating whenever
                // CommandManager requeries.
                return new Command(o => OnActivationComplete(), o => !IsActivating);
            }
        }

        public ICommand Activate
        {
            get
            {
                return new Command(OnActivate, o => !IsActivating);
            }
        }

        public bool IsActivating
        {
            get { return _task != null; }
        }

        public string ActivationSuccessLabel
        {
            get { return _activationSuccessLabel; }
            private set
            {
                if (_activationSuccessLabel == value) return;
                _activationSuccessLabel = value;
                OnPropertyChanged("ActivationSuccessLabel");
            }
        }

        /// <summary>
        /// Example: key "ABC" matches the source name of an available entitlement. The first press
        /// shows KeyAlreadyActivated and sets the flag. A second press skips the warning, clears
        /// the flag and continues. Any press with a key that is not listed also clears the flag.
        /// </summary>
        private void OnActivate(object obj)
        {
            ActivateResults.Clear();

            if (string.IsNullOrEmpty(NewKey))
            {
                ActivateResults.Add( new ErrorVm { ErrorMesssage = Resources.ActivateError_EmptyProductKey });
                return;
            }

            var allPermutationsAreActivated = Licensing.GetAvailableEntitlements().Any(source => source.GetSourceName() == NewKey);
            if (allPermutationsAreActivated && !_checkForAlreadyActivatedKeyPerformed)
            {
                ActivateResults.Add( new ErrorVm { ErrorMesssage = Resources.ActivateError_KeyAlreadyActivated });
                _checkForAlreadyActivatedKeyPerformed = true;
                return;
            }
            _checkForAlreadyActivatedKeyPerformed = false;

            ActivationSuccessLabel = Resources.ActivatingStatus;

            if(!PreActivation())
            {
                return;
            }
            // The task is created unstarted so the continuation is attached before Start, which
            // means it cannot miss completion.
            _task = new System.Threading.Tasks.Task<IEnumerable<IEntitlement>>(OnAsyncActivate);

            _task.ContinueWith(AsyncCallBack);
            _task.Start();

            // Raised after _task is set, so bindings read IsActivating as true.
            OnPropertyChanged("IsActivating");
        }

        /// <summary>
        /// The continuation can run off the UI thread. In that case the method posts itself to the
        /// dispatcher and returns, and the posted call does the work. Without an Application it
        /// runs on the current thread.
        /// </summary>
        private void AsyncCallBack(System.Threading.Tasks.Task<IEnumerable<IEntitlement>> task)
        {
            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                Application.Current.Dispatcher.BeginInvoke(new Action(() => AsyncCallBack(task)));
            else
            {
                try
                {
                    // Result rethrows a failure from OnAsyncActivate wrapped in an
                    // AggregateException.
                    var newEntitlements = task.Result;

                    ShowNewEntitlements(newEntitlements);
                }
                catch (AggregateException aggregateException)
                {
                    ActivationSuccessLabel = Resources.ActivationFailed;
                    // Each inner exception becomes one error item. An inner exception of any other
                    // type is rethrown, but the finally block still clears the task first.
                    foreach (var innterException in aggregateException.InnerExceptions)
                    {
                        if (innterException is ExhaustedKeyException)
                        {
                            ActivateResults.Add( new ErrorVm { ErrorMesssage = Resources.Error_KeyExhausted });
                        }
                        else if (innterException is InvalidKeyException)
                        {
                            ActivateResults.Add( new ErrorVm { ErrorMesssage = Resources.Error_InvalidKey });
                        }
                        else if (innterException is LicensingException)
                        {
                            ActivateResults.Add( new ErrorVm { ErrorMesssage = Resources.Error_GeneralLicenseError + innterException.Message });
                        }
                        else
                        {
                            throw innterException;
                        }
                    }
                }
                finally
                {
                    _task = null;
                    OnPropertyChanged("IsActivating");
                    // Forces WPF to query CanExecute again, so Activate and Done are re-enabled;
                    // Command ties CanExecuteChanged to RequerySuggested.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Each entitlement is labelled by the first metadata whose ids contain its id. If there is
        /// no match, or SetMetadata was never called, a metadata object is built from the
        /// entitlement's own name and id with no icon. The source text is left empty.
        /// </summary>
        private void ShowNewEntitlements(IEnumerable<IEntitlement> entitlements)
        {
            foreach (var feature in entitlements)
            {
                var metadata = _metadata != null
                    ? _metadata.FirstOrDefault(metadata1 => metadata1.GetIdsRepresenting().Contains(feature.GetIdentification().Id))
                    : null;

                var vm = new EntitlementSummaryVm(feature, string.Empty, metadata ?? new EntitlementAggregateMetadata(feature.GetIdentification()));
                ActivateResults.Add(vm);
            }

            ActivationSuccessLabel = Resources.ActivationSuccessLabel;
        }

        public ObservableCollection<object> ActivateResults { get; private set; }

        /// <summary>
        /// The reference is stored as given and enumerated again on every successful activation.
        /// </summary>
        public void SetMetadata(IEnumerable<EntitlementAggregateMetadata> metadata)
        {
            _metadata = metadata;
        }

        protected virtual void OnActivationComplete()
        {
            NewKey=string.Empty;
            ActivateResults.Clear();
            
            if (ActivationComplete != null)
            {
                ActivationComplete(this, EventArgs.Empty);
            }
        }
    }
}
