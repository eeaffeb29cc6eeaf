using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.PlateMap.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.DynamicHelp;

namespace GALRARIX.PlateMap
{
    public sealed partial class AssignSeries : CustomizableWindow
    {
        /// <summary>
        /// Help Command
        /// </summary>
        public static RoutedCommand AssignSeriesHelp = new RoutedCommand();
        /// <summary>
        /// Set by the first Dispose call so the named radio buttons are only disposed once.
        /// </summary>
        private bool disposed;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the AssignSeries class.
        /// </summary>
        /// <param name="assignSeriesViewModel"></param>
        public AssignSeries(AssignSeriesViewModel assignSeriesViewModel)
        {
            this.InitializeComponent();
            this.DataContext = assignSeriesViewModel;
            this.InitializeWindow();
            // The validators are named in XAML, so their bounds can only be set after
            // InitializeComponent has created them.
            this.mXDirectionValidator.MinimumValue = "1";
            this.mYDirectionValidator.MinimumValue = "1";
            // The upper bounds come from the view model's initial values, so the user can lower a
            // count but never raise it above what was passed in.
            this.mXDirectionValidator.MaximumValue = assignSeriesViewModel.InitialXDirectionValue.ToString(CultureInfo.CurrentCulture);
            this.mYDirectionValidator.MaximumValue = assignSeriesViewModel.InitialYDirectionValue.ToString(CultureInfo.CurrentCulture);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public override void Dispose()
        {
            this.Dispose(true);
            base.Dispose();
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Initiliazes window.
        /// </summary>
        private void InitializeWindow()
        {
            // Owning the dialog by the main window keeps it above that window, and the check keeps
            // the main window from being made its own owner.
            if (Application.Current != null && this != (Application.Current.MainWindow))
            {
                this.Owner = Application.Current.MainWindow;
            }
        }

        /// <summary>
        /// Handles the Click event of the AssignButton control.
        /// </summary>
        /// <param name="sender"> The object on which the event has occurred.</param>
        /// <param name="e">The Event data of type <see cref="RoutedEventArgs"/>.</param>
        private void mAssignButton_Click(object sender, RoutedEventArgs e)
        {
            // The dialog closes with a true result only when all six bound boxes are free of
            // validation errors; otherwise it stays open and the click is marked handled.
            if (!Validation.GetHasError(mYDirectionText)
                && !Validation.GetHasError(mXDirectionText)
                && !Validation.GetHasError(Descriptor1StepByValueText)
                && !Validation.GetHasError(Descriptor1StartingValueText)
                && !Validation.GetHasError(Descriptor2StepByValueText)
                && !Validation.GetHasError(Descriptor2StartingValueText))
            {
                this.DialogResult = true;
                this.Close();
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// This method will be called when the user pressed F1 key for getting help.
        /// </summary>
        private void AssignSeriesHelpExecute(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        /// <summary>
        /// This method will invoke the dynamic help,i.e, the html page.
        /// </summary>
        private static void NavigateToTopicIdInHelpFile()
        {
            string helptopic = Properties.Resources.AssignSeriesHelpTopicId;
            DynamicHelp.ShowHelpTopic(null, helptopic);
        }

        /// <summary>
        /// Checks for the key pressed is f1 key or not.
        /// </summary>
        /// <returns></returns>
        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        /// <summary>
        /// Method for handling the KeyDown event.
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments.</param>
        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
            else
            {
                // Only F1 is acted on, and every other key is left unhandled so the focused
                // controls still receive it.
                e.Handled = false;
            }
        }

        /// <summary>
        /// Disposes the instances.
        /// </summary>
        /// <param name="disposing">use <c>true</c>to release both managed and unmanaged resources; <c>false</c>to release only unmanaged resources.</param>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Free managed resources here
                    this.mTopToBottom.Dispose();
                    this.mBottomToTop.Dispose();
                    this.mLeftToright.Dispose();
                    this.mRightToLeft.Dispose();
                }
            }
            // This is set even when disposing is false, so a later Dispose(true) would skip the
            // managed cleanup.
            this.disposed = true;
        }
        #endregion
    }
}
