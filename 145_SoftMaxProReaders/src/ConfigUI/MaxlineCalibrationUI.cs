/*
 * Runs Maxline plate and cuvette calibration from a settings panel. The check boxes choose which
 * runs to do, CalibrateNow starts them through the model, and the model's CalibrationStatusChanged
 * event reports progress and results back. The control is its own binding source, so its
 * dependency properties feed the XAML, and property-change callbacks keep the calibrate button in
 * step with the check boxes. When both boxes are checked, the plate runs first and the success
 * handler then starts the cuvette run, guided by two flags that last for one CalibrateNow click.
 * Dispose detaches the control from the model's event.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.Readers.Properties;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.ConfigUI
{
    public partial class MaxlineCalibrationUI : UserControl, IDisposable
    {
        /// <summary>
        /// Text for the current run's state, set from resource strings when a run starts and again
        /// when it reports a result.
        /// </summary>
        public readonly static DependencyProperty CurrentCalibrationStatusProperty =
           DependencyProperty.Register("CurrentCalibrationStatus", typeof(string), typeof(MaxlineCalibrationUI), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Defaults to true, so plate calibration is selected on first display; each change reruns
        /// EnableOrDisableCalibrateNowButton through the callback.
        /// </summary>
        public readonly static DependencyProperty CalibratePlateProperty =
           DependencyProperty.Register("CalibratePlate", typeof(bool), typeof(MaxlineCalibrationUI), new PropertyMetadata(true, OnCalibratePlatePropertyChanged));

        /// <summary>
        /// Defaults to false; like CalibratePlate, each change recomputes IsCalibrateEnabled
        /// through its callback.
        /// </summary>
        public readonly static DependencyProperty CalibrateCuvetteProperty =
           DependencyProperty.Register("CalibrateCuvette", typeof(bool), typeof(MaxlineCalibrationUI), new PropertyMetadata(false, OnCalibrateCuvettePropertyChanged));

        /// <summary>
        /// The default is overwritten in the constructor: visible for a simulated reader, otherwise
        /// hidden until CalibrateNow shows it.
        /// </summary>
        public readonly static DependencyProperty ProgessBarVisibilityProperty =
           DependencyProperty.Register("ProgessBarVisibility", typeof(Visibility), typeof(MaxlineCalibrationUI), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Drives the calibrate button; kept false for a simulated reader and while a run is locked
        /// in progress.
        /// </summary>
        public readonly static DependencyProperty IsCalibrateEnabledProperty =
          DependencyProperty.Register("IsCalibrateEnabled", typeof(bool), typeof(MaxlineCalibrationUI), new PropertyMetadata(false));

        /// <summary>
        /// Collapsed rather than hidden when the reader has no cuvette support, so the cuvette
        /// controls take no layout space.
        /// </summary>
        public readonly static DependencyProperty CuvetteVisibilityProperty =
                   DependencyProperty.Register("CuvetteVisibility", typeof(Visibility), typeof(MaxlineCalibrationUI), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Set when a cuvette run succeeds and reset on each CalibrateNow click; tells the success
        /// handler that the chained cuvette run has already happened.
        /// </summary>
        private bool mHaveCalibratedCuvette;
        /// <summary>
        /// Copy of CalibrateCuvette taken when a click starts. It stays true through the plate run
        /// so the success handler knows to start the cuvette run next, and every failure clears it
        /// so no chained run follows.
        /// </summary>
        private bool mCalibrateCuvettePersist;

        private MaxlineModel mModel;

        public MaxlineCalibrationUI(MaxlineModel model)
        {
            InitializeComponent();

            mModel = model;
            // Binds the XAML to this control's own properties.
            this.DataContext = this;

            // Dates are read once here; these auto-properties raise no change notification, so
            // later results write straight into the date text blocks instead.
            this.PlateCalibrationDate = mModel.PlateCalibrationDate;
            this.CuvetteCalibrationDate = mModel.CuvetteCalibrationDate;

            // The model holds a reference to this control through the handler until Dispose
            // removes it.
            mModel.CalibrationStatusChanged += new EventHandler<CalibrationStatusEventArgs>(CalibrationStatusChanged);

            this.CurrentCalibrationStatus = string.Empty;

            this.mCalibratingProgressBar.Value = 0;

            // Must follow the mModel assignment, because it reads IsSimulated.
            EnableOrDisableCalibrateNowButton();

            if (mModel.IsSimulated)
            {
                this.ProgessBarVisibility = Visibility.Visible;
            }
            else
            {
                this.ProgessBarVisibility = Visibility.Hidden;
            }

            this.CuvetteVisibility = model.IsCuvetteSupported ? Visibility.Visible : Visibility.Collapsed;
        }

        public string PlateCalibrationDate { get; set; }
        public string CuvetteCalibrationDate { get; set; }

        public int MinCalibrationRange
        {
            // Read through to the model on every get; Scale uses the same pair.
            get { return mModel.MinCalibrationRange; }
        }

        public int MaxCalibrationRange
        {
            get { return mModel.MaxCalibrationRange; }
        }

        public double CalibratingValue { get; set; }

        public string CurrentCalibrationStatus
        {
            get {return (string)GetValue(CurrentCalibrationStatusProperty); }
            set { SetValue(CurrentCalibrationStatusProperty, value); }
        }

        private static void OnCalibratePlatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MaxlineCalibrationUI obj = d as MaxlineCalibrationUI;
            obj.EnableOrDisableCalibrateNowButton();
        }

        public bool CalibratePlate
        {
            get { return (bool)GetValue(CalibratePlateProperty); }
            set { SetValue(CalibratePlateProperty, value); }
        }

        private static void OnCalibrateCuvettePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MaxlineCalibrationUI obj = d as MaxlineCalibrationUI;
            obj.EnableOrDisableCalibrateNowButton();
        }

        public bool CalibrateCuvette
        {
            get { return (bool)GetValue(CalibrateCuvetteProperty); }
            set { SetValue(CalibrateCuvetteProperty, value); }
        }

        public Visibility ProgessBarVisibility
        {
            get { return (Visibility)GetValue(ProgessBarVisibilityProperty); }
            set { SetValue(ProgessBarVisibilityProperty, value); }
        }

        public bool IsCalibrateEnabled
        {
            get { return (bool)GetValue(IsCalibrateEnabledProperty); }
            set { SetValue(IsCalibrateEnabledProperty, value); }
        }

        public Visibility CuvetteVisibility
        {
            get { return (Visibility)GetValue(CuvetteVisibilityProperty); }
            set { SetValue(CuvetteVisibilityProperty, value); }
        }

        /// <summary>
        /// Locks both check boxes and the button for the length of one calibration. The status
        /// handler unlocks them again when the run succeeds or reports a failure.
        /// </summary>
        private void Calibrate(CalibrationType type)
        {
            this.mPlateCheck.IsEnabled = false;
            this.mCuvetteCheck.IsEnabled = false;
            this.IsCalibrateEnabled = false;

            if (type == CalibrationType.Cuvette)
            {
                CurrentCalibrationStatus = Properties.Resources.CalibratingCuvette;
            }
            else if (type == CalibrationType.Plate)
            {
                CurrentCalibrationStatus = Properties.Resources.CalibratingPlate;
            }

            // Results arrive later, possibly on another thread, through CalibrationStatusChanged.
            mModel.StartCalibration(type);
        }

        // X' = 100 * (X - XMin) / (XMax - XMin)
        private double Scale(double scaleFromValue)
        {
            // With a range of 400 to 800, a value of 500 gives 100 * (500 - 400) / (800 - 400) =
            // 25. Values outside the range land outside 0..100 until the caller clamps them.
            double SCALE_TO_MAX_VALUE = 100;
            double xMax = mModel.MaxCalibrationRange;
            double xMin = mModel.MinCalibrationRange;
            double x = scaleFromValue;

            return SCALE_TO_MAX_VALUE * (x - xMin) / (xMax - xMin);
        }

        private void EnableOrDisableCalibrateNowButton()
        {
            // A simulated reader never gets the button enabled, whatever is checked.
            if (mModel.IsSimulated)
            {
                this.IsCalibrateEnabled = false;
                return;
            }

            if (this.CalibrateCuvette || this.CalibratePlate)
            {
                this.IsCalibrateEnabled = true;
            }
            else
            {
                this.IsCalibrateEnabled = false;
            }
        }

        private void EnableCheckBoxesAndCalibrateNowButton()
        {
            // Reached only after the last run of a click succeeds. Both boxes still checked with
            // the cuvette done means the plate-then-cuvette chain has finished, so both selections
            // are cleared. Each clear fires its change callback, which leaves IsCalibrateEnabled
            // false until the user checks a box again.
            if (CalibrateCuvette && CalibratePlate && mHaveCalibratedCuvette)
            {
                this.CalibratePlate = false;
                this.CalibrateCuvette = false;

                this.mPlateCheck.IsEnabled = true;
                this.mCuvetteCheck.IsEnabled = true;
            }

            // Single cuvette run: only that selection is cleared and the boxes are unlocked. After
            // the first block has run this cannot match, because that block cleared
            // CalibrateCuvette.
            if (CalibrateCuvette && !CalibratePlate)
            {
                this.CalibrateCuvette = false;
                this.mCuvetteCheck.IsEnabled = true;
                this.mPlateCheck.IsEnabled = true;
            }

            // Single plate run, handled the same way.
            if (!CalibrateCuvette && CalibratePlate)
            {
                this.CalibratePlate = false;
                this.mPlateCheck.IsEnabled = true;
                this.mCuvetteCheck.IsEnabled = true;
            }
        }

        private void CalibrationStatusChanged(object sender, CalibrationStatusEventArgs e)
        {
            // Model events may be raised off the UI thread. The handler re-posts itself to the
            // dispatcher with the same arguments and returns, so everything below runs on the UI
            // thread.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new EventHandler<CalibrationStatusEventArgs>(CalibrationStatusChanged), new object[] {sender, e });
                return;
            }

            switch (e.Status)
            {
                case CalibrationStatus.Success:
                    this.CurrentCalibrationStatus = Properties.Resources.CalibrationCompleted;

                    // A success for any type other than Plate is treated as a cuvette result.
                    if (e.PlateCuvetteType == CalibrationType.Plate)
                    {
                        mPlateCalibrationDate.Text = mModel.PlateCalibrationDate;
                    }
                    else
                    {
                        mCuvetteCalibrationDate.Text = mModel.CuvetteCalibrationDate;
                        mHaveCalibratedCuvette = true;
                    }

                    // True after the plate half of a plate-plus-cuvette click, so the bar is reset
                    // and the cuvette run starts. The early return skips the unlocking and cursor
                    // reset at the end, which keeps the controls locked and the wait cursor
                    // showing for the chained run.
                    if (mCalibrateCuvettePersist && !mHaveCalibratedCuvette)
                    {
                        mCalibratingProgressBar.Value = 0;
                        Calibrate(CalibrationType.Cuvette);
                        return;
                    }
                    else
                    {
                        // The click is finished. Success unlocks the boxes here, because the
                        // common block below excludes Success.
                        EnableCheckBoxesAndCalibrateNowButton();
                        mCalibrateCuvettePersist = false;
                    }

                    break;

                case CalibrationStatus.Timeout:
                    // Every failure case clears the chain flag, so a failed plate run never goes
                    // on to the cuvette run.
                    mCalibrateCuvettePersist = false;
                    this.CurrentCalibrationStatus = Properties.Resources.CalibrationTimeOut;

                    if (e.PlateCuvetteType == CalibrationType.Plate)
                    {
                        mPlateCalibrationDate.Text = string.Empty;
                    }
                    else
                    {
                        mCuvetteCalibrationDate.Text = string.Empty;
                    }

                    // Each timeout adds another 5 to the status font size, because the increment
                    // is relative to the current size.
                    mProgressBarStatus.Foreground = System.Windows.Media.Brushes.Red;
                    mProgressBarStatus.FontSize += 5;

                    break;
                case CalibrationStatus.CommandError:
                    mCalibrateCuvettePersist = false;
                    this.CurrentCalibrationStatus = Properties.Resources.CalibrationError2;

                    if (e.PlateCuvetteType == CalibrationType.Plate)
                    {
                        mPlateCalibrationDate.Text = Properties.Resources.CommunicationError;
                    }
                    else
                    {
                        mCuvetteCalibrationDate.Text = Properties.Resources.CommunicationError;
                    }

                    break;
                case CalibrationStatus.ErrorCount:
                    this.CurrentCalibrationStatus = Properties.Resources.CalibrationError2;
                    mCalibrateCuvettePersist = false;

                    if (e.PlateCuvetteType == CalibrationType.Plate)
                    {
                        mPlateCalibrationDate.Text = Properties.Resources.ErrorCount;
                    }
                    else
                    {
                        mCuvetteCalibrationDate.Text = Properties.Resources.ErrorCount;
                    }

                    break;

                case CalibrationStatus.Wavelength:
                    // Progress reports only move the bar and leave the run locked. With a range of
                    // 400 to 800, a wavelength of 410 scales to 2.5 and is raised to 4.5, while
                    // 799 scales to 99.75 and is pushed to 100.
                    mCalibratingProgressBar.Value = Scale(e.CalibratingWavelength);
                    if (mCalibratingProgressBar.Value < 4.5)
                    {
                        mCalibratingProgressBar.Value = 4.5;
                    }
                    if (mCalibratingProgressBar.Value >= 99.5)
                    {
                        mCalibratingProgressBar.Value = 100;
                    }

                    break;

                // Covers UnknownError and any status value not named above.
                default:
                    mCalibrateCuvettePersist = false;
                    this.CurrentCalibrationStatus = Properties.Resources.CalibrationError2;

                    if (e.PlateCuvetteType == CalibrationType.Plate)
                    {
                        mPlateCalibrationDate.Text = Properties.Resources.UnknownError;
                    }
                    else
                    {
                        mCuvetteCalibrationDate.Text = Properties.Resources.UnknownError;
                    }

                    break;
            }

            // Failures unlock both boxes and recompute the button from the selections, which are
            // still checked, so the user can retry the same choice. Success does its own
            // unlocking, and Wavelength reports keep the run locked.
            if (e.Status != CalibrationStatus.Success && e.Status != CalibrationStatus.Wavelength)
            {
                this.mPlateCheck.IsEnabled = true;
                this.mCuvetteCheck.IsEnabled = true;
                EnableOrDisableCalibrateNowButton();
            }

            // Also reached for progress reports, so the wait cursor set by CalibrateNow returns to
            // an arrow at the first Wavelength update.
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void CalibrateNow(object sender, RoutedEventArgs e)
        {
            // Nothing is checked, so there is nothing to run.
            if (!CalibrateCuvette && !CalibratePlate)
            { return; }

            this.Cursor = System.Windows.Input.Cursors.Wait;

            mCalibratingProgressBar.Value = 0;
            
            // Captures the cuvette choice for the success handler and clears the done flag, so
            // each click starts a fresh plate-then-cuvette sequence.
            mCalibrateCuvettePersist = CalibrateCuvette;
            mHaveCalibratedCuvette = false;
            this.ProgessBarVisibility = Visibility.Visible;

            if (CalibrateCuvette)
            {
                // Modal: no run starts until the user dismisses the prompt. It is shown even when
                // the cuvette run will only follow a plate run.
                DisplayRemoveCuvetteFromPortMessage();
            }

            // When selected, the plate always runs first; the cuvette run is then started from
            // CalibrationStatusChanged.
            if (CalibratePlate)
            {
                Calibrate(CalibrationType.Plate);
            }
            else if (!CalibratePlate && CalibrateCuvette)
            {
                Calibrate(CalibrationType.Cuvette);
            }
        }

        private void DisplayRemoveCuvetteFromPortMessage()
        {
            System.Windows.MessageBox.Show(Properties.Resources.CalibrationRemoveCuvetteMessage, Properties.Resources.CalibrationMessageBoxHeader, MessageBoxButton.OK);
        }

        #region IDisposable members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed;
        private void Dispose(bool disposing)
        {
            // Repeat calls do nothing. Only an explicit Dispose detaches the handler, as there is
            // no finalizer.
            if (!disposed)
            {
                if (disposing)
                {
                    UnsubscribeEvents();
                }

                disposed = true;
            }
        }

        private void UnsubscribeEvents()
        {
            // A new delegate with the same target and method compares equal, so this removes the
            // handler added in the constructor.
            mModel.CalibrationStatusChanged -= new EventHandler<CalibrationStatusEventArgs>(CalibrationStatusChanged);
        }

        #endregion
    }
}
