using System;
using System.ComponentModel;
using BelleRo.Globals;
using BelleRo.NX.DataVisualizationControls;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;
using BelleRo.Utilities.Core;

namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// A set of view model components (view models) which makes it easy to create
    /// user interfaces (UI) to control an image data display object when it is used to
    /// draw objects on the image display.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class DrawingControlsViewModel : ParameterSuite
    {
        #region private members

        /// <summary>
        /// These ids name the two toolbar parameters inside this suite, so renaming them changes
        /// how saved parameter sets are matched on load.
        /// </summary>
        private const string _DrawingModeId = "Drawing Mode";
        private const string _DrawingPenSizeId = "Drawing Width";

        /// <summary>
        /// Tracks whether StartCreateAutoRegion has been called without a matching
        /// EndCreateAutoRegion, so each start is paired with exactly one end.
        /// </summary>
        private bool _isInAutoRegionMode;
        private double _segmentationWavelength;
        #endregion

        #region Properties

        internal IImageDataDisplay ImageDataDisplay { get; private set; }

        /// <summary>
        /// The drawing mode parameter that indicates the current drawing
        /// mode.
        /// </summary>
        public FixedEnumParameter<MiniMaxDrawingMode> DrawingMode { get; private set; }

        /// <summary>
        /// Gets the drawing pen size parameter.
        /// </summary>
        public FixedEnumParameter<PenSize> DrawingPenSize { get; private set; }

        /// <summary>
        /// Gets a value indicating if Auto draw object mode is available.
        /// </summary>
        /// <value>
        /// <c>true</c> if auto draw object mode is available; otherwise, <c>false</c>.
        /// </value>
        public bool IsAutoDrawObjectModeAvailable { get; private set; }

        /// <summary>
        /// Changing the action does not redraw by itself; it takes effect the next time Object mode
        /// is selected, because that case reads this field.
        /// </summary>
        internal void SetObjectDrawingAction(RegionAction objectDrawingAction)
        {
            _objectDrawingAction = objectDrawingAction;
            _UpdateAutoDrawObjectModeAvailability();
        }

        /// <summary>
        /// Auto drawing is offered only when the object action is Find and a segmentation
        /// wavelength has been set, i.e. it does not match 0.0.
        /// </summary>
        private void _UpdateAutoDrawObjectModeAvailability()
        {
            IsAutoDrawObjectModeAvailable = _objectDrawingAction == RegionAction.Find && !WavelengthUtilities.DoesWavelengthMatch(_segmentationWavelength, MonochromatorWavelengthNotSet);
            RaisePropertyChangedEvent("IsAutoDrawObjectModeAvailable");
        }

        /// <summary>
        /// Gets the drawing pen description.
        /// </summary>
        public string DrawingPenDescription { get; private set; }

        private RegionAction _objectDrawingAction;
        #endregion

        #region Constructor

        /// <summary>
        /// A wavelength of 0.0 means no monochromator wavelength has been chosen, which keeps auto
        /// drawing unavailable.
        /// </summary>
        private const double MonochromatorWavelengthNotSet = 0.0;

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingControlsViewModel"/> class.
        /// </summary>
        /// <param name="imageDataDisplay">The data visualization control.</param>
        /// <param name="drawingPenDescription">The drawing pen description.</param>
        /// <exception cref="T:System.ArgumentNullException">imageDataDisplay</exception>
        public DrawingControlsViewModel(
            IImageDataDisplay imageDataDisplay,
            string drawingPenDescription)
        {
            if (imageDataDisplay == null) 
            {
                throw new ArgumentNullException("imageDataDisplay");
            }

            // This runs before DrawingMode exists, so it must not touch the parameters; it only
            // sets the action and raises the availability notice.
            SetObjectDrawingAction(RegionAction.CreateJoinRegion);
            _isInAutoRegionMode = false;
            DrawingPenDescription = drawingPenDescription;
            ImageDataDisplay = imageDataDisplay;

            DrawingMode = FixedEnumParameter<MiniMaxDrawingMode>.Create(this, _DrawingModeId,
                UserStrings.DrawingModeDisplayName,
                UserStrings.DrawingModeDescription,
                Facets.DefaultFlags,
                (int)MiniMaxDrawingMode.None,
                _HandleDrawingModeChanged);

            DrawingPenSize = FixedEnumParameter<PenSize>.Create(this, _DrawingPenSizeId,
                UserStrings.DrawingPenSizeDisplayName,
                UserStrings.DrawingPenSizeDescription,
                Facets.DefaultFlags, (int)PenSize.OnePixel,
                _HandleDrawingPenSizeChanged);

            // This subscription is removed in Close; without that call the display keeps this view
            // model alive.
            ImageDataDisplay.ShowRegions.PropertyChanged += _HandleIsDrawingHidden;
        }

        #endregion Constructor

        #region Methods

        internal void UpdateSelectedWavelengthForFind(double wavelength)
        {
            _segmentationWavelength = wavelength;
            _UpdateAutoDrawObjectModeAvailability();
        }

        /// <summary>
        /// Hiding regions while a drawing mode is active drops the mode back to None, which also
        /// ends any auto region through the mode handler.
        /// </summary>
        private void _HandleIsDrawingHidden(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (ImageDataDisplay.ShowRegions.GetValue() == false &&
                DrawingMode.EnumValue != MiniMaxDrawingMode.None)
            {
                DrawingMode.EnumValue = MiniMaxDrawingMode.None;
            }    
        }

        /// <summary>
        /// The auto region is started or ended before the new action starts, so leaving
        /// AutoDrawObject for another mode always calls EndCreateAutoRegion first.
        /// </summary>
        private void _UpdateDrawingMode(RegionAction regionAction)
        {
            // Check if we are trying to change to 'AutoDrawObject'. If yes, we need to start 'AutoDrawObject'.
            if (regionAction == RegionAction.CreateAutoRegion && _isInAutoRegionMode == false)
            {
                _isInAutoRegionMode = true;
                ImageDataDisplay.StartCreateAutoRegion();
            }
            // Check if we are in 'AutoDrawObject' mode and the requested (new) region action is NOT 'AutoDrawObject'.
            // If yes, stop the 'AutoDrawObject' region action.
            if (_isInAutoRegionMode && regionAction != RegionAction.CreateAutoRegion)
            {
                _isInAutoRegionMode = false;
                ImageDataDisplay.EndCreateAutoRegion();
            }

            // We always need to set the 'Keep Drawing' flag in the image display
            ImageDataDisplay.RegionIsInContinuousCreation = true;
            // The pen size is pushed again on every mode change, so the display uses the current
            // size even if it was reset elsewhere.
            ImageDataDisplay.RegionPenSize = DrawingPenSize.EnumValue;
            ImageDataDisplay.StartRegionAction(regionAction);
            // If the display is not set to show regions, show regions (since the user has obviously selected one of the drawing modes).
            if (ImageDataDisplay.ShowRegions.GetValue() == false)
            {
                // Showing regions is deferred through the dispatcher; setting it here directly
                // would raise the ShowRegions change while the mode change is still in progress.
                AppContext.BeginInvoke(new Action(() => ImageDataDisplay.ShowRegions.SetValue(true)));
            }
        }

        private void _HandleDrawingModeChanged(ValueParameter<int> valueParameter)
        {   
            switch (DrawingMode.EnumValue)
            {
                // None only stops continuous creation and ends auto mode; the display's current
                // region action is not reset here.
                case MiniMaxDrawingMode.None:
                    ImageDataDisplay.RegionIsInContinuousCreation = false;
                    if (_isInAutoRegionMode)
                    {
                        _isInAutoRegionMode = false;
                        ImageDataDisplay.EndCreateAutoRegion();
                    }
                    break;
                case MiniMaxDrawingMode.Object: // draw object and cursors are both outside of regions
                    _UpdateDrawingMode(_objectDrawingAction);
                    break;
                case MiniMaxDrawingMode.AutoDrawObject:
                    _UpdateDrawingMode(RegionAction.CreateAutoRegion);
                    break;
                case MiniMaxDrawingMode.NonObject: // draw non objects and cursors are outside of regions
                    _UpdateDrawingMode(RegionAction.CreateCutRegion);
                    break;
                case MiniMaxDrawingMode.Erase:
                    _UpdateDrawingMode(RegionAction.CreateEraseRegion);
                    break;
            }
        }

        private void _HandleDrawingPenSizeChanged(ValueParameter<int> valueParameter)
        {
            ImageDataDisplay.RegionPenSize = DrawingPenSize.EnumValue;
        }

        internal void Close()
        {
            ImageDataDisplay.ShowRegions.PropertyChanged -= _HandleIsDrawingHidden;
        }
        #endregion
    }
}
