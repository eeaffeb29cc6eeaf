/*
 * Exposes a reader's calibration state to the UI by tracking the reader's status events, and
 * passes requests for the calibration UI straight through to the reader. The constructor
 * subscribes to Reader.StatusChanged and Dispose removes that subscription, so the view model
 * keeps receiving status updates until it is disposed.
 */
using System;
using SoftMaxPro.ReaderInterface;
namespace SoftMaxPro.Readers.ReaderUI
{
    public class InstrumentCalibrationViewModel : InstrumentViewModelBase, IDisposable
    {
        #region fields
        private bool disposed = false;
        /// <summary>
        /// Backs IsCalibrationDone and starts true, so the property reads true until the first
        /// status change arrives.
        /// </summary>
        private bool mIsCalibrating = true;
        #endregion
        public InstrumentCalibrationViewModel(MaxlineModel reader)
            : base(reader)
        {
            Reader.StatusChanged += mReader_StatusChanged;
        }
        /// <summary>
        /// Set to true when the reader reports Calibrate or PlateCalibrate status and to false for
        /// any other status. Each set raises PropertyChanged for this property.
        /// </summary>
        public bool IsCalibrationDone
        {
            get
            {
                return mIsCalibrating;
            }

            set
            {
                mIsCalibrating = value;
                OnPropertyChanged("IsCalibrationDone");
            }
        }

        public bool CalibratePlate { get; set; }
        public bool CalibrateCuvette { get; set; }

        #region Methods
        /// <summary>
        /// Get The Instrument Calibration UI from Driver Level
        /// </summary>
        public object GetReaderCalibrationUI()
        {
            return Reader.GetReaderCalibrationUI();
        }

        /// <summary>
        /// Event Invoked when the Reader Status Changed
        /// </summary>
        /// <param name="sender">Sender obj</param>
        /// <param name="e">Reader Status Changed Event Args</param>
        private void mReader_StatusChanged(object sender, StatusChangedEventArgs e)
        {
            if (e.NewReaderStatus == ReaderStatus.Calibrate || e.NewReaderStatus == ReaderStatus.PlateCalibrate)
            {
                IsCalibrationDone = true;
            }
            else
            {
                IsCalibrationDone = false;
            }
        }

        #region MemberMethod
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose the object.
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    UnsubscribeEvents();
                }
            }
            // Because the flag is set after the first call, a second Dispose skips the
            // unsubscription.
            disposed = true;
        }

        private void UnsubscribeEvents()
        {
            Reader.StatusChanged -= mReader_StatusChanged;
        }
        #endregion
        #endregion
    }
}
