namespace Pellalin.NX.Controls
{
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using BelleRo.NX.DataVisualizationControls;

    /// <summary>
    /// Zoomable display of the well grid.
    /// </summary>
    public partial class WellGridDisplay
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WellGridDisplay"/> class.
        /// </summary>
        public WellGridDisplay()
        {
         
            InitializeComponent();
            MouseMove += new System.Windows.Input.MouseEventHandler(_HandleMouseMove);
            // The pixel display is given the memory-pressure callbacks before any image loads.
            PixelsDisplay.SetMemoryManagementDelegates(DVGridItem.RequestToUseWpfMemory, DVGridItem.RemoveWpfMemoryPressure);
        }

        #endregion

        #region Private fields

        private System.Windows.Point _contextMenuMousePosition = new System.Windows.Point(0,0);

        #endregion

        #region Event handling

        /// <summary>
        /// Handles the mouse move event and remembers the position for the context menu.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void _HandleMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Remembered on every move, because when a context menu item is clicked the mouse is
            // over the menu, not the grid. The menu zoom then centres on where the right-click
            // happened.
            _contextMenuMousePosition = e.GetPosition(_cUnifiedGridDisplay);
        }

        #endregion

        #region Command Handling

        /// <summary>
        /// Decreases the zoom around the center of the grid.
        /// </summary>
        private void _DecreaseZoom(object sender, ExecutedRoutedEventArgs e)
        {
            var sourceElement = _cUnifiedGridDisplay;
            if (sourceElement != null)
            {
                // Keyboard and command zoom stays centred on the grid, not on the mouse.
                var contextMenuMousePosition  =
                    new Point(sourceElement.ActualWidth / 2, sourceElement.ActualHeight / 2);
                    _cWellDisplayContainer.DecreaseZoom(contextMenuMousePosition);
            }
        }

        /// <summary>
        /// Increases the zoom around the center of the grid.
        /// </summary>
        private void _IncreaseZoom(object sender, ExecutedRoutedEventArgs e)
        {
            var sourceElement = _cUnifiedGridDisplay;
            if (sourceElement != null)
            {
                var contextMenuMousePosition  =
                    new Point(sourceElement.ActualWidth / 2, sourceElement.ActualHeight / 2);
                    _cWellDisplayContainer.IncreaseZoom(contextMenuMousePosition);
            }
        }

        /// <summary>
        /// Menus the item zoom in.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void _MenuItemZoomIn(object sender, RoutedEventArgs e)
        {
             // Uses the last pointer position over the grid as the fixed point of the zoom.
             _cWellDisplayContainer.IncreaseZoom(_contextMenuMousePosition);
        }

        /// <summary>
        /// Menus the item zoom out.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void _MenuItemZoomOut(object sender, RoutedEventArgs e)
        {
            _cWellDisplayContainer.DecreaseZoom(_contextMenuMousePosition);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Identifies the Thumbnail dependency property.
        /// </summary>
        public static readonly DependencyProperty ThumbnailProperty =
            DependencyProperty.Register("Thumbnail", typeof(BitmapSource), typeof(WellGridDisplay),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Gets or sets the thumbnail.
        /// </summary>
        public BitmapSource Thumbnail
        {
            get { return (BitmapSource)GetValue(ThumbnailProperty); }
            set { SetValue(ThumbnailProperty, value); }
        }

        /// <summary>
        /// Identifies the Columns dependency property.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register("Columns", typeof(int), typeof(WellGridDisplay),
            new FrameworkPropertyMetadata(2, FrameworkPropertyMetadataOptions.None));

        /// <summary>
        /// Gets or sets the number of columns.
        /// </summary>
        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        /// <summary>
        /// Identifies the Rows dependency property.
        /// </summary>
        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register("Rows", typeof(int), typeof(WellGridDisplay),
            new FrameworkPropertyMetadata(2, FrameworkPropertyMetadataOptions.None)
                );

        /// <summary>
        /// Gets or sets the number of rows.
        /// </summary>
        public int Rows
        {
            get { return (int)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        #endregion
    }
}
