namespace Pellalin.NX.Controls
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using Pellalin.NX.ViewModels;

    /// <summary>
    /// The analysis step for selecting the measurements for export.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal partial class MeasurementSelection : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementSelection" /> class.
        /// </summary>
        public MeasurementSelection()
        {
            // Named parts must exist before the size handlers below can run.
            this.InitializeComponent();

            this.SizeChanged += this._HandleControlSizeChanged;
            this.Loaded += this._HandleLoaded;
        }

        #region Event Handling Methods

        /// <summary>
        /// Handles the event when the control load is completed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void _HandleLoaded(object sender, RoutedEventArgs e)
        {
            this._UpdateControlSizes();
        }

        /// <summary>
        /// Handles the event when the control size changes.
        /// </summary>
        /// <param name="sender">The control.</param>
        /// <param name="e">The event arguments.</param>
        private void _HandleControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this._UpdateControlSizes();
        }

        /// <summary>
        /// Updates the control sizes.
        /// </summary>
        private void _UpdateControlSizes()
        {
            Action action = () =>
                {
                    // The bars show as needed when the outer size is at or below the content minimum;
                    // otherwise they are hidden.
                    this._cScrollViewer.HorizontalScrollBarVisibility = this._cSizeSource.ActualWidth <= this._cContent.MinWidth
                        ? ScrollBarVisibility.Auto
                        : ScrollBarVisibility.Hidden;
                    this._cScrollViewer.VerticalScrollBarVisibility = this._cSizeSource.ActualHeight <= this._cContent.MinHeight
                        ? ScrollBarVisibility.Auto
                        : ScrollBarVisibility.Hidden;
                    // Stretching the content to the viewport makes it fill the visible area rather
                    // than its natural size.
                    this._cContent.Width = this._cScrollViewer.ViewportWidth;
                    this._cContent.Height = this._cScrollViewer.ViewportHeight;
                    this._cScrollViewer.InvalidateScrollInfo();
                };

            // Using Dispatcher.BeginInvoke would prevent blocking the UI.
            this.Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Handles the measurement details click.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void _HandleMeasurementDetailsClick(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as MeasurementSelectionStepViewModel;
            // Without the expected view model there is nothing to show, so the click does nothing.
            if (viewModel == null)
            {
                return;
            }

            // Each click gets a fresh facade view model; the dialog closes it when it unloads.
            var dialog = new MeasurementDetailsDialog { DataContext = viewModel.CreateWellZoomFacadeViewModel() };
            // ShowDialog blocks here until the dialog is closed.
            dialog.ShowDialog();
        }

        #endregion // Event Handling Methods
    }
}
