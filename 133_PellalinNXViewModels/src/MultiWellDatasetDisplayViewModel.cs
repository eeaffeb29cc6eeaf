/*
 * Shows up to four well datasets side by side with shared display layers, scaling and chart
 * settings. A caller runs SetWellData first. It swaps in a new configuration, then replaces the
 * well displays, measurement managers and image display layers. Assigning WellImageDisplays, and
 * each later PlaneLoaded event, refreshes the shared render settings and recomputes the joint
 * value range and per-channel scaling. GetConfigurationString writes layout and display settings
 * back into the configuration XML, and Close unhooks and releases everything. The file also holds
 * a bitmap request event used by the PowerPoint export, and a dialog view model that picks the
 * chart's X and Y columns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Pellalin.Analysis.Logic;
using Pellalin.Transforms;
using GALRARIX.CommonComponents.PlateUtility;
using BelleRo.Controls.Charts;
using BelleRo.Measurement;
using BelleRo.NX.Logic;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;
using BelleRo.Utilities.Transforms;

namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// View model a display of multiple wells of data.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    public class MultiWellDatasetDisplayViewModel : ParameterSuite, IWellZoomWindowViewModel, IScaleController
    {
        /// <summary>
        /// Caps how many datasets become well displays; with six incoming datasets only the first
        /// four are shown and the last two are dropped.
        /// </summary>
        private const int _MaximumNumberOfWellsToDisplay = 4;

        private const string _ExportToExcelId = "ExportToExcel";
        private const string _ExportToPowerPointId = "ExportToPowerPoint";

        /// <summary>
        /// Guards the one-time load of shared display settings into ImageDisplayLayers. It is set
        /// on the first render settings update that finds render settings, and only Close clears
        /// it.
        /// </summary>
        private bool _haveRenderSettingsBeenUpdated;
        private IEnumerable<WellImageDisplayViewModel> _wellImageDisplays;
        public IEnumerable<WellImageDisplayViewModel> WellImageDisplays
        {
            get { return _wellImageDisplays; }
            private set
            {
                // The reference check means assigning the same collection instance again skips the
                // render settings refresh and the change notifications.
                if (!ReferenceEquals(_wellImageDisplays, value))
                {
                    _wellImageDisplays = value;

                    // When setting the well displays, need to update the render settings to reflect the
                    // initial state of the overlays.
                    _UpdateDisplayLayerRenderSettings();

                    // Handle notifying anyone watching us...
                    RaisePropertyChangedEvent("WellImageDisplays");
                    RaisePropertyChangedEvent("DisplayLayers");
                }
            }
        }

        // Updates the display layers render settings to reflect the last well in the well image displays
        private void _UpdateDisplayLayerRenderSettings()
        {
            // Picks the last well display and proceeds only when it has at least one render
            // setting. Runs both when the display collection is assigned and whenever a well
            // raises PlaneLoaded, so it repeats as planes arrive.
            if (ImageDisplayLayers == null)
            {
                return;
            }

            var wellToUpdateDisplayLayerWith = WellImageDisplays == null ? null : WellImageDisplays.LastOrDefault();
            if (wellToUpdateDisplayLayerWith == null)
            {
                return;
            }

            // Recalculates the joint data range and the per-channel scaling before the layer UI is
            // updated.
            if (wellToUpdateDisplayLayerWith.GridDisplayController.GridSettings.RenderSettings.Count > 0)
            {
                _RecalculateTotalWellRange();
                _ResetScaling();

                // For simplicity of interactions, I left out the ZoomWindowViewModel's concept of 
                // a pre-all and post-all-loaded set of renderSettings.  Instead, we are relying on
                // the fact that datasets are loaded up front -- deterministically setting the shared
                // settings in the display layers. The "have updated" flag is a guard to ensure we
                // only execute this block once on the first RenderSettings update.
                if (!_haveRenderSettingsBeenUpdated)
                {
                    SharedDisplaySettings.ReadValuesFromSharedStorage(ImageDisplayLayers.RenderSettings);
                    ImageDisplayLayers.Setup();
                    _haveRenderSettingsBeenUpdated = true;
                }

                ImageDisplayLayers.UpdateUiSettings();
            }
        }

        /// <summary>
        /// Forwards the channel visibility change, including a null value, to every current well
        /// display; does nothing before any wells are set.
        /// </summary>
        public void SetChannelIsDisplayed(string channelName, bool? isDisplayed)
        {
            if ( _wellImageDisplays == null )
            {
                return;
            }
            foreach (var wellImageDisplayViewModel in _wellImageDisplays)
            {
                wellImageDisplayViewModel.SetChannelIsDisplayed(channelName, isDisplayed);
            }
        }

        /// <summary>
        /// Replaced on each SetWellData call; the previous instance is unhooked and removed as a
        /// parameter first.
        /// </summary>
        public MultiWellDisplayConfiguration Configuration { get; private set; }

        /// <summary>
        /// Holds only this view model, added in the constructor.
        /// </summary>
        public ICollection<MultiWellDatasetDisplayViewModel> ConfigurationCollection { get; private set; }

        public CommandParameter ExportToExcel { get; private set; }

        public CommandParameter ExportToPowerPoint { get; private set; }

        /// <summary>
        /// Builds the datasets itself from well positions under datasetPath. The configuration is
        /// set before the wells because building the wells reads Configuration.DisplayOverlays.
        /// </summary>
        public void SetWellData(string configuration, string datasetPath, IEnumerable<RowColumnBase> wellPositions, int xSiteCount, int ySiteCount)
        {
            _SetConfiguration(configuration);
            _SetWellsFromExperiment(wellPositions, datasetPath, xSiteCount, ySiteCount);
        }

        /// <summary>
        /// Uses ready-made datasets, with wellNames supplying display names by position.
        /// </summary>
        public void SetWellData(string configuration, IList<WellDataset> wells, IEnumerable<string> wellNames)
        {
            _SetConfiguration(configuration);
            _SetWellsFromDatasets(wells, wellNames);
        }

        /// <summary>
        /// An empty or null configuration text yields a default configuration, and non-empty text
        /// is parsed as XML. The shared display settings are deserialized here but reach the
        /// display layers only through the guarded block in _UpdateDisplayLayerRenderSettings.
        /// </summary>
        private void _SetConfiguration(string configuration)
        {
            // Unhook event handling for old configuration.
            if (Configuration != null)
            {
                // Handlers come off the old configuration before it is replaced, so an orphaned
                // configuration cannot call back into this view model.
                Configuration.ChartSettings.XAxis.ColumnName.ValuePropertyChanged -= _HandleXColumnChanged;
                Configuration.ChartSettings.YAxis.ColumnName.ValuePropertyChanged -= _HandleYColumnChanged;
                Configuration.PropertyChanged -= _HandlePropertyChanged;
                RemoveParameter(Configuration.ID);
            }

            // Create the new configuration object and associate it with this view model.
            Configuration = _ConfigurationFactory(configuration);
            AddParameter(Configuration);
            SharedDisplaySettings.Deserialize(Configuration.DisplaySettingsConfiguration.GetValue());
            RaisePropertyChangedEvent("Configuration");

            // Hook event handling to new configuration.
            Configuration.ChartSettings.XAxis.ColumnName.ValuePropertyChanged += _HandleXColumnChanged;
            Configuration.ChartSettings.YAxis.ColumnName.ValuePropertyChanged += _HandleYColumnChanged;
            Configuration.PropertyChanged += _HandlePropertyChanged;
        }

        /// <summary>
        /// The scaling lists start empty so readers see no values until _ResetScaling first fills
        /// them.
        /// </summary>
        public MultiWellDatasetDisplayViewModel()
            : base("MultiWellDatasetDisplayView", "Multi-Well Display")
        {
            // Register itself with the configuration collection.
            ConfigurationCollection = new List<MultiWellDatasetDisplayViewModel>() { this };
            IntensityScaleBar = new IntensityScaleController(this);

            // Set up the commands.
            ExportToExcel = CommandParameter.Create(this, _ExportToExcelId, UserStrings.MultiWell_ExportToExcelDisplayName, UserStrings.MultiWell_ExportToExcelDescription, _HandleExportToExcel);
            // Each export command's modifiability follows its exporter's availability and is made
            // dependent on the exporter's enabled parameter.
            ExportToExcel.SetIsModifiable(ApplicationLogic.Measurement.ExcelMeasurementExporter.IsExcelExportAvailable);
            ExportToExcel.AddModifiableDependencyOn(ApplicationLogic.Measurement.ExcelMeasurementExporter.ExcelExporterEnabled);

            ExportToPowerPoint = CommandParameter.Create(this, _ExportToPowerPointId, UserStrings.MultiWell_ExportToPowerPointDisplayName, UserStrings.MultiWell_ExportToPowerPointDescription, _HandleExportToPowerPoint);
            ExportToPowerPoint.SetIsModifiable(ApplicationLogic.PowerPointExporter.IsPowerPointExportAvailable);
            ExportToPowerPoint.AddModifiableDependencyOn(ApplicationLogic.PowerPointExporter.PowerPointExporterEnabled);
            
            MaximumScalingValueList = new List<int>();
            MinimumScalingValueList = new List<int>();
        }

        /// <summary>
        /// Only a change of the AutoScaleAction property triggers a rescale; all other
        /// configuration property changes are ignored.
        /// </summary>
        private void _HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "AutoScaleAction")
            {
                return;
            }
           
            _ResetScaling();
        }

        /// <summary>
        /// This method sets the scaling for all wells when ever the wells RenderSettings have been loaded.
        /// If a certain well does not have all of its RenderSettings loaded, then this method is exited.
        /// </summary>
        private void _ResetScaling()
        {
            // One running minimum and maximum per channel, so each channel's range covers that
            // channel in every well already visited, not the other channels.
            var minimumScalingValues = new List<int>();
            var maximumScalingValues = new List<int>();

            // The running per-channel extremes carry over from well to well, so after the last
            // well they cover every well. Example for channel 0: well A has 100..900 and well B
            // has 50..1200, which gives 100..900 after A and 50..1200 after B, before the
            // auto-scale adjustment.
            foreach (var wellImageDisplay in WellImageDisplays)
            {
                int renderSettingsCount = wellImageDisplay.GridDisplayController.GridSettings.RenderSettings.Count;

                // The minimum and maximum pixel lists for a well should have a
                // value for every RenderSetting.
                if (wellImageDisplay.MinimumPixelValueList.Count != renderSettingsCount || wellImageDisplay.MaximumPixelValueList.Count != renderSettingsCount)
                {
                    // Stopping here leaves wells already visited with the scaling applied to them,
                    // and leaves the public lists holding the previous well's values.
                    return;
                }

                // Cleared per well, so after the loop the public lists hold the adjusted range of
                // the last well, which spans all wells.
                MinimumScalingValueList.Clear();
                MaximumScalingValueList.Clear();
                
                for (int renderSettingsKey = 0; renderSettingsKey < renderSettingsCount; renderSettingsKey++)
                {
                    if (minimumScalingValues.Count <= renderSettingsKey)
                    {
                        // Seeds a new channel with extremes that the first real pixel values
                        // always replace through Math.Min and Math.Max.
                        minimumScalingValues.Add(int.MaxValue);
                        maximumScalingValues.Add(int.MinValue);
                    }
                    minimumScalingValues[renderSettingsKey] = Math.Min(minimumScalingValues[renderSettingsKey], wellImageDisplay.MinimumPixelValueList[renderSettingsKey]);
                    maximumScalingValues[renderSettingsKey] = Math.Max(maximumScalingValues[renderSettingsKey], wellImageDisplay.MaximumPixelValueList[renderSettingsKey]);

                    // Adjust the values to be appropriate for the intensity range of the images.
                    var fixedRange = WellImageDisplayViewModel.CalculateAutoScaleAdjustment(minimumScalingValues[renderSettingsKey], maximumScalingValues[renderSettingsKey]);
                    
                    MinimumScalingValueList.Add(fixedRange.Min);
                    MaximumScalingValueList.Add(fixedRange.Max);

                    // Each well receives the adjusted range of the wells visited so far for this
                    // channel index.
                    wellImageDisplay.SetScaling(MinimumScalingValueList[renderSettingsKey], MaximumScalingValueList[renderSettingsKey], renderSettingsKey);
                }
            }
        }

        /// <summary>
        /// This list stores the minimum scaling value along side index that is a corresponding value of the index
        /// in MaximumScalingValueList.
        /// </summary>
        public IList<int> MinimumScalingValueList { get; private set; }

        /// <summary>
        /// This list stores the maximum scaling value alongside index that is a corresponding value of the index
        /// in MinimumScalingValueList.
        /// </summary>
        public IList<int> MaximumScalingValueList { get; private set; }

        /// <summary>
        /// Only an X column change recalculates the total well range; a Y column change just
        /// refreshes the displayed axis columns.
        /// </summary>
        private void _HandleXColumnChanged(object sender, ValuePropertyChangedEventArgs args)
        {
            Configuration.RefreshDisplayedAxisColumns();
            _RecalculateTotalWellRange();
        }

        private void _HandleYColumnChanged(object sender, ValuePropertyChangedEventArgs args)
        {
            Configuration.RefreshDisplayedAxisColumns();
        }

        private MultiWellDisplayConfiguration _ConfigurationFactory(string configurationText)
        {
            var configuration = string.IsNullOrEmpty(configurationText) ? new MultiWellDisplayConfiguration() : MultiWellDisplayConfiguration.CreateFromXml(configurationText);
            return configuration;
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public string GetConfigurationString()
        {
            // The parameters object is filled by whoever handles the published UI event, and its
            // WindowLayout is then copied into the configuration.
            UiGetWindowLayoutParameters parameters = new UiGetWindowLayoutParameters();
            GlobalEvents.PublishUI<UiGetWindowLayout, UiGetWindowLayoutParameters>(parameters);
            Configuration.WindowLayout.SetValue(parameters.WindowLayout);

            // Save the current render settings to shared storage, then serialize that to the configuration.
            SharedDisplaySettings.WriteValuesToSharedStorage(this.ImageDisplayLayers.RenderSettings);
            Configuration.DisplaySettingsConfiguration.SetValue(SharedDisplaySettings.Serialize());

            return Configuration.ToXml();
        }

        private static IDataset _GetDataset(string datasetPath, int xSiteCount, int ySiteCount, RowColumnBase well)
        {
            // The file name is the helper's well name with ".dataset" appended, resolved under
            // datasetPath.
            var wellName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", Pellalin.Analysis.Logic.WellHelper.WellNameFromIndex(well.RowIndex, well.ColumnIndex), ".dataset");
            var fullPath = Path.Combine(datasetPath, wellName);

            return WellDataset.Create(datasetPath, datasetPath, wellName, fullPath, xSiteCount, ySiteCount);
        }

        private void _SetWellsFromExperiment(IEnumerable<RowColumnBase> wells, string datasetPath, int xSiteCount, int ySiteCount)
        {
            // A null datasetPath gives an empty dataset list, which clears the displays. Wells
            // whose dataset could not be created (null) are skipped, so positions and displays
            // need not line up one to one.
            var wellDatasets = datasetPath == null
                ? new List<IDataset>()
                : wells.Select(n => _GetDataset(datasetPath, xSiteCount, ySiteCount, n))
                       .Where(d => d != null)
                       .ToList();

            _SetWellsFromDatasets(wellDatasets, null);
        }

        private IEnumerable<WellDataset> _GetWellDatasets()
        {
            // Returns an empty sequence when there are no displays, so callers can enumerate
            // without a null check.
            return WellImageDisplays == null
                ? Enumerable.Empty<WellDataset>()
                : WellImageDisplays.Select(d => d.GridDisplayController.Dataset);
        }

        public ImageDisplayLayersViewModel ImageDisplayLayers { get; private set; }

        private void _HandlePlaneLoaded(object sender, EventArgs e)
        {
            _UpdateDisplayLayerRenderSettings();
        }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Datasets")]
        private void _SetWellsFromDatasets(IEnumerable<IDataset> wellDatasets, IEnumerable<string> wellNames)
        {
            // Snapshotted with ToList before cleanup nulls WellImageDisplays, so the old datasets
            // can still be compared with the incoming ones.
            var existingDatasets = _GetWellDatasets().ToList();

            // Cleanup the old well image displays.
            _CleanupWellImageDisplays();

            // Create new well image displays.
            // Only the first four datasets are displayed, and the rest are dropped. The array
            // keeps the Take from re-enumerating the caller's sequence.
            var incomingDatasets = (wellDatasets as IDataset[] ?? wellDatasets.ToArray()).Take(_MaximumNumberOfWellsToDisplay);
            // Runs before the new displays are built, so incoming datasets already have
            // measurement managers when their default query and segmentation are read.
            _UpdateDataManagers(existingDatasets, incomingDatasets);

            // Group display which can supply the overlays.
            var isAnyMeasurementData = false;
            var overlayDisplayLayer = new OverlayDisplayLayer(Configuration.DisplayOverlays);

            // Need to associate the display layers with this object as well do render settings can be shared between well displays.
            ImageDisplayLayers = new ImageDisplayLayersViewModel(overlayDisplayLayer, null, this);

            // Per dataset, a query object and a display are created, and the display is given its
            // well and subscribed to PlaneLoaded. Then the default query and segmentation are
            // applied. ToList runs all of this before the property setter fires.
            WellImageDisplays = incomingDatasets.Select((d, i) =>
            {
                var queryData = new MeasurementQueryData();

                var display = new WellImageDisplayViewModel(queryData, this, Configuration, ImageDisplayLayers, false, false, false);

                // Names are matched by position. With three datasets and two names, the third
                // display falls back to the dataset's own Name.
                var wellName = (wellNames != null) && (wellNames.Count() > i) ? wellNames.ElementAt(i) : d.Name;
                display.SetWell(d, wellName, false);
                display.PlaneLoaded += _HandlePlaneLoaded;
                
                _SetDefaultQuery(queryData, d);
                _RefreshSegmentation(display, d);

                // Configuration.SetData is called once for each well with result data, in well
                // order.
                if (queryData.ResultData != null)
                {
                    isAnyMeasurementData = true;
                    Configuration.SetData(queryData.ResultData);
                }

                return display;
            }).ToList();

            // Excel export is then enabled only if at least one well produced measurement data.
            ExportToExcel.SetIsModifiable(isAnyMeasurementData);
        }

        /// <summary>
        /// Calculates the minimum and maximum range of a plate well.
        /// This method loops through the wells in the WellImageDisplays collection, finding the total minimum and maximum values and storing the respectively.
        /// </summary>
        private void _RecalculateTotalWellRange()
        {
            // With no displays the range falls back to 0..1.
            if (WellImageDisplays == null)
            {
                TotalWellRangeMinimum = 0.0;
                TotalWellRangeMaximum = 1.0;
                return;
            }

            TotalWellRangeMinimum = double.MaxValue;
            TotalWellRangeMaximum = double.MinValue;

            foreach (var wellImageDisplayViewModel in WellImageDisplays)
            {
                // Math.Min and Math.Max return NaN if either argument is NaN, so one bad well
                // turns the total into NaN, which the check below replaces with 0..1. An empty
                // display list leaves the totals at double.MaxValue and double.MinValue.
                TotalWellRangeMinimum = Math.Min(TotalWellRangeMinimum, wellImageDisplayViewModel.ActiveColumnDataRangeMinimum);
                TotalWellRangeMaximum = Math.Max(TotalWellRangeMaximum, wellImageDisplayViewModel.ActiveColumnDataRangeMaximum);
            }
            
            // In the case of a bad load that doesn't cause an exception, ensure the total range has valid values to work with.
            if (Double.IsNaN(TotalWellRangeMinimum) || Double.IsNaN(TotalWellRangeMaximum) )
            {
                TotalWellRangeMinimum = 0.0;
                TotalWellRangeMaximum = 1.0;
            }

            RaisePropertyChangedEvent("TotalWellRangeMinimum");
            RaisePropertyChangedEvent("TotalWellRangeMaximum");
        }

        /// <summary>
        /// Contains the total minimum range value of a column in a well and contains the minimum range value of the current
        /// column displayed in the chart.
        /// </summary>
        public double TotalWellRangeMinimum { get; private set; }

        /// <summary>
        /// Contains the total maximum range value of a column in a well and contains the maximum range value of the current
        /// column displayed in the chart.
        /// </summary>
        public double TotalWellRangeMaximum { get; private set; }

        private void _CleanupWellImageDisplays()
        {
            if (WellImageDisplays == null)
            {
                return;
            }
            // WellImageDisplays is set to null before the old displays are closed, so listeners
            // see the collection removed first.
            var existingWellDisplays = WellImageDisplays;
            WellImageDisplays = null;

            foreach (var existingWellDisplay in existingWellDisplays)
            {
                existingWellDisplay.Close();
            }
        }

        /// <summary>
        /// Handles updating the datasets.
        /// </summary>
        /// <param name="currentDatasets">The datasets that are currently displayed.</param>
        /// <param name="incomingDatasets">The datasets to display in the MultiWellDisplayViewModel.</param>
        private void _UpdateDataManagers(IEnumerable<IDataset> currentDatasets, IEnumerable<IDataset> incomingDatasets)
        {
            // Null datasets are filtered out, and a null sequence counts as empty. Close passes
            // null as incoming, so every existing dataset loses its manager.
            var existing = (currentDatasets != null ? currentDatasets.Where( d => d != null) : Enumerable.Empty<IDataset>()).ToArray();
            var incoming = (incomingDatasets != null ? incomingDatasets.Where(d => d != null) : Enumerable.Empty<IDataset>()).ToArray();

            // Datasets in both sets, by default equality, keep their manager. Only dropped
            // datasets are detached, and only new ones get a manager created and linked.
            foreach (var d in existing.Except(incoming))
            {
                d.SetMeasurementManager(null);
            }

            foreach (var d in incoming.Except(existing))
            {
                DatasetMeasurementManager.CreateAndLinkManager(d, null, false);
            }

            AppContext.FlushQueue();
        }

        private void _SetDefaultQuery(IMeasurementQueryData queryData, IDataset dataset)
        {
            // queryData.Query is read only after the queue has been flushed.
            queryData.SetDefaultQuery(dataset);
            AppContext.FlushQueue();

            var query = queryData.Query;
            if (query == null)
            {
                return;
            }

            // All columns are disabled except those from the DatasetId and WellId sources.
            query.DisableAllColumns();
            query.SetColumnSourceEnableState(ColumnSource.DatasetId, true);
            query.SetColumnSourceEnableState(ColumnSource.WellId, true);
        }

        private void _RefreshSegmentation(WellImageDisplayViewModel display, IDataset dataset)
        {
            var measurementId = _GetDefaultMeasurementId(dataset);
            // A measurement id of 0 means no default measurement set, and then segmentation is
            // left unchanged.
            if (measurementId != 0)
            {
                display.GridDisplayController.UpdateSegmentation(measurementId, true ); 
            }
        }

        /// <summary>
        /// Returns 0 for a null dataset, for a manager that is not a DatasetMeasurementManager, or
        /// when no measurement set is selected.
        /// </summary>
        private int _GetDefaultMeasurementId(IDataset dataset)
        {
            var measurementId = 0;
            if (dataset != null)
            {
                var manager = dataset.MeasurementManager as DatasetMeasurementManager;
                if (manager != null && manager.MeasurementSetDictionary.SelectedParameter != null)
                {
                    measurementId = manager.MeasurementSetDictionary.SelectedParameter.MeasurementSetId.GetValue();
                }
            }
            return measurementId;
        }

        private string _GetTitleForAllWells()
        {
            var wellNames = _wellImageDisplays.Select(w => w.WellName);
            // The well names are joined with the localized separator and inserted into the
            // localized title format.
            return string.Format(CultureInfo.CurrentCulture, UserStrings.MultiWell_AllWellsTitleFormat, string.Join(UserStrings.MultiWell_AllWellsTitleSeparator, wellNames));
        }

        private void _HandleExportToExcel(object obj)
        {
            var tables = new Collection<DataTable>();
            // Only wells with result data contribute a table; if none do, nothing is exported.
            foreach (var display in _wellImageDisplays.Where(w => w.Measurements.ResultData != null))
            {
                tables.Add(display.Measurements.ResultData);
            }

            if (tables.Count > 0)
            {
                var parameters = new ExcelMeasurementExportParameters();
                parameters.WorksheetTitle.SetValue(_GetTitleForAllWells());

                ApplicationLogic.Measurement.ExcelMeasurementExporter.AsynchronousExportToExcel(parameters, tables);
            }
        }

        private void _HandleExportToPowerPoint(object obj)
        {
            // A UI handler for the published event is expected to render this data context into
            // Bitmap. If none does, the export is skipped.
            var parameters = new UiGetDataContextBitmapParameters { TargetDataContext = this };
            GlobalEvents.PublishUI<UiGetDataContextBitmap, UiGetDataContextBitmapParameters>(parameters);
            if (parameters.Bitmap == null)
            {
                return;
            }

            var exportParameters = new PowerPointExportParameters();
            exportParameters.SlideTitle.SetValue(_GetTitleForAllWells());

            ApplicationLogic.PowerPointExporter.AsynchronousExportToPowerPoint(exportParameters, parameters.Bitmap);
        }

        public void Close()
        {
            // Clearing the flag lets the next load read shared display settings into its layers
            // again.
            _haveRenderSettingsBeenUpdated = false;
            foreach (var wellImageDisplay in WellImageDisplays)
            {
                wellImageDisplay.PlaneLoaded -= _HandlePlaneLoaded;
            }
            Configuration.ChartSettings.XAxis.ColumnName.ValuePropertyChanged -= _HandleXColumnChanged;
            Configuration.ChartSettings.YAxis.ColumnName.ValuePropertyChanged -= _HandleYColumnChanged;
            Configuration.PropertyChanged -= _HandlePropertyChanged;

            // Measurement managers are detached while WellImageDisplays still holds the displays;
            // after cleanup _GetWellDatasets would yield nothing to detach.
            _UpdateDataManagers(_GetWellDatasets(), null);
            _CleanupWellImageDisplays();
        }

        public IntensityScaleController IntensityScaleBar { get; private set; }
    }

    /// <summary>
    /// Request and reply for a bitmap of a view: the publisher sets TargetDataContext, and a
    /// handler fills Bitmap.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [CLSCompliant(true)]
    public class UiGetDataContextBitmapParameters
    {
        public object TargetDataContext { get; set; }

        public RenderTargetBitmap Bitmap { get; set; }
    }

    /// <summary>
    /// Event type that carries UiGetDataContextBitmapParameters; the PowerPoint export reads Bitmap
    /// right after publishing it.
    /// </summary>
    [CLSCompliant(true)]
    public class UiGetDataContextBitmap : BelleRo.Utilities.SynchronousUIEvent<UiGetDataContextBitmapParameters>
    {
    }

    /// <summary>
    /// Offers the X and Y column choices for the chart and writes the chosen column names straight
    /// into the given chart settings.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
    public class MultiWellDisplayChartSettingsDialogViewModel
    {
        private readonly ICollectionView _xColumnNamesView;
        private readonly ICollectionView _yColumnNamesView;

        public string XColumnComboBoxLabel { get; private set; }

        public ObservableCollection<string> XColumnNames { get; private set; }

        public string YColumnComboBoxLabel { get; private set; }

        public ObservableCollection<string> YColumnNames { get; private set; }

        public ChartSettingsSuite ChartSettings { get; private set; }

        public MultiWellDisplayChartSettingsDialogViewModel(DataTable data, ChartSettingsSuite chartSettings)
        {
            var currentXColumnName = chartSettings.XAxis.ColumnName.GetValue();
            var currentYColumnName = chartSettings.YAxis.ColumnName.GetValue();

            var settingsColumnNames = new[] { currentXColumnName, currentYColumnName };
            // Candidate columns are the visible non-string columns of the data. A null table
            // yields none.
            var dataSourceColumnNames = data == null
                ? Enumerable.Empty<string>()
                : data.Columns.OfType<DataColumn>()
                      .Where(c => (c.DataType != typeof(String)) && DataTableUtilities.IsColumnIsVisible(c))
                      .Select(c => c.ColumnName);
            // Adding the current settings' names keeps the current X and Y choices selectable even
            // if the data lacks them.
            var choices = dataSourceColumnNames.Union(settingsColumnNames).Distinct();
            
            XColumnComboBoxLabel = UserStrings.MultiWellChart_XAxisComboLabel;
            XColumnNames = new ObservableCollection<string>(choices);
            _xColumnNamesView = CollectionViewSource.GetDefaultView(XColumnNames);
            // The handler is attached before MoveCurrentTo, so the initial move raises it.
            // ChartSettings is still null then, so the handler returns without writing back.
            _xColumnNamesView.CurrentChanged += _HandleCurrentXColumnChanged;
            _xColumnNamesView.MoveCurrentTo(currentXColumnName);


            YColumnComboBoxLabel = UserStrings.MultiWellChart_YAxisComboLabel;
            YColumnNames = new ObservableCollection<string>(choices);
            _yColumnNamesView = CollectionViewSource.GetDefaultView(YColumnNames);
            _yColumnNamesView.CurrentChanged += _HandleCurrentYColumnChanged;
            _yColumnNamesView.MoveCurrentTo(currentYColumnName);

            // Assigned last on purpose; from here on, selection changes update the chart settings.
            ChartSettings = chartSettings;
        }

        /// <summary>
        /// Detaches both view handlers so the default views stop driving the chart settings.
        /// </summary>
        public void Close()
        {
            _xColumnNamesView.CurrentChanged -= _HandleCurrentXColumnChanged;
            _yColumnNamesView.CurrentChanged -= _HandleCurrentYColumnChanged;
        }

        private void _HandleCurrentXColumnChanged(object sender, EventArgs e)
        {
            if (ChartSettings == null)
            {
                return;
            }

            var currentXColumnValue = ChartSettings.XAxis.ColumnName.GetValue();
            var nextXColumnValue = _xColumnNamesView.CurrentItem as string;
            // Writes only on a real change, avoiding a redundant ValuePropertyChanged on the axis
            // column.
            if (currentXColumnValue != nextXColumnValue)
            {
                ChartSettings.XAxis.ColumnName.SetValue(nextXColumnValue);
            }
        }

        private void _HandleCurrentYColumnChanged(object sender, EventArgs e)
        {
            if (ChartSettings == null)
            {
                return;
            }

            var currentYColumnValue = ChartSettings.YAxis.ColumnName.GetValue();
            var nextYColumnValue = _yColumnNamesView.CurrentItem as string;
            // Same as for X: the Y axis column is written only when the selection differs from the
            // stored value.
            if (currentYColumnValue != nextYColumnValue)
            {
                ChartSettings.YAxis.ColumnName.SetValue(nextYColumnValue);
            }
        }
    }
}
