using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using BelleRo.Controls.Charts;
using BelleRo.ExperimentManager;
using BelleRo.Measurement;
using BelleRo.NX.Logic;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;
using GALRARIX.CommonComponents.ErrorHandling;
using ErrorEventArgs = Pellalin.Analysis.Logic.ErrorEventArgs;
using Pellalin.Analysis.Logic;
using Pellalin.Analysis.Logic.AnalysisSettings;
using Pellalin.NX.Logic;
using Pellalin.Transforms;
using System.Collections.ObjectModel;
using BelleRo.Utilities.Transforms;
using System.Diagnostics.CodeAnalysis;
using System.Threading;


namespace Pellalin.NX.ViewModels
{
	/// <summary>
	/// This class is used to simplify setup of the V63 legacy analysis.  The Legacy63AnalysisManager is used to handle actual analysis
	/// by manually setting the parameters that are typically set in the WellAnalysis/SitesAnalysis dataflow.
	/// </summary>
	/// <remarks>
	/// This API should only be used in a legacy context where the legacy 6.3 feature set is being retro-fitted into an NX based
	/// application.  The NX application will need to manage the analysis manually and this object just provides common ViewModels
	/// that can be bound to.
	/// </remarks>
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class Legacy63AnalysisSetupWizard : ParameterSuite, IAnalysisStepViewModel
	{
		/// <summary>
		/// Gets a value indicating whether this instance is transmitted light; otherwise false.
		/// </summary>
		/// <remarks>
		/// This value is initialized when the assay is set.
		/// </remarks>
		public bool IsTransmittedLight
		{
			get { return _isTransmittedLight; }
			private set
			{
				_isTransmittedLight = value;
				_isTransmittedLightSet = true;
				RaisePropertyChangedEvent("IsTransmittedLight");
				RaisePropertyChangedEvent("IsFluorescence");
			}
		}
		private bool _isTransmittedLight;
		private bool _isTransmittedLightSet;

		/// <summary>
		/// Gets a value indicating whether this instance is fluorescence.
		/// </summary>
		/// <remarks>
		/// This value is initialized when the assay is set.
		/// </remarks>
		public bool IsFluorescence
		{
			get { return !IsTransmittedLight; }
		}

	    /// <summary>
		/// Gets the analyze command that can be bound to a control to start analysis on wells which
		/// set into the viewmodel by calling <see cref="SetWells"/>
		/// </summary>
		public CommandParameter Analyze { get; private set; }

	    /// <summary>
		/// Gets the auto threshold.
		/// </summary>
        public CommandParameter AutoThreshold { get; private set; }

		/// <summary>
		/// Gets the analysis configuration that is used to understand what kind of analysis will be executed when
		/// the Analyze command is run.  The object has a number of other properties that can be set to configure
		/// the analysis.  Specific support in this view model is available for the more common settings, as well as
		/// the settings necessary to support 6D analysis setup. (For example, see <see cref="ObjectSizeDistribution"/>)
		/// </summary>
		public AnalysisConfigurationSuite AnalysisConfiguration { get; private set; }

		private WellImageDisplayViewModel _positiveImageDisplay;
		/// <summary>
		/// Positive well for display
		/// </summary>
		public WellImageDisplayViewModel PositiveImageDisplay
		{
			get { return _positiveImageDisplay; }
			set
			{
				if (_positiveImageDisplay != value)
				{
					_positiveImageDisplay = value;
					RaisePropertyChangedEvent("PositiveImageDisplay");
				}
			}
		}

		private WellImageDisplayViewModel _negativeImageDisplay;
		/// <summary>
		/// Negative well for display
		/// </summary>
		public WellImageDisplayViewModel NegativeImageDisplay
		{
			get { return _negativeImageDisplay; }
			set
			{
				if (_negativeImageDisplay != value)
				{
					_negativeImageDisplay = value;
					RaisePropertyChangedEvent("NegativeImageDisplay");
				}
			}
		}


		private WellDataset _positive;
		private WellDataset _negative;

		private ObservableCollection<AnalysisOutputPair> _analysisOutputBarChartData;

		/// <summary>
		/// Gets or sets the analysis output bar chart data.
		/// </summary>
		/// <value>The analysis output bar chart data.</value>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used in XAML code.")]
		public ObservableCollection<AnalysisOutputPair> AnalysisOutputBarChartData
		{
			get
			{
				return _analysisOutputBarChartData;
			}
			private set
			{
				AppContext.BeginInvoke(new Action<ObservableCollection<AnalysisOutputPair>>(
					(v) =>
					{
						_analysisOutputBarChartData = v;
						RaisePropertyChangedEvent("AnalysisOutputBarChartData");
					}), value);
			}
		}

		private int[] _objectSizeDistribution;
		/// <summary>
		/// Gets or sets the histogram data for object sizes.  This array has 100 buckets which correspond to the values held
		/// in <see cref="MinObjectSize"/> and <see cref="MaxObjectSize"/>
		/// </summary>
		/// <value>an array of object counts in each bin of the available object size</value>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used in XAML code.")]
		[SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
		public int[] ObjectSizeDistribution
		{
			get { return _objectSizeDistribution; }
			private set
			{
				_objectSizeDistribution = value;
				RaisePropertyChangedEvent("ObjectSizeDistribution");
			}
		}

		private const int _ObjectSizeBinCount = 100;

		private int _analyzed;
		private int _positiveMeasurementId;

		private DataTable _positiveResults;
		private DataTable _negativeResults;

		private IPlane _currentPositivePlane;
		private IPlane _currentNegativePlane;

		private readonly StateAccessParameter _imageLoadedStateAccess;
		private readonly StateAccessParameter _analysisRunningStateAccess;

		/// <summary>
		/// Gets or sets the high threshold percent of the histogram range based on the histogram info.  The value is in the
		/// range [0, 100]
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used in XAML code.")]
		public double HighThresholdHistogramRangePercent
		{
			get
			{
				// Falls back to 100 (and the low threshold to 0) until a histogram exists, so the
				// slider shows the full range.
				return _TotalRangePercentToHistogramRangePercent(AnalysisConfiguration.GetHighThresholdPercent(), 100);
			}

			set
			{
				// Without a histogram the range-percent cannot be converted back, so the value is
				// ignored.
				if (_histogramInfo == null) return;

				var totalRangePercent = _HistogramRangePercentToTotalRangePercent(value, 100);
				_UpdateHighThresholdPercent(totalRangePercent);
			}
		}

		private double _TotalRangePercentToHistogramRangePercent (double totalRangePercent, double fallbackValue)
		{
			double intensity = AnalysisUtility.ConvertPercentTo12BitIntensity(totalRangePercent);
			if (_histogramInfo == null) return fallbackValue;
			return AnalysisUtility.ConvertIntensityToRangePercent(intensity, _histogramInfo.MinimumPixelValue, _histogramInfo.MaximumPixelValue);
		}

		private double _HistogramRangePercentToTotalRangePercent(double histogramRangePercent, double fallbackValue)
		{
			double intensity = _histogramInfo != null ? AnalysisUtility.ConvertRangePercentToIntensity(histogramRangePercent, _histogramInfo.MinimumPixelValue, _histogramInfo.MaximumPixelValue) : fallbackValue;
			return AnalysisUtility.Convert12BitIntensityToPercent(intensity);
		}
    
		private void _RaisePropertyChangedIfModified(string propertyName, double updatedValue, double oldValue)
		{
			if (updatedValue.Equals(oldValue) == false)
			{
				RaisePropertyChangedEvent(propertyName);
				RaiseValuePropertyChangedEvent(this, new ValuePropertyChangedEventArgs(propertyName, oldValue, updatedValue));
			}
		}

		/// <summary>
		/// Gets or sets the low threshold percent of the histogram range based on the histogram info.  The value is in the
		/// range [0, 100]
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used in XAML code.")]
		public double LowThresholdHistogramRangePercent
		{
			get {
				return _TotalRangePercentToHistogramRangePercent(AnalysisConfiguration.GetLowThresholdPercent(), 0);
			}

			set
			{
				if (_histogramInfo == null) return;

				double totalRangePercent = _HistogramRangePercentToTotalRangePercent(value, 0);
				_UpdateLowThresholdPercent(totalRangePercent);
			}
		}

		private static double _LimitValue(double value, double min, double max)
		{
			double result = Math.Min(value, max);
			result = Math.Max(result, min);

			//  We're working with percent so trim off the low digits
			return Math.Round(result, 2);
		}

	    ///<summary>
	    /// Gets or sets the low percentage threshold for well analysis in the range [0, 100].  This value
	    /// is in the range of the full dynamic range of the image [0, 100]
	    ///</summary>
		///<remarks>
		///  By default, signals that are above this threshold will be included in object generation.  (unless IsTransmittedLight is true)
		///</remarks>
		public double LowThresholdTotalRangePercent
		{
			get
			{
				return AnalysisConfiguration.GetLowThresholdPercent();
			}

			set
			{
				// Low is capped at 99.9 so high can always sit 0.1 above it. Example: setting low
				// to 80 while high is 75 moves high to 80.1.
				var constrained = _LimitValue(value, 0, 99.9);
				_UpdateLowThresholdPercent(constrained);

				//  Ensure that low threshold percent is always less than high threshold percent
				//  If not, push high as high as it needs to go
				if (constrained >= HighThresholdTotalRangePercent)
				{
					HighThresholdTotalRangePercent = constrained + 0.1;
				}
			}
		}

		void _UpdateLowThresholdPercent(double newTotalRangePercent, bool forceUpdate = false)
		{
			var oldTotalRangePercent = AnalysisConfiguration.GetLowThresholdPercent();
			// The histogram-range percent is read before the stored value changes, so its change
			// event can report the true old value.
			var oldHistogramRangePercent = LowThresholdHistogramRangePercent; // Must compute this before updating the configuration value

			// Both the value and the event are skipped when nothing changed, unless forceUpdate is
			// set, which is used when the offset or histogram changed.
			if ((newTotalRangePercent.Equals(oldTotalRangePercent) == false) || forceUpdate)
			{
				AnalysisConfiguration.SetLowThresholdPercent(newTotalRangePercent, _thresholdOffset);
				RaisePropertyChangedEvent("LowThresholdTotalRangePercent");
			}

			_RaisePropertyChangedIfModified("LowThresholdHistogramRangePercent",
				LowThresholdHistogramRangePercent, oldHistogramRangePercent);
		}


		void _UpdateHighThresholdPercent(double newTotalRangePercent, bool forceUpdate = false)
		{
			var oldTotalRangePercent = AnalysisConfiguration.GetHighThresholdPercent();
			
			// Must compute this before updating the configuration value
			var oldHistogramRangePercent = HighThresholdHistogramRangePercent;

			if ((newTotalRangePercent.Equals(oldTotalRangePercent) == false) || forceUpdate)
			{
				AnalysisConfiguration.SetHighThresholdPercent(newTotalRangePercent, _thresholdOffset);
				RaisePropertyChangedEvent("HighThresholdTotalRangePercent");
			}

			_RaisePropertyChangedIfModified("HighThresholdHistogramRangePercent", 
				HighThresholdHistogramRangePercent, oldHistogramRangePercent);
		}


		/// <summary>
		/// Gets or sets the high threshold percentage in the range (0, 100].
		/// </summary>
		///   <remarks>
		///  By default, signals that are below this threshold will be included in object generation  (unless IsTransmittedLight is true)
		///   </remarks>
		public double HighThresholdTotalRangePercent
		{
			get
			{
				return AnalysisConfiguration.GetHighThresholdPercent();
			}

			set
			{
				var constrained = _LimitValue(value, 0.1, 100);
				_UpdateHighThresholdPercent(constrained);

				//  if high is set less than low, push low threshold all the way down
				if (constrained <= LowThresholdTotalRangePercent)
				{
					// Setting high at or below low moves low to 0.1 under it; the two setters call
					// each other only once, because each push leaves a gap of 0.1.
					LowThresholdTotalRangePercent = constrained - 0.1;
				}
			}
		}


		/// <summary>
		/// Gets or sets the maximum object size.  The value is limited to be in the closed range of the possible areas measured in the well.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used in XAML code.")]
		public double MaxObjectSize
		{
			get
			{
				return AnalysisUtility.ConvertIntensityToRangePercent(
					AnalysisConfiguration.AbsoluteMaximumObjectSize.GetValue(), _minObjectSizeHistogramValue, _maxObjectSizeHistogramValue);
			}
			set
			{
				// The percent is read before the change so the value-changed event carries the old
				// percent.
				double currentPercent = MaxObjectSize;
				double newSizeConstrained = AnalysisUtility.ConvertRangePercentToIntensity(
					value, _minObjectSizeHistogramValue, _maxObjectSizeHistogramValue);
				AnalysisConfiguration.AbsoluteMaximumObjectSize.SetValue(newSizeConstrained);

				RaisePropertyChangedEvent("MaxObjectSize");
				RaisePropertyChangedEvent("MaxSize");
					// The percent is relative to the measured area range of the last analysis, so
					// it only has meaning after IsSizeHistogramValid is true.
					_RaisePropertyChangedIfModified("MaxObjectSize", MaxObjectSize, currentPercent);
   			}
		}

		/// <summary>
		/// Gets or sets the minimum object size as a percent of the range of the areas measured in the well.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used in XAML code.")]
		public double MinObjectSize
		{
			get
			{
				return AnalysisUtility.ConvertIntensityToRangePercent(
					AnalysisConfiguration.AbsoluteMinimumObjectSize.GetValue(), _minObjectSizeHistogramValue, _maxObjectSizeHistogramValue);
			}
			set
			{
				double currentPercent = MinObjectSize;
				double newSizeConstrained = AnalysisUtility.ConvertRangePercentToIntensity(
					value, _minObjectSizeHistogramValue, _maxObjectSizeHistogramValue);
				AnalysisConfiguration.AbsoluteMinimumObjectSize.SetValue(newSizeConstrained);

				RaisePropertyChangedEvent("MinObjectSize");
				RaisePropertyChangedEvent("MinSize");
				_RaisePropertyChangedIfModified("MinObjectSize", MinObjectSize, currentPercent);
			}
		}

		/// <summary>
		/// Gets or sets the minimum object size.  The value is limited to be between 0 and <see cref="MaxSize"/>
		/// </summary>
		public double MinSize
		{
			get { return AnalysisConfiguration.AbsoluteMinimumObjectSize.GetValue(); }
			set
			{
				var currentSize = MinSize;
				// Capped one below the MaxSize ceiling so that MaxSize = min + 1 stays in range.
				var newSizeConstrained = _LimitValue(value, 0, 4999999);

				AnalysisConfiguration.AbsoluteMinimumObjectSize.SetValue(newSizeConstrained);
					
				RaisePropertyChangedEvent("MinObjectSize");
				RaisePropertyChangedEvent("MinSize");
				_RaisePropertyChangedIfModified("MinSize", MinSize, currentSize);

				// Ensure that the minumum size is always less than the maximum size - otherwise, we'll get no objects
				if (newSizeConstrained >= MaxSize)
				{
					// Keeps min < max by at least 1. Example: setting MinSize to 600 while MaxSize
					// is 500 makes MaxSize 601.
					MaxSize = newSizeConstrained + 1;
				}
			 }
		}

		/// <summary>
		/// Gets or sets the maximum object size.  The value is limited to be between <see cref="MinSize"/> and 5000000
		/// </summary>
		public double MaxSize
		{
			get { return AnalysisConfiguration.AbsoluteMaximumObjectSize.GetValue(); }
			set
			{
				var currentSize = MaxSize;
				var newSizeConstrained = _LimitValue(value, 1, 5000000);

				AnalysisConfiguration.AbsoluteMaximumObjectSize.SetValue(newSizeConstrained);
					
				RaisePropertyChangedEvent("MaxObjectSize");
				RaisePropertyChangedEvent("MaxSize");
				_RaisePropertyChangedIfModified("MaxSize", MaxSize, currentSize);

				// Ensure that the size is always greater than the minimum size - otherwise, we'll get no objects
				if (newSizeConstrained <= MinSize)
				{
					// May give -1 when max is 1; the MinSize setter clamps that to 0.
					MinSize = newSizeConstrained - 1;
				}
			 }
		}

		/// <summary>
		/// Gets or sets the minimum width.  The value is limited to be between 0 and <see cref="MaxWidth"/>
		/// </summary>
		public double MinWidth
		{
			get { return AnalysisConfiguration.MinWidth.GetValue(); }
			set
			{
				var currentSize = MinWidth;
				// Same rule as the size limits: min width at most 1999 so max width can be min + 1
				// within 2000.
				var newSizeConstrained = _LimitValue(value, 0, 1999);

				AnalysisConfiguration.MinWidth.SetValue(newSizeConstrained);
					
				RaisePropertyChangedEvent("MinWidth");
				_RaisePropertyChangedIfModified("MinWidth", MinWidth, currentSize);

				// Ensure that the minumum size is always less than the maximum size - otherwise, we'll get no objects
				if (newSizeConstrained >= MaxWidth)
				{
					MaxWidth = newSizeConstrained + 1;
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum width.  The value is limited to be between <see cref="MinWidth"/> and 2000
		/// </summary>
		public double MaxWidth
		{
			get { return AnalysisConfiguration.MaxWidth.GetValue(); }
			set
			{
				var currentSize = MaxWidth;
				var newSizeConstrained = _LimitValue(value, 1, 2000);

				AnalysisConfiguration.MaxWidth.SetValue(newSizeConstrained);
					
				RaisePropertyChangedEvent("MaxWidth");
				_RaisePropertyChangedIfModified("MaxWidth", MaxWidth, currentSize);

				// Ensure that the size is always greater than the minimum size - otherwise, we'll get no objects
				if (newSizeConstrained <= MinWidth)
				{
					MinWidth = newSizeConstrained - 1;
				}
			}
		}

		/// <summary>
		/// Value used to start and stop the auto find process.  When set to true ,then the auto find process will start.
		/// When set to false, the auto find process will stop and any found regions will become user created regions.
		/// Note, the user will have the ability to remove regions created with this process.
		/// </summary>
		public ValueParameter<bool> StartAutoFindControl { get; private set; }

		/// <summary>
		/// A command to start image grid auto find process.
		/// </summary>
		public CommandParameter ToggleAutoFind { get; private set; }
		
		private bool _isSizeHistogramValid;

		/// <summary>
		/// Gets whether the size histogram for filling the picker is valid.
		/// </summary>
		/// <value>Boolean value indicating whether the size historam is valid.</value>
		public bool IsSizeHistogramValid
		{
			get { return _isSizeHistogramValid; }
			private set
			{
				_isSizeHistogramValid = value;
				RaisePropertyChangedEvent("IsSizeHistogramValid");
			}
		}

		/// <summary>
		/// Data to populate the positive histogram control.  This data is only valid after
		/// the viewmodel has been setup with the call to <see cref="SetWells" />
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
		public int[] PositiveHistogramData
		{
			get { return _histogramInfo == null ? null : _histogramInfo.HistogramData; }
		}

		private MeasurementQueryData _positiveQuery;
		private MeasurementQueryData _negativeQuery;

		private double _maxObjectSizeHistogramValue = 0;
		private double _minObjectSizeHistogramValue = 0;
		private string _notificationMessage = string.Empty;
		
		private AnalysisEngine _engine;

		/// <summary>
		/// Internal use only
		/// </summary>
		internal Legacy63AnalysisSetupWizard(AnalysisConfigurationSuite configuration) : base("AnalysisSetupWizard")
		{
			_negativeQuery = new MeasurementQueryData();
			_positiveQuery = new MeasurementQueryData();

			AnalysisConfiguration = configuration;
			// Called with no metadata: only the assay's first channel can decide here. When it
			// cannot, the plane metadata decides later.
			_SetIsTransmittedLight(null);
			
			PositiveImageDisplay = new WellImageDisplayViewModel(_positiveQuery);
			NegativeImageDisplay = new WellImageDisplayViewModel(_negativeQuery);
			
			_imageLoadedStateAccess = StateAccessParameter.Create(this, "ImageDataLoaded", Facets.DefaultFlags);
			_analysisRunningStateAccess = StateAccessParameter.Create(this, "IsAnalysisRunning", Facets.All ^ Facets.Modifiable);

			Analyze = CommandParameter.Create(this, "Analyze", UserStrings.AnalysisSetup_AnalyzeDisplayName, 
				UserStrings.AnalysisSetup_AnalyzeDescription, _Analyze);
			Analyze.AddModifiableDependencyOn(_imageLoadedStateAccess);
			Analyze.AddModifiableDependencyOn(_analysisRunningStateAccess);

			AutoThreshold = CommandParameter.Create(this, "AutoThreshold", UserStrings.AnalysisSetup_AutoThresholdDisplayName,
				UserStrings.AnalysisSetup_AutoThresholdDescription, _AutoThreshold);
			AutoThreshold.AddModifiableDependencyOn(_imageLoadedStateAccess);
			AutoThreshold.AddModifiableDependencyOn(_analysisRunningStateAccess);
			
			StartAutoFindControl = ValueParameter<bool>.Create(null, "UseAutoFind",
				UserStrings.AnalysisSetup_StartAutoFindDisplayName, UserStrings.AnalysisSetup_StartAutoFindDescription, false);
			ToggleAutoFind = CommandParameter.Create(null, "ToggleAutoFind", string.Empty, string.Empty, _ToggleAutoFind);

			AnalysisConfiguration.SelectedAssay.PropertyChanged += _HandleSelectedAssayChanged;

			StepName = ValueParameter<string>.Create(this, "stepName",
				UserStrings.LegacyAnalysisStepLabel,
				UserStrings.LegacyAnalysisStepDescription,
				string.Empty);

			_InitializeOutputBarData();
		}

		/// <summary>
		/// An assay change discards the old results, segmentation and regions of both wells,
		/// because they were produced with the previous assay.
		/// </summary>
		private void _HandleSelectedAssayChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			AnalysisOutputBarChartData = new ObservableCollection<AnalysisOutputPair>();
			_EndCreateAutoRegion();
			
			_SetDefaultQuery(_positiveQuery, _positive);
			if (PositiveImageDisplay != null && PositiveImageDisplay.GridDisplayController != null)
			{
				PositiveImageDisplay.GridDisplayController.UpdateSegmentation(0);
				if (PositiveImageDisplay.GridDisplayController.RegionManager != null)
					PositiveImageDisplay.GridDisplayController.RegionManager.ClearAllRegions();
			}
			_positiveResults = null;
			
			_SetDefaultQuery(_negativeQuery, _negative);
			if (NegativeImageDisplay != null && NegativeImageDisplay.GridDisplayController != null)
			{
				NegativeImageDisplay.GridDisplayController.UpdateSegmentation(0);
				if (NegativeImageDisplay.GridDisplayController.RegionManager != null)
					NegativeImageDisplay.GridDisplayController.RegionManager.ClearAllRegions();
			}
			_negativeResults = null;


			var v = AnalysisConfiguration != null ? AnalysisConfiguration.SelectedAssay : null;
			// Reported with a null old value, so listeners cannot depend on seeing the previous
			// assay.
			RaiseValuePropertyChangedEvent(this, new ValuePropertyChangedEventArgs("SelectedAssay", null, v));
		}

		private void _ToggleAutoFind(object obj)
		{
			// Reads the current state before toggling: off starts auto find, on ends it.
			if (StartAutoFindControl.GetValue() == false)
				_StartCreateAutoRegion();
			else
				_EndCreateAutoRegion();
		}

		/// <summary>
		/// Existing regions are cleared on both wells before auto find begins, so found regions
		/// start from an empty set.
		/// </summary>
		private void _StartCreateAutoRegion()
		{
			if (PositiveImageDisplay != null && PositiveImageDisplay.GridDisplayController != null && PositiveImageDisplay.GridDisplayController.RegionManager != null)
			{
				PositiveImageDisplay.GridDisplayController.RegionManager.ClearAllRegions();
			}
			if (NegativeImageDisplay != null && NegativeImageDisplay.GridDisplayController != null && NegativeImageDisplay.GridDisplayController.RegionManager != null)
			{
				NegativeImageDisplay.GridDisplayController.RegionManager.ClearAllRegions();
			}

			StartAutoFindControl.SetValue(true);
			_ShowRegionSource();
		}

	  private void _ShowRegionSource()
		{
			// Assumes both displays and their controllers exist; after Close this throws.
			if (!PositiveImageDisplay.GridDisplayController.ShowRegions.GetValue())
			{
				PositiveImageDisplay.GridDisplayController.ShowRegions.SetValue(true);
			}

			if (!NegativeImageDisplay.GridDisplayController.ShowRegions.GetValue())
			{
				NegativeImageDisplay.GridDisplayController.ShowRegions.SetValue(true);
			}
		}

		private void _EndCreateAutoRegion()
		{
			StartAutoFindControl.SetValue(false);
		}

		private void _Analyze(object obj)
		{
			// Disables Analyze and AutoThreshold until _UpdateMeasurementResults, or the error
			// path in _UpdateResults, enables them again.
			_analysisRunningStateAccess.SetIsModifiable(false);

			_engine = _CreateAnalysisEngine();
			_analyzed = 0;

			WellAnalysisManager.AnalyzeWell(_engine, _positive, _UpdateResults);
			WellAnalysisManager.AnalyzeWell(_engine, _negative, _UpdateResults);
		}

		private void _AutoThreshold(object obj)
		{
			if (_currentPositivePlane == null) return;

			_analysisRunningStateAccess.SetIsModifiable(false);

			// The Isodata threshold is taken from the positive plane only. Transmitted light keeps
			// dark objects, from 0 up to the threshold; fluorescence keeps bright objects, from
			// the threshold up to 100.
			_currentPositivePlane.RequestPixelData(((plane, pixels, exception) =>
			{
				try
				{
					if (pixels == null || exception != null) return;

					var autoThreshold = PixelOperations.IsodataAutoThreshold(pixels);
					var autoThresholdPercent = AnalysisUtility.Convert12BitIntensityToPercent(autoThreshold);

					if (_isTransmittedLight)
					{
						_UpdateLowThresholdPercent(0);
						_UpdateHighThresholdPercent(autoThresholdPercent);
					}
					else
					{
						_UpdateLowThresholdPercent(autoThresholdPercent);
						_UpdateHighThresholdPercent(100);
					}
				}
				finally
				{
					// Re-enabled in finally so that a missing image or an exception in the
					// callback does not leave the commands disabled.
					_analysisRunningStateAccess.SetIsModifiable(true);
				}
			}), null);
		}

		private AnalysisEngine _CreateAnalysisEngine()
		{
			// The engine runs on a copy without well ROIs, so later edits in the wizard do not
			// affect a running analysis.
			var analysisConfiguration = AnalysisConfiguration.Clone();
			analysisConfiguration.WellRois.Clear();

			var analysisManager = new MiniMaxAnalysisManager();
			analysisManager.CreateAnalysis(analysisConfiguration.GetConfigurationString(),
				analysisConfiguration.AnalysisInputParameters);

			var engine = new AnalysisEngine(analysisManager);
			engine.ErrorEvent += _HandleAnalysisError;

			return engine;
		}

		private string _GetAbbreviatedName(string name)
		{
			if (s_nameToAbbreviationDictionary.ContainsKey(name) == false)
			{
				return name;
			}
			return s_nameToAbbreviationDictionary[name];
		}

		private void _UpdateResults(DataTable dataTable, WellDataset dataset, int measurementId, IComponentError error)
		{
			if (error != null)
			{
				// The exception is thrown on the dispatcher so that it surfaces on the UI thread
				// rather than on the analysis callback thread.
				Action<IComponentError> showError = (e) => { _analysisRunningStateAccess.SetIsModifiable(true); throw new PellalinNXViewModelsFailureException(UserStrings.Error_AnalysisGeneral, e.ErrorException); };
				AppContext.BeginInvoke(showError, error);
				return;
			}

			bool isPositive = (dataset == _positive);

			// Reloading the default query applies the current size filter to the new results
			// before the display is updated.
			_SetDefaultQuery(isPositive ? _positiveQuery : _negativeQuery, isPositive ? _positive : _negative);
			Action<bool, int, DataTable> finalize = _FinalizeAnalysis;
			AppContext.BeginInvoke(finalize, isPositive, measurementId, dataTable);
		}

		private void _FinalizeAnalysis(bool isPositive, int measurementId, DataTable dataTable)
		{
			if (isPositive)
			{
				PositiveImageDisplay.GridDisplayController.UpdateSegmentation(measurementId);
				_positiveResults = dataTable;
				_positiveMeasurementId = measurementId;
			}
			else
			{
				NegativeImageDisplay.GridDisplayController.UpdateSegmentation(measurementId);
				_negativeResults = dataTable;
			}

			// Both wells report through this method, one after the other on the dispatcher; only
			// the second completion builds the comparison and tears down the engine, so the
			// counter must be reset to 0 before each run.
			if (Interlocked.Increment(ref _analyzed) == 2)
			{
				_engine.Close();
				_engine.ErrorEvent -= _HandleAnalysisError;
				_engine = null;
				var results = new ObservableCollection<AnalysisOutputPair>();
				// Columns are taken from the negative table and looked up by name in the positive
				// one, so both tables are expected to share column names, and only the first row
				// of each is read; an empty table makes Rows[0] throw.
				foreach (var pair in
					from DataColumn col in _negativeResults.Columns
					select col.ColumnName)
				{
					var pair1 = new AnalysisOutputPair(_GetAbbreviatedName(pair), Convert.ToDouble(_positiveResults.Rows[0][pair], CultureInfo.InvariantCulture),
						Convert.ToDouble(_negativeResults.Rows[0][pair], CultureInfo.InvariantCulture));
					results.Add(pair1);
				}

				AnalysisOutputBarChartData = results;
				Action<int> updateMeasurements = _UpdateMeasurementResults;
				// The size histogram is built from the measurement id of the positive well.
				AppContext.BeginInvoke(updateMeasurements, _positiveMeasurementId);
			}
		}

		private void _HandleAnalysisError(object sender, ErrorEventArgs args)
		{
			Action<ErrorEventArgs> error = (a) => { throw new PellalinNXViewModelsFailureException(UserStrings.Error_AnalysisGeneral, a.Error.ErrorException); };
			AppContext.BeginInvoke(error, args);
		}

		private void _UpdateMeasurementResults(int measurementsId)
		{
			_analysisRunningStateAccess.SetIsModifiable(true);

			// An id of 0 means no measurement set; the histogram is marked invalid and the
			// previous size range is kept.
			if (measurementsId == 0)
			{
				IsSizeHistogramValid = false;
				return;
			}

			var mgr = _positive.MeasurementManager as DatasetMeasurementManager;
			var resultTable = mgr.GetMeasurementSetQuery(measurementsId).RunQuery();

			// The object size range is taken from all areas in the measurement set; if there are
			// no rows both limits become 0, and MinObjectSize/MaxObjectSize then convert against
			// an empty range.
			_maxObjectSizeHistogramValue = resultTable.Rows.Count > 0
				? (from DataRow row in resultTable.Rows select Convert.ToDouble(row["Area"], CultureInfo.InvariantCulture)).Max()
				: 0;

			IsSizeHistogramValid = (_maxObjectSizeHistogramValue > 0);

			_minObjectSizeHistogramValue = resultTable.Rows.Count > 0
				? (from DataRow row in resultTable.Rows select Convert.ToDouble(row["Area"], CultureInfo.InvariantCulture)).Min()
				: 0;

			var positiveResults = _positiveQuery.ResultData;
			if (positiveResults != null)
			{
				var sizes = from DataRow row in positiveResults.Rows
							select Convert.ToDouble(row["Area"], CultureInfo.InvariantCulture);

				var distribution = new int[_ObjectSizeBinCount];
				for (int i = 0; i < _ObjectSizeBinCount; ++i) distribution[i] = 0;

				if (positiveResults.Rows.Count > 0)
				{
					double maxObjectSize = _maxObjectSizeHistogramValue;
					const double padding = 1;
					double minSize = 0;
					// Bins run from 0 to max + 1, so the largest area lands in the last bin rather
					// than one past it. Example: max 499 gives binSize 5, and area 499 maps to bin
					// 99.
					var binSize = (padding + maxObjectSize - minSize) / _ObjectSizeBinCount;
					// Bins are counted from 0, not from the measured minimum, and an area outside
					// [0, max + 1) gives an index outside the array.
					Func<double, int> bin = (size) => (int)((size - minSize) / binSize);

					foreach (var index in sizes.Select(bin)) distribution[index]++;
				}

				ObjectSizeDistribution = distribution;
			}

			// The percent properties depend on the new min/max range, so bound controls must read
			// them again even when the stored sizes did not change.
			RaisePropertyChangedEvent("MinObjectSize");
			RaisePropertyChangedEvent("MaxObjectSize");
		}

		private void _SetDefaultQuery(IMeasurementQueryData query, IDataset dataset)
		{
			if (query != null)
			{
				query.SetDefaultQuery(dataset, _UpdateDefaultQuery);
			}
		}

		private void _UpdateDefaultQuery(IDataset dataset, MeasurementSetQuery query)
		{
			if (query == null) return;

			query.Filters.Clear();
			// Once a size range exists, the display query keeps only objects whose Area lies
			// between the absolute min and max sizes, except for the MultiDnaSame assay, which
			// shows all objects.
			if (_maxObjectSizeHistogramValue > 0 && AnalysisConfiguration.SelectedAssay.GetValueAsEnum() != Assay.MultiDnaSame)
			{
				var minSize = AnalysisConfiguration.AbsoluteMinimumObjectSize.GetValue();
				var maxSize = AnalysisConfiguration.AbsoluteMaximumObjectSize.GetValue();

				query.AddRangeFilter("Area", minSize, maxSize, true);
			}
		}

		/// <summary>
		/// Sets the wells that are opened in this viewmodel, developer must supply well datasets for positive and
		/// negative wells.  Setting these wells enables the Analyze command and forces population of necessary
		/// derivative wells (e.g. NegativeAccessColonyWell)
		/// </summary>
		public void SetWells(WellDataset positiveDataset, WellDataset negativeDataset)
		{
			_positive = positiveDataset;
			_negative = negativeDataset;

			if (_positive != null)
			{
				_currentPositivePlane = _positive.GetPlaneByLocation(_positive.GetSitePlaneLocation(0, 0, 0));
				_currentPositivePlane.RequestPixelData(_HandlePixelDataReady, null);
				_currentPositivePlane.RequestMetadata(_HandleMetadataLoaded, null);
				PositiveImageDisplay.SetWell(positiveDataset, UserStrings.AnalysisSetup_PositiveWellName);
			}
			else
			{
				_currentPositivePlane = null;
			}

			if (_negative != null)
			{
				_currentNegativePlane = _negative.GetPlaneByLocation(_negative.GetSitePlaneLocation(0, 0, 0));
				_currentNegativePlane.RequestPixelData(_HandlePixelDataReady, null);
				NegativeImageDisplay.SetWell(negativeDataset, UserStrings.AnalysisSetup_NegativeWellName);
			}
			else
			{
				_currentNegativePlane = null;
			}
		}

		private void _HandleMetadataLoaded(IPlane plane, PlaneMetadata metadata, Exception exception)
		{
			if (exception != null)
			{
				return;
			}

			_SetIsTransmittedLight(metadata);
		}

		private void _SetIsTransmittedLight(PlaneMetadata metadata)
		{
			// Decided only once; after the first assignment, later metadata or assay changes do
			// not change the light mode.
			if (!_isTransmittedLightSet && AnalysisConfiguration != null)
			{
				var inputParameters = AnalysisConfiguration.AnalysisInputParameters;
				if (inputParameters != null && inputParameters.Channels != null && inputParameters.Channels.Count > 0)
				{
					// An emission wavelength that matches 0 is treated as transmitted light.
					IsTransmittedLight = BelleRo.Utilities.WavelengthUtilities.DoesWavelengthMatch((int)inputParameters.Channels[0].EmissionWavelength, 0);
				}
				else if (metadata != null && metadata.Data.ContainsKey("Wavelength") &&
						 Convert.ToDouble(metadata.Data["Wavelength"], CultureInfo.InvariantCulture) < 1)
				{
					IsTransmittedLight = true;
				}
			}
		}

		private bool _positiveLoaded;
		private bool _negativeLoaded;

		private IHistogramInfo _histogramInfo;
		private int _thresholdOffset;

		private void _HandlePixelDataReady(IPlane source, Pixels pixels, Exception error)
		{
			if (ReferenceEquals(source, _currentPositivePlane) && pixels != null)
			{
				_positiveLoaded = true;
			}
			if (ReferenceEquals(source, _currentNegativePlane) && pixels != null)
			{
				_negativeLoaded = true;
			}

			// Analyze and AutoThreshold stay disabled until pixels for both the positive and the
			// negative plane have arrived; both flags are never reset, so calling SetWells again
			// does not disable them.
			if (_positiveLoaded && _negativeLoaded)
			{
				NotificationMessage = string.Empty;
				_imageLoadedStateAccess.SetIsModifiable(true);
			}
			else
			{
				NotificationMessage = UserStrings.Notification_PositiveNegativeImageNotAcquireMessage;
			}

			// The positive check is repeated because a single callback can set a load flag and
			// also needs to rebuild the histogram; a callback for a plane that is no longer
			// current is ignored.
			if (ReferenceEquals(source, _currentPositivePlane) && pixels != null)
			{
				pixels.Hold();
				try
				{
					// Compute new histogram
					_histogramInfo = new HistogramInfo(pixels);
					int highPixelValue = 0;  // unused
					// Fills _thresholdOffset from the 2% and 10% histogram points; this offset is
					// passed to every SetLow/SetHighThresholdPercent call, so thresholds set
					// before the first positive image loads use an offset of zero.
					_histogramInfo.ComputePixelValuesFromPercentages(2, 10, out _thresholdOffset, out highPixelValue);
					// Zeroes the first histogram bin before it is published as
					// PositiveHistogramData.
					_histogramInfo.HistogramData[0] = 0;

					// Update thresholds without hitting underlying config values
					_UpdateLowThresholdPercent(AnalysisConfiguration.GetLowThresholdPercent(), true);
					_UpdateHighThresholdPercent(AnalysisConfiguration.GetHighThresholdPercent(), true);
					// Only the positive well's pixels build the histogram, so the histogram-range
					// percents and the auto threshold describe the positive image alone.
					RaisePropertyChangedEvent("PositiveHistogramData");
				}
				finally
				{
					pixels.Release();
				}
			}
		}
		
		private static readonly Dictionary<string, string> s_nameToAbbreviationDictionary = new Dictionary<string, string>
		                                                                                   	{
		                                                                                   		{Pellalin.Analysis.Logic.UserStrings.SummaryParameter_AverageAreaDisplayName, Pellalin.Analysis.Logic.UserStrings.SummaryParameter_AverageAreaAbbreviation},
		                                                                                   		{Pellalin.Analysis.Logic.UserStrings.SummaryParameter_AverageIntegratedIntensityDisplayName, Pellalin.Analysis.Logic.UserStrings.SummaryParameter_AverageIntegratedAbbreviation},
		                                                                                   		{Pellalin.Analysis.Logic.UserStrings.SummaryParameter_AverageIntensityDisplayName, Pellalin.Analysis.Logic.UserStrings.SummaryParameter_AverageIntensityAbbreviation},
		                                                                                   		{Pellalin.Analysis.Logic.UserStrings.SummaryParameter_TotalIntegratedIntensityDisplayName, Pellalin.Analysis.Logic.UserStrings.SummaryParameter_TotalIntegratedIntensityAbbreviation}
		                                                                                   	};
		
		/// <summary>
		/// Gets the notification message that will be shown when the Analysis button is disabled and the user clicks it.
		/// </summary>
		/// <remarks>
		/// Three possible messages could appear:
		/// Notification_PositiveNegativeImageNotAcquireMessage when the positive or negative images haven't been downloaded and accessed yet
		/// Notification_SelectAnalysisTypeMessage when an analysis type hasn't been selected
		/// Notification_ImageNotAcquiredMessage when the user has selected a DNA assay, but hasn't acquired images
		/// </remarks>
		public string NotificationMessage
		{
			get
			{
				return _notificationMessage;
			}
			private set
			{
				_notificationMessage = value;
				RaisePropertyChangedEvent("NotificationMessage");
			}
		}

		private SolidColorBrush _objectsColorBrush;

		/// <summary>
		/// Brush for applying color to segmented objects.
		/// </summary>
		/// <value>The objects color brush.</value>
		public Brush ObjectsColorBrush
		{
			get { return _objectsColorBrush ?? (_objectsColorBrush = new SolidColorBrush(BelleRo.Utilities.Image.FeatureColor.CellArea)); }
		}


		private SolidColorBrush _excludedObjectsColor;
		/// <summary>
		/// Brush for applying color to segmented objects.
		/// </summary>
		/// <value>The objects color brush.</value>
		public Brush ExcludedObjectsColorBrush
		{
			get { return _excludedObjectsColor ?? (_excludedObjectsColor = new SolidColorBrush(BelleRo.Utilities.Image.FeatureColor.SegmentationColor)); }
		}

		private void _InitializeOutputBarData()
		{
			AnalysisOutputBarChartData = new ObservableCollection<AnalysisOutputPair>();
		}

    public void ViewIsActivating(IAnalysisStepViewModel viewModel)
    {
    }

    public void ViewIsDeactivating(IAnalysisStepViewModel viewModel)
    {
    }

		/// <summary>
		/// Clears the well data that is current loaded and available for analysis.
		/// </summary>
		public void Close()
		{
			RaisePropertyChangedEvent("Analyze");
			
			if (StartAutoFindControl.GetValue())
			{
				_EndCreateAutoRegion();
			}
			// Unsubscribes first so that the assay handler cannot run against the displays and
			// configuration nulled below.
			AnalysisConfiguration.SelectedAssay.PropertyChanged -= _HandleSelectedAssayChanged;

			_positiveImageDisplay.Close();
			PositiveImageDisplay = null;

			_negativeImageDisplay.Close();
			NegativeImageDisplay = null;

			AnalysisConfiguration = null;
			AnalysisOutputBarChartData = null;
			_imageLoadedStateAccess.ClearAllDependencies();
			_analysisRunningStateAccess.ClearAllDependencies();
			Analyze.ClearAllDependencies();
			Analyze = null;

			_positiveQuery = null;
			_negativeQuery = null;
			
			_positive = null;
			_negative = null;
			_positiveResults = null;
			_negativeResults = null;

			_currentPositivePlane = null;
			_currentNegativePlane = null;

			// An analysis may still be running; its engine is closed here instead of in
			// _FinalizeAnalysis.
			if (_engine != null)
			{
				_engine.Close();
				_engine = null;
			}

			IsClosed = true;
		}

		/// <summary>
		/// Gets a value indicading whether the setup wizard is closed.
		/// </summary>
		public bool IsClosed { get; private set; }

		/// <summary>
		/// A string value representing a step name exposed by the setup wizard.  Should
		/// correspond to the displays supported by the setup wizard.
		/// </summary>
		public ValueParameter<string> StepName { get; private set; }
  }
}
