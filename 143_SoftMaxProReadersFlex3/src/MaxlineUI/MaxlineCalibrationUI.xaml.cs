/*
 * Runs a calibration panel for a reader. It shows the calibrator's dates, range and simulation
 * state, lets the user tick plate and/or cuvette, and starts each pass through
 * ICalibrator.StartCalibration. Progress and results come back through the calibrator's
 * CalibrationStatusChanged event, which the handler moves onto the UI thread before it updates the
 * status text, dates and progress bar. When both boxes are ticked the plate pass runs first, and a
 * successful plate result chains the cuvette pass. CalibratePlate and CalibrateCuvette recompute
 * IsCalibrateEnabled on each change, and Dispose must be called to detach from the calibrator's
 * event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SoftMaxPro.Readers.Properties;

namespace SoftMaxPro.ReadersFlex3.MaxlineUI
{
    public partial class MaxlineCalibrationUI : UserControl, IDisposable
    {
        /// <summary>
        /// True once a cuvette pass has succeeded in the current run. CalibrateNow resets it, and
        /// while it is true a plate success does not chain another cuvette pass.
        /// </summary>
        private bool mHaveCalibratedCuvette;
        /// <summary>
        /// Whether the current run still owes a cuvette pass. It is copied from CalibrateCuvette
        /// when the run starts and cleared when the run ends or any error arrives.
        /// </summary>
        private bool mCalibrateCuvettePersist;
        private ICalibrator mCalibrator;

        public MaxlineCalibrationUI(ICalibrator model)
        {
            InitializeComponent();

            mCalibrator = model;
            DataContext = this;

            PlateCalibrationDate = mCalibrator.PlateCalibrationDate;
            CuvetteCalibrationDate = mCalibrator.CuvetteCalibrationDate;

            // The calibrator's event holds a reference to this control until Dispose removes the
            // handler.
            mCalibrator.CalibrationStatusChanged += new EventHandler(CalibrationStatusChanged);

            CurrentCalibrationStatus = string.Empty;
            mCalibratingProgressBar.Value = 0;

            // Called once here because the change callbacks fire only on a change, and
            // CalibratePlate starts true from its default metadata.
            EnableOrDisableCalibrateNowButton();

            // The progress bar starts visible only for a simulated calibrator; CalibrateNow makes
            // it visible when a real run starts.
            if(mCalibrator.IsSimulated)
            {
                ProgessBarVisibility = Visibility.Visible;
            }
            else
            {
                ProgessBarVisibility = Visibility.Hidden;                
            }

            // Collapsed takes the cuvette controls out of the layout rather than only hiding them.
            if(model.IsCuvetteSupported)
            {
                CuvetteVisibility = Visibility.Visible;
            }
            else
            {
                CuvetteVisibility = Visibility.Collapsed;
            }


        }
        #region properties

        /// <summary>
        /// Set only in the constructor and raise no change notification; later dates are written
        /// straight into the date text blocks by CalibrationStatusChanged.
        /// </summary>
        public string PlateCalibrationDate
        {
            get;
            set;
        }

        public string CuvetteCalibrationDate
        {
            get;
            set;
        }

        /// <summary>
        /// Bounds of the calibrating wavelength, read from the calibrator on each access; Scale
        /// uses them to place the progress bar.
        /// </summary>
        public int MinCalibrationRange
        {
            get
            {
                return mCalibrator.MinCalibrationRange;
            }
        }

        public int MaxCalibrationRange
        {
            get
            {
                return mCalibrator.MaxCalibrationRange;
            }
        }

        public double CalibratingValue
        {
            get;
            set;
        }

        public static readonly DependencyProperty CurrentCalibrationStatusProperty =
           DependencyProperty.Register("CurrentCalibrationStatus", typeof(string), typeof(MaxlineCalibrationUI), new PropertyMetadata(string.Empty));

        public string CurrentCalibrationStatus
        {
            get { return (string)GetValue(CurrentCalibrationStatusProperty); }
            set { SetValue(CurrentCalibrationStatusProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so plate calibration starts preselected; the change callback keeps
        /// IsCalibrateEnabled in step with the checkbox.
        /// </summary>
        public static readonly DependencyProperty CalibratePlateProperty =
        DependencyProperty.Register("CalibratePlate", typeof(bool), typeof(MaxlineCalibrationUI), new PropertyMetadata(true, OnCalibratePlatePropertyChanged));

        private static void OnCalibratePlatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MaxlineCalibrationUI).EnableOrDisableCalibrateNowButton();
        }
        
        public bool CalibratePlate
        {
            get { return (bool)GetValue(CalibratePlateProperty); }
            set { SetValue(CalibratePlateProperty, value); }
        }

        public static readonly DependencyProperty CalibrateCuvetteProperty =
        DependencyProperty.Register("CalibrateCuvette", typeof(bool), typeof(MaxlineCalibrationUI), new PropertyMetadata(false, OnCalibrateCuvettePropertyChanged));

        private static void OnCalibrateCuvettePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MaxlineCalibrationUI).EnableOrDisableCalibrateNowButton();
        }

        public bool CalibrateCuvette
        {
            get { return (bool)GetValue(CalibrateCuvetteProperty); }
            set { SetValue(CalibrateCuvetteProperty, value); }
        }

        public static readonly DependencyProperty ProgessBarVisibilityProperty =
        DependencyProperty.Register("ProgessBarVisibility", typeof(Visibility), typeof(MaxlineCalibrationUI), new PropertyMetadata(Visibility.Visible));

        public Visibility ProgessBarVisibility
        {
            get { return (Visibility)GetValue(ProgessBarVisibilityProperty); }
            set { SetValue(ProgessBarVisibilityProperty, value); }
        }

        /// <summary>
        /// Starts false and is set only by EnableOrDisableCalibrateNowButton and Calibrate; it
        /// stays false for a simulated calibrator.
        /// </summary>
        public static readonly DependencyProperty IsCalibrateEnabledProperty =
        DependencyProperty.Register("IsCalibrateEnabled", typeof(bool), typeof(MaxlineCalibrationUI), new PropertyMetadata(false));

        public bool IsCalibrateEnabled
        {
            get { return (bool)GetValue(IsCalibrateEnabledProperty); }
            set { SetValue(IsCalibrateEnabledProperty, value); }
        }

        public static readonly DependencyProperty CuvetteVisibilityProperty =
            DependencyProperty.Register("CuvetteVisibility", typeof(Visibility), typeof(MaxlineCalibrationUI), new PropertyMetadata(Visibility.Visible));

        public Visibility CuvetteVisibility
        {
            get { return (Visibility)GetValue(CuvetteVisibilityProperty); }
            set { SetValue(CuvetteVisibilityProperty, value); }
        }


        #endregion

        /// <summary>
        /// Locks the checkboxes and button for the run; they are unlocked by
        /// EnableCheckBoxesAndCalibrateNowButton after a success, or by
        /// UnlockCheckBoxesAndCalibrateNowButton after an error.
        /// </summary>
        private void Calibrate(CalibrationType type)
        {
            // Disabling the checkboxes keeps CalibratePlate and CalibrateCuvette fixed while
            // passes run, and EnableCheckBoxesAndCalibrateNowButton relies on them to decide what
            // to clear.
            mPlateCheck.IsEnabled = false;
            mCuvetteCheck.IsEnabled = false;
            IsCalibrateEnabled = false;

            // A type other than Cuvette or Plate leaves the previous status text in place but
            // still starts the calibration.
            if (type == CalibrationType.Cuvette)
            {
                CurrentCalibrationStatus = SoftMaxPro.Readers.Properties.Resources.CalibratingCuvette;
            }
            else if (type == CalibrationType.Plate)
            {
                CurrentCalibrationStatus = SoftMaxPro.Readers.Properties.Resources.CalibratingPlate;
            }
            mCalibrator.StartCalibration(type);
        }

        /// <summary>
        /// Maps a wavelength linearly from the calibrator's range onto 0 to 100. With a range of
        /// 200 to 1000, a value of 600 gives 100 * 400 / 800 = 50, and values outside the range
        /// fall outside 0 to 100.
        /// </summary>
        private double Scale(double scaleFromValue)
        {
            double convertTo = 100;

            double fromMax = mCalibrator.MaxCalibrationRange;
            double fromMin = mCalibrator.MinCalibrationRange;
            double fromValue = scaleFromValue;

            double results = convertTo * (fromValue - fromMin) / (fromMax - fromMin);

            return results;
        }

        private void EnableOrDisableCalibrateNowButton()
        {
            // For a simulated calibrator the button stays disabled, whatever the checkboxes say.
            if (mCalibrator.IsSimulated)
            {
                IsCalibrateEnabled = false;
                return;
            }
            if (CalibrateCuvette || CalibratePlate)
            {
                IsCalibrateEnabled = true;
            }
            else
            {
                IsCalibrateEnabled = false;
            }
        }

        /// <summary>
        /// Runs when a run ends in success: it unticks what was calibrated and reopens the
        /// checkboxes. Clearing the properties fires their change callbacks, which disable the
        /// button again until the user ticks a box. At most one branch applies, because after the
        /// first branch clears both flags the other two conditions are false.
        /// </summary>
        private void EnableCheckBoxesAndCalibrateNowButton()
        {
            if (CalibrateCuvette && CalibratePlate && mHaveCalibratedCuvette)
            {
                CalibratePlate = false;
                CalibrateCuvette = false;
                mPlateCheck.IsEnabled = true;
                mCuvetteCheck.IsEnabled = true;
            }
            if (CalibrateCuvette && !CalibratePlate)
            {
                CalibrateCuvette = false;
                mCuvetteCheck.IsEnabled = true;
                mPlateCheck.IsEnabled = true;
            }
            if (!CalibrateCuvette && CalibratePlate)
            {
                CalibratePlate = false;
                mPlateCheck.IsEnabled = true;
                mCuvetteCheck.IsEnabled = true;
            }
        }

        /// <summary>
        /// After an error the ticks are kept, so reopening the checkboxes and recomputing the
        /// button lets the user retry the same selection at once.
        /// </summary>
        private void UnlockCheckBoxesAndCalibrateNowButton()
        {
            mPlateCheck.IsEnabled = true;
            mCuvetteCheck.IsEnabled = true;
            EnableOrDisableCalibrateNowButton();
        }

        private void CalibrationStatusChanged(object sender, EventArgs args)
        {
            // Events that carry any other argument type are ignored.
            var calibratorEventArgs = args as CalibrationStatusEventArgs;

            if (calibratorEventArgs == null)
            {
                return;
            }

            // The calibrator may raise the event off the UI thread. In that case the handler
            // reposts itself through the dispatcher with the same arguments and returns, and the
            // reposted call passes this check.
            if (!Dispatcher.CheckAccess())
            {

                Dispatcher.BeginInvoke(new EventHandler<EventArgs>(CalibrationStatusChanged), sender, calibratorEventArgs);

                return;
            }

            switch (calibratorEventArgs.Status)
            {
                case CalibrationStatus.Success:
                    {
                        CurrentCalibrationStatus = SoftMaxPro.Readers.Properties.Resources.CalibrationCompleted;
                        // Dates are read again from the calibrator after a success. Any type other
                        // than Plate counts as the cuvette and marks it done.
                        if (calibratorEventArgs.PlateCuvetteType == CalibrationType.Plate)
                        {
                            mPlateCalibrationDate.Text = mCalibrator.PlateCalibrationDate;
                        }
                        else
                        {
                            mCuvetteCalibrationDate.Text = mCalibrator.CuvetteCalibrationDate;
                            mHaveCalibratedCuvette = true;                            
                        }
                       
                        // With both boxes ticked, the plate success finds a cuvette pass owed and
                        // none done yet, so it resets the bar and starts the cuvette pass. The
                        // early return skips the cursor reset, so the wait cursor stays on. The
                        // cuvette success then sets mHaveCalibratedCuvette, so it falls through
                        // and ends the run.
                        if (mCalibrateCuvettePersist && !mHaveCalibratedCuvette)
                        {
                            mCalibratingProgressBar.Value = 0;
                            Calibrate(CalibrationType.Cuvette);
                            return;
                        }
                        else
                        {
                            EnableCheckBoxesAndCalibrateNowButton();
                            mCalibrateCuvettePersist = false;
                        }
                    }
                    break;
                // Error branches clear the persisted cuvette request so no further pass starts,
                // and unlock the checkboxes and button so calibration can be retried.
                case CalibrationStatus.Timeout:
                    mCalibrateCuvettePersist = false;
                    CurrentCalibrationStatus = SoftMaxPro.Readers.Properties.Resources.CalibrationTimeOut;
                    if (calibratorEventArgs.PlateCuvetteType == CalibrationType.Plate)
                    {
                        mPlateCalibrationDate.Text = string.Empty;
                    }
                    else
                    {
                        mCuvetteCalibrationDate.Text = string.Empty;
                    }
                    // Only the timeout branch turns the status red and enlarges its font by 5.
                    // Nothing in this control resets the colour or size, so both carry over to
                    // later runs.
                    mProgressBarStatus.Foreground = Brushes.Red;
                    mProgressBarStatus.FontSize = mProgressBarStatus.FontSize + 5;
                    UnlockCheckBoxesAndCalibrateNowButton();
                    break;
                case CalibrationStatus.CommandError:
                    mCalibrateCuvettePersist = false;
                    CurrentCalibrationStatus = SoftMaxPro.Readers.Properties.Resources.CalibrationError2;
                    if (calibratorEventArgs.PlateCuvetteType == CalibrationType.Plate)
                    {
                        mPlateCalibrationDate.Text = SoftMaxPro.Readers.Properties.Resources.CommunicationError;
                    }
                    else
                    {
                        mCuvetteCalibrationDate.Text = SoftMaxPro.Readers.Properties.Resources.CommunicationError;
                    }
                    UnlockCheckBoxesAndCalibrateNowButton();
                    break;
                case CalibrationStatus.ErrorCount:
                    CurrentCalibrationStatus = SoftMaxPro.Readers.Properties.Resources.CalibrationError2;
                    mCalibrateCuvettePersist = false;
                    if (calibratorEventArgs.PlateCuvetteType == CalibrationType.Plate)
                    {
                        mPlateCalibrationDate.Text = SoftMaxPro.Readers.Properties.Resources.ErrorCount;
                    }
                    else
                    {
                        mCuvetteCalibrationDate.Text = SoftMaxPro.Readers.Properties.Resources.ErrorCount;
                    }
                    UnlockCheckBoxesAndCalibrateNowButton();
                    break;
                // A progress update does not end the run. The bar shows at least 4.5 and snaps to
                // 100 from 99.5 up, so 210 in a 200 to 1000 range scales to 1.25 and is shown as
                // 4.5.
                case CalibrationStatus.Wavelength:
                    mCalibratingProgressBar.Value = Scale(calibratorEventArgs.CalibratingWavelength);
                    if (mCalibratingProgressBar.Value < 4.5)
                    {
                        mCalibratingProgressBar.Value = 4.5;
                    }

                    if (mCalibratingProgressBar.Value >= 99.50)
                    {
                        mCalibratingProgressBar.Value = 100;
                    }
                    break;
                // Any other status counts as an unknown error and is handled like the other
                // failures.
                default:
                    mCalibrateCuvettePersist = false;
                    CurrentCalibrationStatus = SoftMaxPro.Readers.Properties.Resources.CalibrationError2;
                    if (calibratorEventArgs.PlateCuvetteType == CalibrationType.Plate)
                    {
                        mPlateCalibrationDate.Text = SoftMaxPro.Readers.Properties.Resources.UnknownError;
                    }
                    else
                    {
                        mCuvetteCalibrationDate.Text = SoftMaxPro.Readers.Properties.Resources.UnknownError;
                    }
                    UnlockCheckBoxesAndCalibrateNowButton();
                    break;

            }

            // Any status that reaches here, progress updates included, restores the arrow cursor
            // that CalibrateNow set to wait.
            Cursor = Cursors.Arrow;

        }
        /// <summary>
        /// Click handler for the calibrate button. It does nothing when no box is ticked; otherwise
        /// it sets up the run and starts the plate pass first when plate is ticked, and the success
        /// handler chains the cuvette pass.
        /// </summary>
        private void CalibrateNow(object sender, RoutedEventArgs e)
        {
            if (!(CalibrateCuvette || CalibratePlate))
            {
                return; //leave function
            }

            Cursor = Cursors.Wait;
            mCalibratingProgressBar.Value = 0;
            mCalibrateCuvettePersist = CalibrateCuvette; //CalibrateCuvette and CalibratePlate could be changed in GUI thread - in this situation CuvetteCalibration was happpening before PlateCalibration.
            mHaveCalibratedCuvette = false;
            ProgessBarVisibility = Visibility.Visible;
            // The remove-cuvette message is modal and appears before any pass starts, even when
            // the plate pass runs first.
            if (CalibrateCuvette)
            {
                DisplayRemoveCuvetteFromPortMessage();
            }

            if (CalibratePlate)
            {
                Calibrate(CalibrationType.Plate);
                return;
            }
            if (!CalibratePlate && CalibrateCuvette)
            {
                Calibrate(CalibrationType.Cuvette);
            }
        }

        private void DisplayRemoveCuvetteFromPortMessage()
        {
            MessageBox.Show(SoftMaxPro.Readers.Properties.Resources.CalibrationRemoveCuvetteMessage, SoftMaxPro.Readers.Properties.Resources.CalibrationMessageBoxHeader, MessageBoxButton.OK);
        }

        /// <summary>
        /// Must be called to detach from the calibrator's event; the disposed flag makes any later
        /// call do nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed = false;

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    UnsubscribeEvents();
                }
            }
            disposed = true;
        }

        private void UnsubscribeEvents()
        {
            // A new delegate for the same instance and method compares equal, so this removes the
            // handler added in the constructor.
            mCalibrator.CalibrationStatusChanged -= new EventHandler(CalibrationStatusChanged);
        }
    }
}
