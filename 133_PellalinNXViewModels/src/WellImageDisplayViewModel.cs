using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Practices.Composite.Events;
using Pellalin.Analysis.Logic;
using BelleRo.Controls;
using BelleRo.Controls.Charts;
using BelleRo.NX.DataVisualizationControls;
using BelleRo.NX.Logic;
using BelleRo.Utilities;
using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Globals;

namespace Pellalin.NX.ViewModels
{
	/// <summary>
	/// Plain result of CalculateAutoScaleAdjustment: a display range with Min at most Max.
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes",
		Justification = "Type exists simply to return a value and is not expected to be used for sorting")]
	struct ScaleRange
	{
		public Int32 Min { get; set; }
		public Int32 Max { get; set; }
	}

	/// <summary>
	/// View model for an individual image and measurement display to be used in detailed viewing of all results
	/// for a single measurement, displayed as a grid of images on the left with a large chart on the right
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class WellImageDisplayViewModel :
		ParameterSuite,
		IMeasurementSource,
		INotifyPropertyChanged
	{
		/// <summary>
		/// the default width in source pixels of a plane image
		/// </summary>
		public const int DefaultImageWidth = 1296;
		/// <summary>
		/// the default height in source pixels of a plane image
		/// </summary>
		public const int DefaultImageHeight = 964;
		/// <summary>
		/// the minimum scaling range to be applied during autoscaling
		/// </summary>
		const int _MinimumAutoScaleRange = 1000;
		/// <summary>
		/// Max expected value of scaling pixel value
		/// </summary>
		const int _MaximumScaleIntensity = 4095;
		/// <summary>
		/// The color for a configuration stitched scene is wavelength.
		/// On CX7/CX5, use monochrome if just one channel.
		/// </summary>
		const ImagePalette _ConfigurationImageColor = ImagePalette.Wavelength;

		DVGridItem _cachedRepresentativeItem;
		double _sourceToScreenPixelRatio;
		DVGridItem _representativeItem;
		IScaleController _scaleController;
		MultiWellDisplayConfiguration _configuration;
		bool _autoScaleImages;
		ApplicationHint _pixelHint;
		SubscriptionToken _dataTableSelectionChangedToken;

		private void _Initialize(MeasurementQueryData query, IScaleController scaleController, bool autoScaleImages, MultiWellDisplayConfiguration configuration)
		{
			_configuration = configuration;
			_scaleController = scaleController;
			_autoScaleImages = autoScaleImages;

            // One entry per channel is appended in SetWell; the plane-loaded handler indexes these
            // lists by channel step.
            MaximumPixelValueList = new List<int>();
            MinimumPixelValueList = new List<int>();

            if (_configuration != null)
			{
				// The chart type is read once here and then kept in step by the configuration
				// PropertyChanged handler.
				ChartType = _configuration.ChartType.GetValueAsEnum();

				//event subscription must not reference lambda (see parameterchange.md)
				//unsubscribe in Close
				_configuration.PropertyChanged += this._HandlePropertyChanged;
			}
			_CreateParameters();

			Measurements = query;
			MeasurementDataController = new TableMeasurementDataController { Measurements = query };

			//still need this to cancel pending IDataset load requests
			_pixelHint = ApplicationLogic.ResponsivenessLogic.GetNewHint(CacheRequestType.ExperimentViewerChart, true);

			//event subscription must not reference lambda (see parameterchange.md)
			//unsubscribe in Close
			_dataTableSelectionChangedToken = GlobalEvents.Subscribe<DataTableSelectionChanged, DataTableSelectionChangedParameters>(_HandleDataTableSelectionChanged);
		}

		private void _SetWellGridDisplay(MeasurementQueryData query, Int32 defaultImageWidth, Int32 defaultImageHeight, bool usePixelDrawing, bool isThumbTabToggleVisible, ImageDisplayLayersViewModel imageDisplayLayers)
		{
			// Overlays default to on unless the configuration says otherwise.
			var objectOverlayOn = true;
			//If settings exist from configuration, then apply them
			if (_configuration != null)
			{
				ChartSettings = _configuration.ChartSettings;
				if (_configuration.DisplayOverlays != null)
					objectOverlayOn = _configuration.DisplayOverlays.GetValue();
			}

			GridDisplayController = new WellGridDisplayViewModel("WellGridDisplayViewModel", "WellGridDisplayViewModel", "WellGridDisplayViewModel",
				defaultImageWidth, defaultImageHeight, objectOverlayOn, usePixelDrawing, isThumbTabToggleVisible, imageDisplayLayers);
			// The grid controller must exist before SetWell, scaling and region calls, all of
			// which dereference it.
			GridDisplayController.SetQuery(query);

			//event subscription must not reference lambda
			//unsubscribe in Close
			GridDisplayController.PropertyChanged += this._HandleGridDisplayControllerPropertyChanged;
		}

		/// <summary>
		/// Creates a WellImageDisplayControlViewModel without an associated filter view.
		/// </summary>
		internal WellImageDisplayViewModel(MeasurementQueryData query, IScaleController scaleController,
					MultiWellDisplayConfiguration configuration, ImageDisplayLayersViewModel imageDisplayLayers, bool autoScaleImages, bool usePixelDrawing, bool isThumbTabToggleVisible)
			: this(query, DefaultImageWidth, DefaultImageHeight, scaleController, configuration, imageDisplayLayers, autoScaleImages, usePixelDrawing, isThumbTabToggleVisible)
		{
		}

		/// <summary>
		/// Initializes a new instance of the WellImageDisplayViewModel class with an empty
		/// result data set (source query with no measurements registered).
		/// The ResultsTable can be used as a data table instead if desired.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="defaultImageWidth">Width of the default image.</param>
		/// <param name="defaultImageHeight">Height of the default image.</param>
		public WellImageDisplayViewModel(MeasurementQueryData query, Int32 defaultImageWidth, Int32 defaultImageHeight)
			: this(query, defaultImageWidth, defaultImageHeight, null, null, null, true, false, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the WellImageDisplayViewModel class with an empty
		/// result data set (source query with no measurements registered).
		/// </summary>
		/// <param name="query">The query.</param>
		public WellImageDisplayViewModel(MeasurementQueryData query)
			: this(query, DefaultImageWidth, DefaultImageHeight)
		{
		}

		/// <summary>
		/// Initializes a new instance of the WellImageDisplayViewModel class.
		/// </summary>
		/// <param name="query">The measurement query.</param>
		/// <param name="defaultImageWidth">Width of the default image.</param>
		/// <param name="defaultImageHeight">Height of the default image.</param>
		/// <param name="scaleController">The scale controller.</param>
		/// <param name="configuration">The configuration.</param>
		/// <param name="autoScaleImages">Autoscale the images as they load in</param>
		/// <param name="imageDisplayLayers">The image display layers.</param>
		private WellImageDisplayViewModel(MeasurementQueryData query, Int32 defaultImageWidth, Int32 defaultImageHeight,
			IScaleController scaleController, MultiWellDisplayConfiguration configuration,
			ImageDisplayLayersViewModel imageDisplayLayers, bool autoScaleImages, bool usePixelDrawing, bool isThumbTabToggleVisible)
			: base("WellImageDisplayViewModel", "Well Image Display")
		{
			this._Initialize(query, scaleController, autoScaleImages, configuration);
			this._SetWellGridDisplay(query, defaultImageWidth, defaultImageHeight, usePixelDrawing, isThumbTabToggleVisible, imageDisplayLayers);
		}

		private void _CreateParameters()
		{
			Zoom = ValueParameter<Double>.Create(this, "Zoom",
			   String.Empty,  //Category
			   String.Empty,  //HelpString
			   1);			//Value
			MinimumZoom = ValueParameter<Double>.Create(this, "MinimumZoom",
			   String.Empty,        //Category
			   String.Empty,        //HelpString
			   1);						//Value
			MaximumZoom = ValueParameter<Double>.Create(this, "MaximumZoom",
			   String.Empty,        //Category
			   String.Empty,        //HelpString
			   100);						//Value
			Pan = ValueParameter<Double>.Create(this, "Pan",
			   String.Empty,	//Category
			   String.Empty,	//HelpString
			   0);					//Value
			Scroll = ValueParameter<Double>.Create(this, "Scroll",
			   String.Empty,	//Category
			   String.Empty,	//HelpString
			   0);					//Value
		}

		/// <summary>
		/// Sets the range of pixel values considered to be "nonsaturated". Values above
		/// or below this range will rendered saturated as 100% red.
		/// </summary>
		/// <param name="minimumValue">The minimum value.</param>
		/// <param name="maximumValue">The maximum value.</param>
		internal void SetScaling(Int32 minimumValue, Int32 maximumValue, int channel)
		{
			// Scaling is skipped until render settings exist; they are only created once a well or
			// site has been set. The channel index itself is not range-checked.
			if (GridDisplayController != null && GridDisplayController.GridSettings != null &&
			    GridDisplayController.GridSettings.RenderSettings != null &&
			    GridDisplayController.GridSettings.RenderSettings.Count > 0)
			{
				IntensityScaleController.ResetScaling(GridDisplayController.GridSettings.RenderSettings[channel],
				                                      minimumValue, maximumValue);
			}
		}

		void _SetPlaneColorMode(ImagePalette color, int channelStep)
		{
			SelectableCollectionParameter<ChannelRenderSettings> renderSettings = GridDisplayController.GridSettings.RenderSettings;
			// A channel step beyond the available render settings is ignored instead of throwing.
			if (renderSettings.Count <= channelStep)
				return;
			FixedEnumParameter<ColorMode> paletteParameter = renderSettings[channelStep].ColorFunction.PlaneColorMode;
			// Palette values not listed leave the color mode unchanged.
			switch (color)
			{
				case ImagePalette.Monochrome:
					paletteParameter.EnumValue = ColorMode.Grayscale;
					return;
				case ImagePalette.Red:
					paletteParameter.EnumValue = ColorMode.ByColorRed;
					return;
				case ImagePalette.Green:
					paletteParameter.EnumValue = ColorMode.ByColorGreen;
					return;
				case ImagePalette.Blue:
					paletteParameter.EnumValue = ColorMode.ByColorBlue;
					return;
				case ImagePalette.Wavelength:
					paletteParameter.EnumValue = ColorMode.ByWavelength;
					return;
			}
		}

		/// <summary>
		/// Handles the PropertyChanged event of the _configuration.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
		void _HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var parameter = sender as MultiWellDisplayConfiguration;
			if (parameter == null)
				return;

			switch (e.PropertyName)
			{
				case "ImageColor":
					// Only the first channel follows the configuration color.
					_SetPlaneColorMode(parameter.ImageColor.EnumValue, 0);
					break;
				case "DisplayOverlays":
					GridDisplayController.ShowObjectOverlay.SetValue(parameter.DisplayOverlays.GetValue());
					break;
				case "ChartType":
					ChartType = parameter.ChartType.GetValueAsEnum();
					RaisePropertyChangedEvent("ChartType");
					break;
			}
		}

		/// <summary>
		/// Sets whether a channel is shown in the displayed image by channel index.
		/// </summary>
		/// <param name="channelIndex">Index of the channel.</param>
		/// <param name="isDisplayed">A boolean indicating whether or not this channel will display or it may also
		/// be null which means that the setting will not change meaning that the caller function does not have
		/// knowledge of whether the setting should be changed nor by what value</param>
		public void SetChannelIsDisplayedByIndex(int channelIndex, bool? isDisplayed)
		{
			if (!isDisplayed.HasValue)
				return;

			SelectableCollectionParameter<ChannelRenderSettings> renderSettings = GridDisplayController.GridSettings.RenderSettings;
			// Out-of-range indexes are ignored.
			if (channelIndex < 0 || channelIndex >= renderSettings.Count) return;
			renderSettings[channelIndex].IsDisplayed.SetValue((Boolean)isDisplayed);
		}

		/// <summary>
		/// Sets whether a channel is shown in the displayed image by channel name.
		/// </summary>
		/// <param name="channelName">The name of the channel to update.</param>
		/// <param name="isDisplayed">A boolean indicating whether or not this channel will display or it may also
		/// be null which means that the setting will not change meaning that the caller function does not have
		/// knowledge of whether the setting should be changed nor by what value</param>
		public void SetChannelIsDisplayed(string channelName, bool? isDisplayed)
		{
			if (!isDisplayed.HasValue)
				return;

			// Update the channels to be displayed bool
			foreach (ChannelRenderSettings renderSetting in GridDisplayController.GridSettings.RenderSettings.Where(chanelRenderSetting => chanelRenderSetting.ChannelName.GetValue() == channelName))
			{
				renderSetting.IsDisplayed.SetValue((Boolean)isDisplayed);
			}
		}

		/// <summary>
		/// Gets or sets the chart type.
		/// </summary>
		/// <value>The chart type.</value>
		public ChartType ChartType { get; private set; }

		/// <summary>
		/// Gets the control controller.
		/// </summary>
		public WellGridDisplayViewModel GridDisplayController { get; private set; }

		/// <summary>
		/// Gets the references to the measurements.
		/// </summary>
		public IMeasurementQueryData Measurements { get; private set; }

		/// <summary>
		/// Gets the measurement data controller.
		/// </summary>
		public IMeasurementDataController MeasurementDataController { get; private set; }

		/// <summary>
		/// gets the min/max values from the data table for the specified columns based in the active result filter items.
		/// </summary>
		public double ActiveColumnDataRangeMinimum
		{
			get
			{
				if (Measurements != null)
				{
					String selectedColumnName = ChartSettings.XAxis.ColumnName.GetValue();
					DataTable aggregateDataTable = Measurements.SummaryData;

					return (MeasurementQueryData.GetMinimumByColumnName(aggregateDataTable, selectedColumnName));
				}

				// Defaults of 0 and 1 give a unit range when no measurements are attached.
				return 0;
			}
		}

		/// <summary>
		/// Gets the maximum value from the data table for the specified column.
		/// </summary>
		public Double ActiveColumnDataRangeMaximum
		{
			get
			{
				if (Measurements != null)
				{
					String selectedColumnName = ChartSettings.XAxis.ColumnName.GetValue();
					DataTable aggregateDataTable = Measurements.SummaryData;

					return (MeasurementQueryData.GetMaximumByColumnName(aggregateDataTable, selectedColumnName));
				}

				return 1;
			}
		}

		/// <summary>
		/// Gets the settings for the chart visualization.
		/// </summary>
		public ChartSettingsSuite ChartSettings { get; internal set; }

		/// <summary>
		/// Gets the zoom parameter.
		/// </summary>
		public ValueParameter<Double> Zoom { get; private set; }

		/// <summary>
		/// Gets the minimum zoom parameter.
		/// </summary>
		public ValueParameter<Double> MinimumZoom { get; private set; }
		/// <summary>
		/// Gets the maximum zoom parameter.
		/// </summary>
		public ValueParameter<Double> MaximumZoom { get; private set; }

		/// <summary>
		/// Gets the pan parameter.
		/// </summary>
		public ValueParameter<Double> Pan { get; private set; }

		/// <summary>
		/// Gets the scroll parameter.
		/// </summary>
		public ValueParameter<Double> Scroll { get; private set; }

		void _SetSourceToScreenPixelRatio(Double value, Boolean setFromRibbon)
		{
			// Non-positive and unchanged ratios are ignored, which also keeps the divisions below
			// away from zero.
			if (value <= 0 || _sourceToScreenPixelRatio.Equals(value))
				return;
			var oldValue = _sourceToScreenPixelRatio;
			_sourceToScreenPixelRatio = value;
			if (!setFromRibbon)
			{
				RaisePropertyChangedEvent("SourceToScreenPixelRatio");
				//we're not attempting to adjust the zoom value so it won't jump around when already zoomed,
				//but we are changing the maximum so that slider fraction is preserved
				Double sourceZoom = Zoom.GetValue() / _sourceToScreenPixelRatio;
				Double w = DisplayWidth;
				// Falls back to 100 when no display width is known yet. Example: ratio 0.5, zoom
				// 1, width 800 gives a maximum of 2 × 400 = 800.
				Double width = w > 0 ? (w / 2) : 100;
				MaximumZoom.SetValue(sourceZoom * width);
			}
			else
			{
				//attempt to maintain zoom relative to the image
				var currentZoom = Zoom.GetValue();
				// Scales zoom by the ratio change; e.g. a ratio going from 0.5 to 1 doubles the
				// zoom. The first ratio set keeps the zoom as it is.
				var r = oldValue.Equals(0) ? 1 : _sourceToScreenPixelRatio / oldValue;
				Zoom.SetValue(currentZoom * r);
				RaisePropertyChangedEvent("SourceToScreenPixelRatio");
			}
		}

		/// <summary>
		/// Handles the PropertyChanged event of the GridDisplayController object
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
		void _HandleGridDisplayControllerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "RepresentativeItem")
			{
				// Moves the zoom handler from the old representative item to the new one so only
				// one item is watched.
				if (!ReferenceEquals(GridDisplayController.RepresentativeItem, _cachedRepresentativeItem))
				{
					if (_cachedRepresentativeItem != null)
						_cachedRepresentativeItem.PropertyChanged -= _HandleRepresentativeItemZoomChanged;

					_cachedRepresentativeItem = GridDisplayController.RepresentativeItem;

					if (_cachedRepresentativeItem != null)
						_cachedRepresentativeItem.PropertyChanged += _HandleRepresentativeItemZoomChanged;

					_HandleRepresentativeItemChanged();
				}
			}
		}

		/// <summary>
		/// Gets the representative DV Grid item (used as a zoom and pan bar).
		/// </summary>
		public DVGridItem RepresentativeItem
		{
			get { return _representativeItem; }
			set
			{
				_representativeItem = value;
				// Raises "RepresentativePixels", not the property's own name.
				RaisePropertyChangedEvent("RepresentativePixels");
			}
		}

		void _HandleRepresentativeItemChanged()
		{
			RepresentativeItem = GridDisplayController.RepresentativeItem;
		}

		void _HandleRepresentativeItemZoomChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "CurrentZoom")
			{
				_SetSourceToScreenPixelRatio(_cachedRepresentativeItem.CurrentZoom, false);
			}
		}

		/// <summary>
		/// Return the displayed width including margins
		/// </summary>
		/// <returns>The width in screen pixels of the image portion of the grid display.</returns>
		public double DisplayWidth
		{
			get
			{
				if (_cachedRepresentativeItem == null)
					return 0;
				return _cachedRepresentativeItem.DisplayWidth;
			}
		}

		/// <summary>
		/// Sets the well to be displayed in the Image Display
		/// </summary>
		/// <param name="well">The well dataset.</param>
		/// <param name="wellName">Name of the well.</param>
		/// <param name="singleSite">if set to <c>true</c> this well is just one site in a larger experiment</param>
		public void SetWell(IDataset well, String wellName, bool singleSite = false)
		{
			if(!(well is WellDataset))
				throw new ArgumentException("well must be a WellDataset", "well");

			// Appends sentinels per channel so the first loaded plane sets both minimum and
			// maximum. Calling SetWell again appends further entries after the existing ones.
			for (Int32 i = 0; i < well.Channels.Count; i++)
			{
				MinimumPixelValueList.Add(Int32.MaxValue);
				MaximumPixelValueList.Add(Int32.MinValue);
			}

			WellName = wellName;

			if (singleSite)
			{
				GridDisplayController.SetSourceSite(well, 0, 0);
			}
			else
			{
				//Sets the well dataset (SetSourceData) that would inadvertantly cause the DisplayControl 
				//to call ItemsControl.CanSetDisplayItems(Boolean value) which sets display items
				GridDisplayController.SetSourceWell(well);
			}

			// init the scale controller after GridDisplayController.SetSourceWell because GridDisplayController.GridSettings must be defined.
			// this will only be the case once per images control given the workflow of clearing images control after any run changes.
			// can happend for direct to results workflow where images are default loaded.
			if (_scaleController != null && _scaleController.IntensityScaleBar.RenderSettings.Count == 0)
			{
				_scaleController.IntensityScaleBar.AddRenderSettings(GridDisplayController.GridSettings.RenderSettings[0]);
			}

			// Every channel of every stage step is requested from site 0,0; the min/max across all
			// steps accumulate per channel.
			for (int timeStep = 0; timeStep < well.NumberOfStageSteps; timeStep++)
			{
				for (int channelStep = 0; channelStep < well.Channels.Count; ++channelStep)
				{
					_SetPlaneColorMode(_ConfigurationImageColor, channelStep);
					IPlane plane = well.GetPlaneByLocation(0, 0, channelStep, timeStep);
					plane.RequestPixelData(_HandlePlaneLoaded, _pixelHint);
				}
			}
		}

		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow",
			Justification = "Scale min plus minimum range will never exceed int")]
		internal static ScaleRange CalculateAutoScaleAdjustment(Int32 suggestedMin, Int32 suggestedMax)
		{
			// Adjust the value up to the minimum scaling range from the suggested scale
			// Does not exceed the _MaximumScaleIntensity
			Int32 scaleMax = Math.Max(suggestedMax, suggestedMin + _MinimumAutoScaleRange);
			scaleMax = Math.Min(_MaximumScaleIntensity, scaleMax);

			// Adjust the value down to the minimum scaling range from the suggested scale
			// Does not exceed zero (0)
			Int32 scaleMin = Math.Min(suggestedMin, scaleMax - _MinimumAutoScaleRange);
			scaleMin = Math.Max(0, scaleMin);

			var range = new ScaleRange { Min = scaleMin, Max = scaleMax };
			return range;
		}

		internal IList<Int32> MinimumPixelValueList { get; private set; }
		internal IList<Int32> MaximumPixelValueList { get; private set; }

        /// <summary>
        /// Raised when a plane is loaded.
        /// </summary>
        public event EventHandler<EventArgs> PlaneLoaded;

        void _OnPlaneLoaded(EventArgs e)
        {
            EventHandler<EventArgs> planeHandler = PlaneLoaded;
            if (planeHandler != null)
                planeHandler(this, e);
        }
        private void _HandlePlaneLoaded(IPlane plane, Pixels pixels, Exception ex)
        {
            if (ex == null && plane != null && pixels != null)
            {
                // The pixels are held while the histogram is read and released right after.
                pixels.Hold();
                BelleRo.Utilities.BaseTypes.IHistogramInfo histogram = pixels.GetHistogramInfo();
                // Running minimum and maximum per channel, so the scale widens as more planes
                // arrive and never narrows.
                MinimumPixelValueList[plane.Location.ChannelStep] = Math.Min(
                    MinimumPixelValueList[plane.Location.ChannelStep], histogram.MinimumPixelValue);
                MaximumPixelValueList[plane.Location.ChannelStep] = Math.Max(
                    MaximumPixelValueList[plane.Location.ChannelStep], histogram.MaximumPixelValue);
                pixels.Release();

                // Scaling uses the accumulated range so far, so it is reapplied on each loaded
                // plane.
                if (_autoScaleImages)
                {
                    var minValue = MinimumPixelValueList[plane.Location.ChannelStep];
                    var maxValue = MaximumPixelValueList[plane.Location.ChannelStep];

                    //Could get int overflow trying to set very high upper end; use shortcut method
                    ScaleRange scale = CalculateAutoScaleAdjustment(minValue, maxValue);
                    SetScaling(scale.Min, scale.Max, plane.Location.ChannelStep);
                }

                // Failed loads and null results raise no event and leave the ranges unchanged.
                _OnPlaneLoaded(new EventArgs());
            }
        }
		/// <summary>
		/// Gets the well name associated with the image or content in the display.
		/// </summary>
		public String WellName { get; private set; }

		/// <summary>
		/// Resets the region drawing.
		/// </summary>
		public void ResetRegionDrawing()
		{
			GridDisplayController.RegionManager.ClearAllRegions();
		}

		/// <summary>
		/// Sets the region selection drawing mode.
		/// </summary>
		public void SetRegionSelectionMode()
		{
			GridDisplayController.StartRoiSelection();
		}

		/// <summary>
		/// Sets the drawing mode.
		/// </summary>
		public void SetDrawingMode()
		{
			GridDisplayController.StartRoiDrawing();
		}

		/// <summary>
		/// Sets the region editing mode.
		/// </summary>
		public void SetRegionEditingMode()
		{
			GridDisplayController.StartRoiEditing();
		}

		/// <summary>
		/// Creates the default region e.g. for online scripting purposes, in which there must always be such a
		/// region to define as a "self ROI"
		/// </summary>
		/// <param name="sizeProportion">the intended size of the region as a proportion from 0-1</param>
		public void CreateDefaultRegion(double sizeProportion)
		{
			//causes region to be centered
			double fromMargin = (1 - sizeProportion)/2;

			GridDisplayController.RegionManager.ClearAllRegions();
			GridDisplayController.RegionManager.CreateRectangleRegion(GridDisplayController.RegionManager.SourcePixelsWidth * fromMargin,
			                                                         GridDisplayController.RegionManager.SourcePixelsHeight * fromMargin,
			                                                         GridDisplayController.RegionManager.SourcePixelsWidth * sizeProportion,
			                                                         GridDisplayController.RegionManager.SourcePixelsHeight * sizeProportion);
		}

		/// <summary>
		/// Handles the DataTableSelectionChanged event.
		/// </summary>
		void _HandleDataTableSelectionChanged(DataTableSelectionChangedParameters parameters)
		{
			if (parameters.OnlyRefreshGridDisplay || Measurements == null)
				return;
			DataTable data = Measurements.ResultData;
			// Only selections made on this view's own result table are applied.
			if (data == null || !ReferenceEquals(parameters.Data, data))
				return;
			GridDisplayController.UpdateGridItemSelectionDisplay(data, parameters);
		}

		/// <summary>
		/// Closes the image display.
		/// </summary>
		public void Close()
		{
			// Closed first here and again below, inside the null check; the first call assumes a
			// controller exists.
			GridDisplayController.Close();

			// Cancels pending pixel requests so no plane handler runs against the cleared state.
			ApplicationLogic.ResponsivenessLogic.CloseHint(_pixelHint);

			//event subscription must not reference lambda (see parameterchange.md)
			//subscribe in constructor
			if (_configuration != null)
				_configuration.PropertyChanged -= _HandlePropertyChanged;
			//subscribe in _Initialize
			GlobalEvents.Unsubscribe<DataTableSelectionChanged>(_dataTableSelectionChangedToken);
			_scaleController = null;

			if (_cachedRepresentativeItem != null)
			{
				_cachedRepresentativeItem.PropertyChanged -= _HandleRepresentativeItemZoomChanged;
				_cachedRepresentativeItem = null;
			}
			_representativeItem = null;

			if (GridDisplayController != null)
			{
				GridDisplayController.Close();
				GridDisplayController.SetQuery(null);
				//event subscription must not reference lambda (see parameterchange.md)
				//subscribe in _SetWellGridDisplay
				GridDisplayController.PropertyChanged -= _HandleGridDisplayControllerPropertyChanged;

				GridDisplayController = null;
				// Bound views are told the controller is gone; ChartSettings is cleared without
				// notification.
				RaisePropertyChangedEvent("GridDisplayController");
			}

			MeasurementDataController = null;
			RaisePropertyChangedEvent("MeasurementDataController");

			ChartSettings = null;
		}
	}
}
