namespace SoftMaxProApp
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Infragistics.UltraChart.Data.Series;
    using Infragistics.UltraChart.Resources.Appearance;
    using GALRARIX.CommonComponents.PlateUtility;
    using GALRARIX.Printing;
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
    using GALRARIX.PlateControl.WellControls.ViewModel;
    using SoftMaxPro.Reduction.UI;
    using SoftMaxPro.Reduction.ViewModel;
    using SoftMaxPro.ViewController.ViewModel;
    using SoftMaxPro.Services.Notification;
    using SoftMaxPro.ViewController;
    using ApplicationController = SoftMaxPro.ApplicationController;
    using PluginManager = GALRARIX.PluginManager;
    using Resources = SoftMaxPro.ViewController.Properties.Resources;
    using SnapshotBitmap = GALRARIX.Printing.SnapshotBitmap;

    /// <summary>
    /// An instance of this class represents a zoomed graph windows. This window is responsible for showing
    /// raw and reduced data of selected wells. Selected wells are determined by checkbox which is checked in
    /// <see cref="DataPointsPlate"/> or <see cref="DataPointsCuvette"/>. Graph in this window could be to scale
    /// data of selected wells or it could be zoomed by clicking ScaleToData checkbox.
    /// </summary>
    public partial class ZoomedGraphWindow : CustomizableWindow, ISnapshotSourceControl, IPrintElementFeeder
    {
        private Collection<WellControlViewModel> mSelectedWellList;

        private bool mIsScaleToData;

        private ZoomControlViewModel mZoomControlViewModel;

        private PrintUtility printUtility;

        private bool disposed = false;

        /// <summary>
        /// An instance of this class represents a zoomed graph windows. This window is responsible for showing
        /// raw and reduced data of selected wells. Selected wells are determined by checkbox which is checked in
        /// <see cref="DataPointsPlate"/> or <see cref="DataPointsCuvette"/>. Graph in this window could be to scale
        /// data of selected wells or it could be zoomed by clicking ScaleToData checkbox.
        /// </summary>
        /// <param name="plateOrCuvetteSetSection"> Section object for this zoomed graph window. </param>
        public ZoomedGraphWindow(PlateOrCuvetteSetSection plateOrCuvetteSetSection)
        {
            this.InitializeComponent();
            this.InitializeZoomedGraphWindow(plateOrCuvetteSetSection);
            this.checkBoxScaleToData.DataContext = this;

            Binding binding = new ();
            binding.Source = ApplicationController.ApplicationController.DocumentController.CommandController.IsReductionEditPossible;
            binding.Mode = BindingMode.OneWay;
            this.buttonReduction.SetBinding(IsEnabledProperty, binding);
        }

        /// <summary>
        /// Gets or sets a value indicating whether flag for IsScaleToData.
        /// </summary>
        public bool IsScaleToData
        {
            get
            {
                return this.mIsScaleToData;
            }

            set
            {
                this.mIsScaleToData = value;
                this.SetGraphToScale(this.mIsScaleToData);
            }
        }

        /// <summary>
        /// A function that initializes:
        /// 1. Zoomed graph.
        /// 2. Number of rows will be 1.
        /// 3. Number of columns will be same as number of wells selected for zoomed graph.
        /// 4. Adds all the selected wells for zoomed graph.
        /// </summary>
        /// <param name="selectedWells"> Wells selected so that data points and display settings are copied to zoomed window. </param>
        /// <param name="currentTimeIndex"> This is current time index which is matching time index with main window.  </param>
        public void InitializeGraph(Collection<WellControlViewModel> selectedWells, int currentTimeIndex)
        {
            this.mSelectedWellList = selectedWells;
            this.SetZoomedGraphScaleLimits(this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection);

            this.mZoomedGraphControl.InitializeChart(this.mSelectedWellList);

            this.mZoomControlViewModel.UpdateLegend();
            this.PlotInitialGraph();
            this.legendUCHolder.legendUC.DataContext = this.mZoomControlViewModel.ZoomGraphLegendUCViewModel;
        }

        /// <summary>
        /// Sets the DataReady handler.
        /// </summary>
        internal void SubscribeDataReadyEvent()
        {
            if (this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection.IsReading)
            {
                ApplicationController.ApplicationController.DocumentController.ReadController.DataReady += this.OnDataReady;
            }
        }

        /// <summary>
        /// Handler for read stopped in the main window.
        /// </summary>
        /// <param name="sender"> Sender which called event. </param>
        /// <param name="e"> Event data sent. </param>
        private void OnReadStopped(object sender, EventArgs e)
        {
            if (this.mZoomedGraphControl == null)
            {
                return;
            }

            lock (this.mZoomedGraphControl.LockObject)
            {
                // Removing old indicator trace and redraw.
                foreach (ISeries series in this.mZoomedGraphControl.Series.ToArray())
                {
                    if (series.Label.Equals(Properties.Resources.IndicatorTraceName))
                    {
                        this.mZoomedGraphControl.Series.Remove(series);
                    }

                    if (series.Label.Contains(Properties.Resources.ReducedDataTraceName))
                    {
                        this.mZoomedGraphControl.Series.Remove(series);
                    }
                }

                for (var index = 0; index < this.mSelectedWellList.Count; index++)
                {
                    var currentWell = this.mSelectedWellList[index] as GraphWellVM;

                    var isIndicatorTraceAvailable = ZoomControlViewModel.GetIsIndicatorTraceAvailable(currentWell);
                    if (ZoomControlViewModel.GetIsReducedDataTraceAvailable(currentWell))
                    {
                        var reducedDataTraces = currentWell.Traces.Where(trace => trace.Name.Contains(Properties.Resources.ReducedDataTraceName));
                        foreach (var fTrace in reducedDataTraces)
                        {
                            this.mZoomedGraphControl.AddTrace(fTrace);
                            this.mZoomedGraphControl.PlotSeries(
                                this.GetChartSeries(fTrace),
                                fTrace.GetPoints(),
                                fTrace.Name,
                                this.mZoomControlViewModel.IsReducedDataDisplay);
                        }
                    }

                    if (isIndicatorTraceAvailable)
                    {
                        TraceVM indicatorTrace = currentWell.Traces.ElementAt(currentWell.Traces.Count() - 1);

                        this.mZoomedGraphControl.AddTrace(indicatorTrace);

                        this.mZoomedGraphControl.PlotSeries(
                            this.GetChartSeries(indicatorTrace),
                            indicatorTrace.GetPoints(),
                            indicatorTrace.Name,
                            this.mZoomControlViewModel.IsReducedDataDisplay);

                        this.UpdateIndicatorTrace(currentWell);
                    }
                }

                this.mZoomControlViewModel.UpdateLegend();

                this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection.UnsubscribeFromReadEvents(null, this.OnReadStopped);
                ApplicationController.ApplicationController.DocumentController.ReadController.DataReady -= this.OnDataReady;
            }
        }

        /// <summary>
        /// Hanlder for window closing which will deregister all the events subscribed.
        /// </summary>
        /// <param name="sender"> Sender for this event. </param>
        /// <param name="e"> Event data for closing event. </param>
        private void ZoomedGraphWindow_Closing(object sender, CancelEventArgs e)
        {
            if (this.mZoomedGraphControl == null)
            {
                return;
            }

            lock (this.mZoomedGraphControl.LockObject)
            {
                if (this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection != null)
                {
                    this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection.UnsubscribeFromReadEvents(null, this.OnReadStopped);
                }

                ApplicationController.ApplicationController.DocumentController.ReadController.DataReady -= this.OnDataReady;
                this.dockPanel.Children.Remove(this.legendUCHolder);
                this.legendUCHolder.legendUC = null;
                this.legendUCHolder = null;
                this.dockPanel.Children.Remove(this.windowsFormsHost);
                this.windowsFormsHost.Child = null;
                this.windowsFormsHost.Dispose();
                this.mZoomedGraphControl.Dispose();
                this.mZoomedGraphControl = null;
            }
        }

        /// <summary>
        /// Handler when window is loaded.
        /// </summary>
        /// <param name="sender"> Sender for this event. </param>
        /// <param name="e"> Event data for loaded event. </param>
        private void ZoomedGraphWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.mZoomedGraphControl.SetGraphOptions(this.mZoomControlViewModel.GraphOptionsViewModel);
#pragma warning disable S5612 // Null references should not be dereferenced
            this.mZoomedGraphControl.SetAxisLabels(
                this.mZoomControlViewModel.MeasurementInfo.MeasurementVariableLabel,
                this.mZoomControlViewModel.MeasurementInfo.MeasurementUnitLabel);
#pragma warning restore S5612 // Null references should not be dereferenced
            this.mZoomedGraphControl.SetAxisYRange(this.mZoomControlViewModel.MinYValueForRawOrReduced, this.mZoomControlViewModel.MaxYValueForRawOrReduced);
            this.mZoomedGraphControl.SetAxisXRange(this.mZoomControlViewModel.MinXValue, this.mZoomControlViewModel.MaxXValue);
        }

        /// <summary>
        /// The handler for data ready handling.
        /// </summary>
        /// <param name="dataSetIndex"> The dataset index. </param>
        /// <param name="rowColumns"> The rowColumns to read. </param>
        /// <param name="StartWavelength"> The start wavelength. </param>
        /// <param name="NumberOfWavelengths"> The number of spectral samples. </param>
        /// <param name="dataLost"> Flag indicating whether data was lost. </param>
        private void OnDataReady(int dataSetIndex, RowColumnBase[] rowColumns, int StartWavelength, int NumberOfWavelengths, bool dataLost)
        {
            if (this.mZoomedGraphControl == null)
            {
                return;
            }

            lock (this.mZoomedGraphControl.LockObject)
            {
                var newTimeIndex = dataSetIndex;

                PlotGraphOnDataReady(newTimeIndex);
            }
        }

        /// <summary>
        /// To plot initial graph.
        /// </summary>
        private void PlotInitialGraph()
        {
            for (var index = 0; index < this.mSelectedWellList.Count; index++)
            {
                var currentWell = this.mSelectedWellList[index] as GraphWellVM;

                if (this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection != null &&
                    this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection.GetType() == typeof(PlateCloneViewModel))
                {
                    var lastPointIndex = currentWell.LastPointIndex;
                    this.PlotPlateWells(currentWell, lastPointIndex);
                }
                else if (this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection != null)
                {
                    this.PlotCuvetteWells(currentWell);
                }
            }
        }

        private void PlotGraph(int newTimeIndex)
        {
            for (var index = 0; index < this.mSelectedWellList.Count; index++)
            {
                var currentWell = this.mSelectedWellList[index] as GraphWellVM;

                if (this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection != null &&
                    this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection.GetType() == typeof(PlateCloneViewModel))
                {
                    this.PlotPlateWells(currentWell, newTimeIndex);
                }
                else if (this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection != null)
                {
                    this.PlotCuvetteWells(currentWell);
                }
            }
        }

        private void PlotGraphOnDataReady(int newTimeIndex)
        {
            if (this.mZoomedGraphControl == null)
            {
                return;
            }

            lock (this.mZoomedGraphControl.LockObject)
            {
                if (this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection != null &&
                    this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection.GetType() == typeof(SoftMaxPro.ViewController.CuvetteSetSection))
                {
                    if ((this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection as SoftMaxPro.ViewController.CuvetteSetSection).IsReadingCuvetteRef == true)
                    {
                        this.UpdateGraph(newTimeIndex);
                    }
                }
                else
                {
                    this.PlotGraph(newTimeIndex);
                }

                if (!this.mZoomedGraphControl.IsGraphZoomed)
                {
                    this.SetGraphToScale(this.IsScaleToData);
                }
            }
        }

        /// <summary>
        /// To update Graph.
        /// </summary>
        /// <param name="newTimeIndex"> New reading time index. </param>
        private void UpdateGraph(int newTimeIndex)
        {
            if (this.mZoomedGraphControl == null)
            {
                return;
            }

            lock (this.mZoomedGraphControl.LockObject)
            {
                for (var index = 0; index < this.mSelectedWellList.Count; index++)
                {
                    var currentWell = this.mSelectedWellList[index] as GraphWellVM;

                    this.UpdateCuvetteWells(currentWell, newTimeIndex);
                }
            }
        }

        private void UpdateCuvetteWells(GraphWellVM well, int dataSetIndex)
        {
            foreach (KeyValuePair<ushort, Point> keyValuePair in this.mZoomControlViewModel.UpdateCuvetteWells(well, dataSetIndex))
            {
                SmpXySeries chartSeries = this.GetChartSeries(well.Traces.ElementAt(keyValuePair.Key));
                this.mZoomedGraphControl.UpdatePointInSeries(chartSeries, dataSetIndex, keyValuePair.Value);
            }
        }

        private void PlotCuvetteWells(GraphWellVM well)
        {
            SoftMaxPro.ViewController.CuvetteSetSection czvm = this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection as SoftMaxPro.ViewController.CuvetteSetSection;
            var wellIndex = (ushort)czvm.GetCuvetteIndex(well.WellIndex);
            var lastCuvetteTimeIndex = czvm.GetLastCuvetteTimeIndex(wellIndex);

            // In CZ window there is only one well per tab
            var numSpectralTraces = (ushort)czvm.GetNumberSpectralSamples(wellIndex);
            for (ushort spectralIndex = 0; spectralIndex < numSpectralTraces; spectralIndex++)
            {
                TraceVM wellTrace = well.Traces.ElementAt(spectralIndex);
                SmpXySeries series = this.GetChartSeries(wellTrace);

                IEnumerable<Point> pointsToPlot = wellTrace.GetPoints().Where((point, index) =>
                {
                    return index > series.LastPlotDataIndex && !(index > lastCuvetteTimeIndex);
                });

                this.mZoomedGraphControl.PlotSeries(series, pointsToPlot, wellTrace.Name, !this.mZoomControlViewModel.IsReducedDataDisplay);

                series.LastPlotDataIndex = (ushort)lastCuvetteTimeIndex;
#if DEBUG
                Console.WriteLine($@"Plot Cuvette index = {spectralIndex}, Wellindex = {wellIndex}, Last time index : {lastCuvetteTimeIndex}, Last Plotted Time index : {series.LastPlotDataIndex}");
#endif
            }

            this.PlotReducedDataTrace(well);
            this.PlotIndicatorTrace(well);
        }

        private void PlotIndicatorTrace(GraphWellVM well)
        {
            foreach (TraceVM indicatorTrace in well.Traces)
            {
                if (indicatorTrace.Name.Contains(Properties.Resources.IndicatorTraceName) && indicatorTrace.GetPointsCount() > 0)
                {
                    this.mZoomedGraphControl.PlotSeries(this.GetChartSeries(indicatorTrace), indicatorTrace.GetPoints(), indicatorTrace.Name, this.mZoomControlViewModel.IsReducedDataDisplay);
                }
            }
        }

        private void PlotReducedDataTrace(GraphWellVM well)
        {
            foreach (TraceVM reducedDataTrace in well.Traces)
            {
                if (reducedDataTrace.Name.Contains(Properties.Resources.ReducedDataTraceName) && reducedDataTrace.GetPointsCount() > 0)
                {
                    this.mZoomedGraphControl.PlotSeries(this.GetChartSeries(reducedDataTrace), reducedDataTrace.GetPoints(), reducedDataTrace.Name, this.mZoomControlViewModel.IsReducedDataDisplay);
                }
            }
        }

        private void PlotPlateWells(GraphWellVM well, int newTimeIndex)
        {
            // plot full spectral range read
            var numSpectralTraces = (ushort)this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection.GetNumSpectralSamples();
            var hasParallelOrthogonal = this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection.IsReadModeFluorescencePolarization;
            for (ushort spectralIndex = 0; spectralIndex < numSpectralTraces; spectralIndex++)
            {
                var parallelVal = hasParallelOrthogonal ? 2 : 1;
                var primaryTraceIndex = spectralIndex * parallelVal;
                TraceVM wellTrace = well.Traces.ElementAt(primaryTraceIndex);
                SmpXySeries series = this.GetChartSeries(wellTrace);

                if (series == null)
                {
                    //
                    // add the dummy invisible trace that shows up in the legend
                    //
                    TraceVM dummyTrace = new () { DummyPointTrace = true };
                    dummyTrace.AddPoint(new Point(double.NaN, 0));
                    SmpXySeries dummySeries = new (dummyTrace);
                    this.mZoomedGraphControl.Series.Add(dummySeries);
                    Collection<Point> dummyPoints = new ();
                    dummyPoints.Add(new Point((double)decimal.MaxValue, 0));
                    this.mZoomedGraphControl.PlotSeries(dummySeries, dummyPoints, string.Empty, true);
                }
                else if (series != null)
                {
                    var lastDataIndex = series.LastPlotDataIndex;
                    if (lastDataIndex >= newTimeIndex)
                    {
                        continue;
                    }

                    IEnumerable<Point> pointsToPlot = wellTrace.GetPoints().Where((point, index) =>
                    {
                        return index > lastDataIndex && !(index > newTimeIndex);
                    });

                    if (pointsToPlot.Count() == 0)
                    {
                        continue;
                    }

                    this.mZoomedGraphControl.PlotSeries(series, pointsToPlot, wellTrace.Name, !this.mZoomControlViewModel.IsReducedDataDisplay);

                    if (newTimeIndex > series.LastPlotDataIndex)
                    {
                        series.LastPlotDataIndex = newTimeIndex;
                    }

#if DEBUG
                    Console.WriteLine($@"Plot: Index = {spectralIndex}, Last time index : {newTimeIndex}, Last Plotted Time index : {series.LastPlotDataIndex}");
#endif
                }

                // Jump by 2 entries at a time from trace
                if (hasParallelOrthogonal)
                {
                    var parallelTraceIndex = (spectralIndex * parallelVal) + 1;
                    TraceVM perpTrace = well.Traces.ElementAt(parallelTraceIndex);
                    SmpXySeries perpSeries = this.GetChartSeries(perpTrace);
                    if (perpSeries == null)
                    {
                        continue;
                    }

                    var lastDataIndex = perpSeries.LastPlotDataIndex;
                    IEnumerable<Point> perpPointsToPlot = perpTrace.GetPoints().Where((point, index) =>
                    {
                        return index > lastDataIndex && !(index > newTimeIndex);
                    });

                    this.mZoomedGraphControl.PlotSeries(perpSeries, perpPointsToPlot, perpTrace.Name, true);
                    perpSeries.LastPlotDataIndex = newTimeIndex;
                }
            }

            this.PlotReducedDataTrace(well);
            this.PlotIndicatorTrace(well);
        }

        /// <summary>
        /// Event handler for graph option clicked.
        /// </summary>
        /// <param name="sender"> Sender which called event. </param>
        /// <param name="e"> Event data for window. </param>
        private void buttonOptionsOnClick(object sender, RoutedEventArgs e)
        {
            // Pre popullate the y-axis values
            this.mZoomControlViewModel.GraphOptionsViewModel.MinimumYValue = this.mZoomControlViewModel.MinYValueForRawOrReduced.ToString(CultureInfo.CurrentCulture);
            this.mZoomControlViewModel.GraphOptionsViewModel.MaximumYValue = this.mZoomControlViewModel.MaxYValueForRawOrReduced.ToString(CultureInfo.CurrentCulture);

            if (this.mZoomedGraphControl.ShowZoomWellOptionsDialog())
            {
                lock (this.mZoomedGraphControl.LockObject)
                {
                    this.mZoomControlViewModel.UpdateRangeAsPerGraphOptions();
                    this.checkBoxScaleToData.IsChecked = this.mZoomedGraphControl.IsScaleToData;

                    for (var index = 0; index < this.mSelectedWellList.Count; index++)
                    {
                        this.UpdateIndicatorTrace(this.mSelectedWellList[index] as GraphWellVM);
                    }
                }
            }
        }

        private void UpdateIndicatorTrace(GraphWellVM well)
        {
            foreach (var tracePointsPair in this.mZoomControlViewModel.GetTracesWithUpdatedPoints(well))
            {
                TraceVM trace = tracePointsPair.Key;
                Collection<Point> points = tracePointsPair.Value;

                SmpXySeries previousSeries = this.GetChartSeries(trace);
                var previousCount = trace.GetPointsCount();
                if (points.Count == previousCount)
                {
                    for (var index = 0; index < previousCount; index++)
                    {
                        this.mZoomedGraphControl.UpdatePointInSeries(previousSeries, index, points[index]);
                    }
                }
            }
        }

        private SmpXySeries GetChartSeries(TraceVM traceVm)
        {
            foreach (SmpXySeries series in this.mZoomedGraphControl.Series.ToArray())
            {
                if (series.IsSeriesFor(traceVm))
                {
                    return series;
                }
            }

            return null;
        }

        #region Zoomed Graph Window Initialization

        /// <summary>
        /// The function to initialize dynamic zoomed graph view.
        /// </summary>
        /// <param name="plateOrCuvetteSetSection"> PlateOrCuvetteSetSection for which zoomed graph window is opened. </param>
        private void InitializeZoomedGraphWindow(PlateOrCuvetteSetSection plateOrCuvetteSetSection)
        {
            PlateOrCuvetteSetSection sectionObject = plateOrCuvetteSetSection;
            this.buttonReduction.IsEnabled = sectionObject.IsSelectedSectionLocked;
            sectionObject.SubscribeToReadEvents(null, this.OnReadStopped);

            this.mZoomControlViewModel = sectionObject.OpenZoomWindow();
            var currentTimeIndex = sectionObject.MaxPointsReadInAllWells - 1;

            // set actual chart symbols for zoom because we didn't know how many chart traces will be enabled when dataviewmodel were created
            PlateCloneUI.SetChartSymbols(this.mZoomControlViewModel.SelectedWellList);
            this.InitializeGraph(this.mZoomControlViewModel.SelectedWellList, currentTimeIndex);

            this.SubscribeDataReadyEvent();

            if (this.mZoomControlViewModel.IsReducedDataDisplay)
            {
                this.mZoomedGraphControl.ShowReducedData();
                this.mZoomedGraphControl.DisplayHighlightedSection = false;
            }
            else
            {
                this.mZoomedGraphControl.ShowRawData();
                this.mZoomedGraphControl.DisplayHighlightedSection = true;
            }

            this.mZoomControlViewModel.GetRawAndReducedValues();
            this.Closing += this.ZoomedGraphWindow_Closing;
            this.Loaded += this.ZoomedGraphWindow_Loaded;

            this.ModifyWindow(SystemMenuMode.KeepSystemMenu);
            this.Owner = Application.Current.MainWindow;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            this.buttonShow.Content = this.mZoomControlViewModel.SetShowButtonContent();
        }

        /// <summary>
        /// Set the graph scale to data or scale to limit to the chart.
        /// </summary>
        /// <param name="isScaleToData"> flag to indicator graph scale to data or not. </param>
        private void SetGraphToScale(bool isScaleToData)
        {
            if (isScaleToData)
            {
                this.mZoomControlViewModel.GetMaxAndMinXAndYValueFromWells(out var maximumXValue, out var minimumXValue, out var maxYValue, out var minYValue);
                maximumXValue = maximumXValue == double.MaxValue ? (double)decimal.MinValue : maximumXValue;
                minimumXValue = minimumXValue == double.MinValue ? (double)decimal.MaxValue : minimumXValue;

                maximumXValue = (double)ZoomControlViewModel.RoundToNearestDecimalPlace(maximumXValue, false);
                minimumXValue = (double)ZoomControlViewModel.RoundToNearestDecimalPlace(minimumXValue, true);
                this.mZoomedGraphControl.ScaleToData(maximumXValue, minimumXValue, maxYValue, minYValue);
            }
            else
            {
                this.mZoomedGraphControl.ScaleToLimits(this.mZoomControlViewModel.MinYValueForRawOrReduced, this.mZoomControlViewModel.MaxYValueForRawOrReduced);

                // If reduced data is to be displayed, then fully reduced traces are updated. When zoom to limits is done, there are no reduced traces updated. Because of this, reduced traces are updated before returning even when scale to data is turned off
                if (this.mZoomControlViewModel.IsReducedDataDisplay)
                {
                    for (var index = 0; index < this.mSelectedWellList.Count; index++)
                    {
                        this.UpdateIndicatorTrace(this.mSelectedWellList[index] as GraphWellVM);
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for print button clicked.
        /// </summary>
        /// <param name="sender"> Sender for this event. </param>
        /// <param name="e"> Event data for window. </param>
        private void buttonPrintOnClick(object sender, RoutedEventArgs e)
        {
            if (PluginManager.PluginManager.GetLoadedPlugin<GALRARIX.SoftMaxProGxPInterface.ISoftMaxProGxP>(PluginManager.PluginManager.GxPPlugin).HasGxPMenu &&
                ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsDirty)
            {
                var message = string.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString("SaveDataFileBeforePrintMessage"));
                var messageTitle = ResourceHelper.GetString("SoftMaxPro");
                ApplicationController.ApplicationController.DocumentController.User.NotifyOrConfirm(new NotificationParameters(messageTitle, message, ConfirmationOption.Ok));
                return;
            }

            this.printUtility = new PrintUtility();
            this.printUtility.Print(this);
        }

        /// <summary>
        /// The event handler for reduction button clicked.
        /// </summary>
        /// <param name="sender"> Sender for this event.</param>
        /// <param name="e"> Event callback for button clicked.</param>
        private void buttonReductionOnClick(object sender, RoutedEventArgs e)
        {
            ReductionViewModel reductionViewModel = this.mZoomControlViewModel.GetReductionViewModel();

            var measurementInfo = this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection.CurrentReaderSettings;
            ReductionDialog reductionDialog = new (reductionViewModel);
            reductionDialog.ShowDialog();
            reductionDialog.Dispose();

            if (reductionViewModel.IsOkClicked)
            {
                lock (this.mZoomedGraphControl.LockObject)
                {
                    this.mZoomControlViewModel.SetReductionSettings(reductionViewModel);
                    this.mZoomedGraphControl.Chart.Series.Clear();

                    if (this.mZoomControlViewModel.IsReducedDataDisplay)
                    {
                        this.SetDisplayHighlightedSectionForRawData();
                    }
                    else
                    {
                        this.mZoomedGraphControl.DisplayHighlightedSection = true;
                    }

                    this.SetZoomedGraphScaleLimits(this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection);
                    var currentTimeIndex = this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection.MaxPointsReadInAllWells - 1;
                    if (this.mZoomControlViewModel.ZoomPlateOrCuvetteSetSection != null)
                    {
                        this.InitializeGraph(this.mZoomControlViewModel.SelectedWellList, currentTimeIndex);
                    }

                    this.mZoomedGraphControl.SetAxisYRange(this.mZoomControlViewModel.MinYValueForRawOrReduced, this.mZoomControlViewModel.MaxYValueForRawOrReduced);
                    this.mZoomedGraphControl.SetAxisXRange(this.mZoomControlViewModel.MinXValue, this.mZoomControlViewModel.MaxXValue);
                    this.mZoomedGraphControl.SetAxisLabels(this.mZoomControlViewModel.MeasurementInfo.MeasurementVariableLabel, this.mZoomControlViewModel.GetMeasurementLabelDependingOnDisplayMode());
                    for (var index = 0; index < this.mSelectedWellList.Count; index++)
                    {
                        this.UpdateIndicatorTrace(this.mSelectedWellList[index] as GraphWellVM);
                    }

                    this.SetGraphToScale(this.IsScaleToData);
                }
            }
        }

        /// <summary>
        /// The function to set minYWaveLengthRange , maxYWaveLengthRange, minXValue and maxXValues for zoomed graph.
        /// </summary>
        /// <param name="plateOrCuvetteSetSection"> Section for which zoomed graph is opened.</param>
        private void SetZoomedGraphScaleLimits(PlateOrCuvetteSetSection plateOrCuvetteSetSection)
        {
            this.mZoomedGraphControl.HighlightRangeXMin = plateOrCuvetteSetSection.ReductionSettings.LagTimeOrStartWavelength;
            this.mZoomedGraphControl.HighlightRangeXMax = plateOrCuvetteSetSection.ReductionSettings.EndTimeOrEndWavelength;
            this.mZoomedGraphControl.HighlightRangeYMin = plateOrCuvetteSetSection.ReductionSettings.MinMeasurement;
            this.mZoomedGraphControl.HighlightRangeYMax = plateOrCuvetteSetSection.ReductionSettings.MaxMeasurement;
        }

        /// <summary>
        /// Event handler for show button clicked.
        /// </summary>
        /// <param name="sender"> Sender for this event. </param>
        /// <param name="e"> Event data for window. </param>
        private void buttonShowOnClick(object sender, RoutedEventArgs e)
        {
            if (this.mZoomControlViewModel.IsReducedDataDisplay)
            {
                this.mZoomedGraphControl.ShowRawData();
                this.mZoomedGraphControl.DisplayHighlightedSection = true;
                this.mZoomControlViewModel.IsReducedDataDisplay = false;
            }
            else
            {
                this.mZoomedGraphControl.ShowReducedData();
                this.SetDisplayHighlightedSectionForRawData();
                this.mZoomControlViewModel.IsReducedDataDisplay = true;
            }

            this.buttonShow.Content = this.mZoomControlViewModel.SetShowButtonContent();
            this.mZoomedGraphControl.SetAxisLabels(
                this.mZoomControlViewModel.MeasurementInfo.MeasurementVariableLabel,
                this.mZoomControlViewModel.GetMeasurementLabelDependingOnDisplayMode());
            this.mZoomControlViewModel.UpdateLegend();
            this.SetGraphToScale(this.IsScaleToData);
        }

        private void SetDisplayHighlightedSectionForRawData()
        {
            if (this.mZoomControlViewModel.SelectedCustomWavelengthCombinationHasMultipleWavelengths() ||
                this.mZoomControlViewModel.SelectedWavelengthCombinationHasMultipleWavelengths())
            {
                this.mZoomedGraphControl.DisplayHighlightedSection = false;
            }
            else
            {
                this.mZoomedGraphControl.DisplayHighlightedSection = true;
            }
        }

        /// <summary>
        /// Dispose the current object. Used for IDisposable.
        /// </summary>
        public override void Dispose()
        {
            this.Dispose(true);
            base.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose the current object. Used for IDisposable.
        /// </summary>
        /// <param name="disposing"> The flag to specify if the resources should be disposed or not.</param>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    ApplicationController.ApplicationController.DocumentController.ReadController.DataReady -= this.OnDataReady;
                    this.Closing -= this.ZoomedGraphWindow_Closing;
                    this.Loaded -= this.ZoomedGraphWindow_Loaded;
                }
            }

            this.disposed = true;
        }

        /// <summary>
        /// Gets the framework elements for printing.
        /// </summary>
        /// <returns> The Framework element. </returns>
        public FrameworkElement GetFrameworkElementForPrinting()
        {
            return this.dockPanel;
        }

        /// <summary>
        /// Returns the bitmaps for printing.
        /// </summary>
        /// <param name="scaleX"> The scale value for X-axis. </param>
        /// <param name="scaleY"> The scale value for Y-axis. </param>
        /// <param name="pageBreakCandidates"> The break candidates. </param>
        /// <returns> The snapshots for other bitmaps. </returns>
        public IEnumerable<SnapshotBitmap> GetOtherBitmapsForPrinting(double scaleX, double scaleY, out double[] pageBreakCandidates)
        {
            pageBreakCandidates = null;
            var result = new Collection<SnapshotBitmap>();

            var graphImage = this.mZoomedGraphControl.Image;
            Rect graphSourceSnapshot = new (
                0,
                0,
                graphImage.Width / scaleX,
                graphImage.Height / scaleY);

            var graphImageSource = PrintUtility.GetGraphImageSource(graphImage, graphSourceSnapshot);

            result.Add(new SnapshotBitmap { SourceBitmap = graphImageSource, Position = graphSourceSnapshot });
            return result;
        }

        /// <summary>
        /// Gets the page break rows for printing.
        /// </summary>
        /// <returns> The page break row values. </returns>
        public virtual double[] GetPageBreakRowCandidatesForPrinting()
        {
            return null;
        }

        /// <summary>
        ///  Gets the graph type constant used.
        /// </summary>
        public string PrintItemName
        {
            get { return "Graph"; }
        }

        /// <summary>
        /// Creates the print elements.
        /// </summary>
        public void CreatePrintElements()
        {
            if (this.PrintElementCreatedEvent != null)
            {
                this.PrintElementCreatedEvent(this, new PrintElementCreatedEventArgs { ElementName = "Zoomed Graph" });
            }

            List<PrintElement> printElements = new ()
            {
                new PrintElement
                {
                    Source = this,
                    InsertPageBreakBeforeSection = false
                }
            };

            if (AllPrintElementsCreatedEvent != null)
            {
                AllPrintElementsCreatedEvent(
                    this, 
                    new AllPrintElementsCreatedEventArgs { PrintElements = printElements });
            }
        }

        /// <summary>
        /// The event that fires when a single print element has been created.
        /// </summary>
        public event PrintElementCreatedEventHandler PrintElementCreatedEvent;

        /// <summary>
        /// The event that fires when all print elements have been created.
        /// </summary>
        public event EventHandler<AllPrintElementsCreatedEventArgs> AllPrintElementsCreatedEvent;
        #endregion

        /// <summary>
        /// Gets the user name who printed the current
        /// plate plate control.
        /// </summary>
        public string UserDetails
        {
            get
            {
                var securityPlugin = PluginManager.PluginManager.GetLoadedPlugin<GALRARIX.SoftMaxProGxPInterface.ISoftMaxProGxP>(PluginManager.PluginManager.GxPPlugin);
                var user = securityPlugin.GetLoggedInUser(securityPlugin.GetSessionId());
                if (user != GALRARIX.SoftMaxProGxPInterface.User.NOT_LOGGED_IN)
                {
                    return string.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString("PrintedBy"), user.GetUserName());
                }

                return string.Empty;
            }
        }
    }
}
