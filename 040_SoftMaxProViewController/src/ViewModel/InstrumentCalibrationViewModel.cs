/*
 * Tracks whether the reader is in a state where calibration counts as finished and exposes that as
 * a bindable flag. The constructor subscribes to the read controller's status-changed event. Each
 * status change sets the flag to true for Ready or Success and to false for any other status,
 * raising a property change each time. Dispose removes the subscription; until it runs, the read
 * controller's event holds a reference to this object and keeps it alive.
 */
using System;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// View model used for tracking the instrument calibration state
    /// </summary>
    public class InstrumentCalibrationViewModel : ViewModelControllerBase
    {
        #region Fields

        /// <summary>
        /// Backs IsCalibrationDone. It starts true, so calibration reads as done until the first
        /// reader status change arrives.
        /// </summary>
        bool mIsCalibrating = true;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes the instance of InstrumentCalibrationViewModel.
        /// </summary>
        /// <param name="documentController">The controller of the current application.</param>
        public InstrumentCalibrationViewModel(DocumentController documentController) : base(documentController)
        {
            DocumentController.ReadController.ReaderStatusChanged += ReadController_ReaderStatusChanged;
        }

        /// <summary>
        /// Guards Dispose so that the unsubscribe step runs at most once.
        /// </summary>
        bool disposed = false;
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Get or set the value of IsCalibrationDone.
        /// </summary>
        public bool IsCalibrationDone
        {
            // Returns the backing field as it stands; the value changes only through the setter.
            get { return mIsCalibrating; }
            set
            {
                mIsCalibrating = value;             
                OnPropertyChanged("IsCalibrationDone");
            }
        }
        #endregion Properties

        #region EventHandler functions

        /// <summary>
        /// Ready and Success count as done, and every other status clears the flag. The setter
        /// raises PropertyChanged even when the value is unchanged.
        /// </summary>
        void ReadController_ReaderStatusChanged(object sender, StatusChangedEventArgs e)
        {
            if (e.NewReaderStatus == ReaderStatus.Ready ||
                e.NewReaderStatus == ReaderStatus.Success)
            {
                IsCalibrationDone = true;
            }
            else
            {
                IsCalibrationDone = false;
            }
        }
        #endregion

        #region Dispose pattern
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only the disposing path unsubscribes. disposed is set after either path, so the second
        /// and later calls do nothing.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Dispose of managed resources.
                    UnsubscribeEvents();
                }
            }
            disposed = true;
        }

        private void UnsubscribeEvents()
        {
            // Removes the handler added in the constructor. It must run against the same
            // ReadController instance for the removal to match.
            DocumentController.ReadController.ReaderStatusChanged -= ReadController_ReaderStatusChanged;
        }

        #endregion Dispose pattern
    }
}
