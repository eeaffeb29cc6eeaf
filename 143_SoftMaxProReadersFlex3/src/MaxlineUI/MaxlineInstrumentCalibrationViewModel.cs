/*
 * Tracks whether the reader is busy calibrating by listening to the calibrator's status events. It
 * also passes through the calibrator's UI and holds the plate and cuvette choices. The
 * subscription made in the constructor stays live until Dispose is called, so the calibrator keeps
 * a reference to this view model until then.
 */
using System;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ReadersFlex3.MaxlineUI
{
    public class MaxlineInstrumentCalibrationViewModel : NotifyPropertyChanged, IDisposable
    {
        private readonly ICalibrator mCalibrator;
        /// <summary>
        /// Starts true, so IsCalibrationDone reads true before any status event arrives.
        /// </summary>
        private bool mIsCalibrating = true;
        private bool disposed = false;

        public MaxlineInstrumentCalibrationViewModel(ICalibrator reader)
        {
            mCalibrator = reader;
            mCalibrator.ReaderStatusChanged += mReader_StatusChanged;
        }

        public bool IsCalibrationDone
        {
            get { return mIsCalibrating; }
            set
            {
                mIsCalibrating = value;
                OnPropertyChanged("IsCalibrationDone");
            }
        }

        /// <summary>
        /// Plain auto-properties without change notification. The calibration dialog writes them
        /// through two-way bindings.
        /// </summary>
        public bool CalibratePlate { get; set; }
        public bool CalibrateCuvette { get; set; }

        public object GetReaderCalibrationUI()
        {
            return mCalibrator.GetReaderCalibrationUI();
        }

        private void mReader_StatusChanged(object sender, EventArgs eventArgs)
        {
            var statusChangedEventArgs = eventArgs as StatusChangedEventArgs;

            // Idle or Disconnected counts as done. Any other status sets the flag false and raises
            // a property change.
            if (statusChangedEventArgs.NewReaderStatus == ReaderStatus.Idle ||
                statusChangedEventArgs.NewReaderStatus == ReaderStatus.Disconnected)
            {
                IsCalibrationDone = true;
            }
            else
            {
                IsCalibrationDone = false;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // free managed resources
                    UnsubscribeEvents();
                }
            }

            disposed = true;
        }

        private void UnsubscribeEvents()
        {
            mCalibrator.ReaderStatusChanged -= mReader_StatusChanged;
        }
    }
}
