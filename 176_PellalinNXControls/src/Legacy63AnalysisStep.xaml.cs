namespace Pellalin.NX.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Pellalin.NX.ViewModels;

    /// <summary>
    /// The analysis step editing both object mode images using legacy 63x images.
    /// </summary>
    public partial class Legacy63AnalysisStep : UserControl
    {
        /// <summary>
        /// Identifies the routed event raised when an image is double clicked.
        /// </summary>
        public static readonly RoutedEvent ImageDoubleClick =
            EventManager.RegisterRoutedEvent(
                "ImageDoubleClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Legacy63AnalysisStep));

        /// <summary>
        /// Initializes a new instance of the <see cref="Legacy63AnalysisStep" /> class.
        /// </summary>
        public Legacy63AnalysisStep()
        {
            // InitializeComponent must run first so the named parts exist before any handler that
            // reads them can fire.
            this.InitializeComponent();

            // Both Loaded and SizeChanged refresh the layout, so the content tracks the viewport
            // from the first display onward.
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
                    // Scroll bars are available while the available size is at or below the
                    // content's minimum, and stay hidden when there is more room than that.
                    this._cScrollViewer.HorizontalScrollBarVisibility = this._cSizeSource.ActualWidth <= this._cGrid.MinWidth
                        ? ScrollBarVisibility.Auto
                        : ScrollBarVisibility.Hidden;
                    this._cScrollViewer.VerticalScrollBarVisibility = this._cSizeSource.ActualHeight <= this._cGrid.MinHeight
                        ? ScrollBarVisibility.Auto
                        : ScrollBarVisibility.Hidden;
                    // The content is sized to the viewport read inside the same queued action,
                    // after the bar visibility has been set for this pass.
                    this._cGrid.Width = this._cScrollViewer.ViewportWidth;
                    this._cGrid.Height = this._cScrollViewer.ViewportHeight;
                    // Makes the scroll viewer recompute its extent against the new content size.
                    this._cScrollViewer.InvalidateScrollInfo();
                };

            // Using Dispatcher.BeginInvoke would prevent blocking the UI.
            this.Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Handles the double click on the negative image.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void _HandleDoubleClickNegativeImage(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A null IsChecked counts as unchecked, so the event is raised unless auto find is
            // explicitly on.
            if (!this._autoFindButton.IsChecked ?? true)
            {
                // The image type goes as the event source, so a handler reads it from e.Source to
                // tell which image was clicked.
                var eventArgs = new RoutedEventArgs(ImageDoubleClick, ImageType.NegativeWellImage);
                this.RaiseEvent(eventArgs);
            }
        }

        /// <summary>
        /// Handles the double click on positive image.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void _HandleDoubleClickPositiveImage(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!this._autoFindButton.IsChecked ?? true)
            {
                var eventArgs = new RoutedEventArgs(ImageDoubleClick, ImageType.PositiveWellImage);
                this.RaiseEvent(eventArgs);
            }
        }

        #endregion // Event Handling Methods
    }
}
