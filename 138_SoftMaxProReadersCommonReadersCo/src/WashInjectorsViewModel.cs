/*
 * Drives an injector wash on the reader. It checks the shared SelectInjectorsViewModel, then
 * starts one wash through IReaderInjectorControl. The call passes the P and M selection arrays,
 * the injection count, the wash-bottle and empty flags, and WashCompleted as the callback.
 * IsOperationRunning and IsWashEnabled lock the wash while it runs, and the callback releases
 * them.
 */
using System;
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Logger;
using SoftMaxPro.Readers.CommonReadersControls.Interface;
using SoftMaxPro.Readers.CommonReadersControls.Properties;
using SoftMaxPro.Readers.ReaderUI;

namespace SoftMaxPro.Readers.CommonReadersControls.ControlsUI
{
    public class WashInjectorsViewModel : InstrumentViewModelBase
    {
        private bool _fromWashBottle = false;
        private bool _emptyAfterWash = false;
        private int _numberOfInjections;
        private bool _isInError = false;
        private bool _isWashEnabled;
        private bool _isOperationRunning = false;

        /// <summary>
        /// Defaults to 15 injections drawn from the wash bottle. IsWashEnabled starts false; in
        /// this file only WashCompleted and the IsInError setter can make it true.
        /// </summary>
        public WashInjectorsViewModel(ReaderInterface.ReaderModelBase reader, SelectInjectorsViewModel injectorsSelections)
            : base(reader)
        {
            InjectorsSelections = injectorsSelections;
            NumberOfInjections = 15;
            FromWashBottle = true;
        }

        /// <summary>
        /// The checks run in this order: selection dialogs first, then the running guard, then the
        /// reader capability. Only after all of them pass is the lock taken.
        /// </summary>
        public void WashInjectors()
        {
            
            // need to check if any injectors was selected
            if (!CheckInjectorSelections())
                return;
            
            if (IsOperationRunning)
                return;

            // A reader without injector control cannot wash, so nothing is started.
            if (!(Reader is IReaderInjectorControl injectorControl))
                return;

            // From here until WashCompleted, IsWashEnabled stays false whatever is assigned to it,
            // because its setter combines the value with this flag.
            IsOperationRunning = true;
            IsWashEnabled = false;

            OperationCallback callback = WashCompleted;
            injectorControl.PerformInjectorOperation(
                InjectorOperations.Wash,
                InjectorsSelections.GetPInjectorSelections(),
                InjectorsSelections.GetMInjectorSelections(),
                NumberOfInjections,
                0,
                FromWashBottle,
                EmptyAfterWash,
                callback);
		}

		/// <summary>
		/// An unavailable group stops the wash and names the groups in the message, for example
		/// "P,M". Otherwise, at least one enabled and ticked injector is required.
		/// </summary>
		private bool CheckInjectorSelections()
        {
            string missingInj;
            if (!InjectorsSelections.SelectedInjectorsAreAllAvailable(out missingInj))
            {
                var formatedResource = String.Format(Resources.SelectedInjectorNotFoundFormat, missingInj);
                MessageBox.Show(formatedResource, Resources.ReverseInjectors, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            // check if any injector was selected
            if (InjectorsSelections.HasInjectorSelected())
                return true;

            MessageBox.Show(Resources.SelectInjectorsToWash, Resources.WashInjectors, MessageBoxButton.OK, MessageBoxImage.Exclamation);

            return false;
        }

        private void WashCompleted(Object obj)
        {
            SmpLogger.Trace(TraceEventId.Readers, "Wash completed...", "");
            // Running must be cleared first. The IsWashEnabled setter ands its value with
            // !IsOperationRunning, so the reverse order would leave the wash disabled.
            IsOperationRunning = false;
            IsWashEnabled = true;
        }

        public SelectInjectorsViewModel InjectorsSelections { get; }

        public bool IsOperationRunning
        {
            get { return _isOperationRunning; }
            set
            {
                _isOperationRunning = value;
                OnPropertyChanged("IsOperationRunning");
            }
        }

        public bool IsWashEnabled
        {
            get { return _isWashEnabled; }
            set
            {
                // While an operation runs, any value stored here becomes false.
                _isWashEnabled = value && !IsOperationRunning;
                OnPropertyChanged("IsWashEnabled");
            }
        }

        public bool IsInError
        {
            get { return _isInError; }
            set
            {
                _isInError = value;
                OnPropertyChanged("IsInError");

                // An error disables washing; clearing it re-enables washing unless an operation is
                // running.
                IsWashEnabled = !IsInError;
            }
        }

        public int NumberOfInjections
        {
            get { return _numberOfInjections; }
            set
            {
                _numberOfInjections = value;
                OnPropertyChanged("NumberOfInjections");
            }
        }

        public bool FromWashBottle
        {
            get { return _fromWashBottle; }
            set
            {
                _fromWashBottle = value;
                OnPropertyChanged("FromWashBottle");
            }
        }

        public bool EmptyAfterWash
        {
            get { return _emptyAfterWash; }
            set
            {
                _emptyAfterWash = value;
                OnPropertyChanged("EmptyAfterWash");
            }
        }
    }
}
