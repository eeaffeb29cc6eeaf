namespace Pellalin.NX.Controls
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Pellalin.NX.ViewModels;

    /// <summary>
    /// The analysis step for the object segmentation.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal partial class ObjectSegmentation : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectSegmentation" /> class.
        /// </summary>
        public ObjectSegmentation()
        {
            this.InitializeComponent();

            this.SizeChanged += this._HandleControlSizeChanged;
            this.Loaded += this._HandleLoaded;
            // KeyDown only reaches this control while focus is inside it, so the shortcuts work
            // only then.
            this.KeyDown += this._HandleKeyDown;
        }

        #region Event Handling Methods

        /// <summary>
        /// Handles the key down event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
        private void _HandleKeyDown(object sender, KeyEventArgs e)
        {
            var viewModel = this.DataContext as SegmentationStepViewModel;
            // The shortcuts need the segmentation view model; any other data context ignores keys.
            if (viewModel == null)
            {
                return;
            }

            // Modifiers must equal Control exactly, so Ctrl+Shift+Z and similar combinations do
            // not undo.
            if (Keyboard.Modifiers == ModifierKeys.Control &&
                e.Key.Equals(Key.Z) &&
                viewModel.Undo.GetIsModifiable())
            {
                viewModel.Undo.Execute(null);
            }

            // Checked separately from undo; the two keys never match in the same event, so at most
            // one runs.
            if (Keyboard.Modifiers == ModifierKeys.Control &&
                e.Key.Equals(Key.Y) &&
                viewModel.Redo.GetIsModifiable())
            {
                viewModel.Redo.Execute(null);
            }
        }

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
                    // Bars show as needed until the outer size exceeds the content minimum.
                    this._cScrollViewer.HorizontalScrollBarVisibility = this._cSizeSource.ActualWidth <= this._cContent.MinWidth
                        ? ScrollBarVisibility.Auto
                        : ScrollBarVisibility.Hidden;
                    this._cScrollViewer.VerticalScrollBarVisibility = this._cSizeSource.ActualHeight <= this._cContent.MinHeight
                        ? ScrollBarVisibility.Auto
                        : ScrollBarVisibility.Hidden;
                    // Content follows the viewport size, so it shrinks and grows with the control.
                    this._cContent.Width = this._cScrollViewer.ViewportWidth;
                    this._cContent.Height = this._cScrollViewer.ViewportHeight;
                    this._cScrollViewer.InvalidateScrollInfo();
                };

            // Using Dispatcher.BeginInvoke would prevent blocking the UI.
            this.Dispatcher.BeginInvoke(action);
        }

        #endregion // Event Handling Methods
    }
}
