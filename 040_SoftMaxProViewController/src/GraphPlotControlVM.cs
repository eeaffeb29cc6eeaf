using System;
using System.Linq;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// ViewModel for GraphPlotControl which is used in graph section of datatable grid.
    /// </summary>
    public class GraphPlotControlVM : GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NotifyPropertyChanged, IGraphPlotControlVM
    {
        /// <summary>
        /// The section must be non-null: every getter and refresh step reads it, and the
        /// constructor stores it without a check.
        /// </summary>
        private GraphSection mGraphsection;

        /// <summary>
        /// Event for when the data for the VM is updated.
        /// </summary>
        public event EventHandler DataUpdated;
        /// <summary>
        /// Gets or sets the MinXValue.
        /// </summary>
        public double MinXValue { get; set; }
        /// <summary>
        /// Gets or sets the MaxXValue.
        /// </summary>
        public double MaxXValue { get; set; }
        /// <summary>
        /// Gets or sets the MinYValue.
        /// </summary>
        public double MinYValue { get; set; }
        /// <summary>
        /// Gets or sets the MaxYValue.
        /// </summary>
        public double MaxYValue { get; set; }
        /// <summary>
        /// Gets or sets the MinimumXValue considering all the plot data.
        /// </summary>
        public double MinLogXValue { get; set; }
        /// <summary>
        /// Gets or sets the MaximumXValue considering all the plot data.
        /// </summary>
        public double MaxLogXValue { get; set; }
        /// <summary>
        /// Gets or sets the MinimumYValue considering all the plot data.
        /// </summary>
        public double MinLogYValue { get; set; }
        /// <summary>
        /// Gets or sets the MaximumYValue considering all the plot data.
        /// </summary>
        public double MaxLogYValue { get; set; }
        /// <summary>
        /// Default legend has empty text and a grey brush until a caller assigns another one.
        /// </summary>
        private GraphLegendVM mLegend = new GraphLegendVM(string.Empty, new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(100, 100, 100)));

        /// <summary>
        /// Prepares viewModel for GraphPlotControl which is used in plate section of datatable grid.
        /// </summary>
        /// <param name="graphSection">graph section from which view model is built</param>
        public GraphPlotControlVM(GraphSection graphSection)
        {
            mGraphsection = graphSection;
        }

        /// <summary>
        /// Returns title display name for graph.
        /// </summary>
        public string GraphTitle
        {
            get
            {
                return mGraphsection.GraphTitle;
            }
        }

        /// <summary>
        /// Get the graph plot options.
        /// </summary>
        public IGraphOptions GraphPlotOptions
        {
            get
            {
                return mGraphsection.GraphOptions;
            }
        }

        /// <summary>
        /// Represents the Legend
        /// </summary>
        public GraphLegendVM Legend
        {
            get { return mLegend; }
            set
            {
                mLegend = value;
                // The literal must match the property name, or bindings on Legend will not
                // refresh.
                OnPropertyChanged("Legend");
            }
        }

        /// <summary>
        /// Gets the Domain Graph plots
        /// </summary>
        public System.Collections.Generic.IEnumerable<IGraphPlotVM> Plots
        {
            get
            {
                return mGraphsection.Plots;
            }
        }

        /// <summary>
        /// Gets the graph type to define the style of x-axis labels.
        /// </summary>
        public DocumentModelWrapper.GraphType GraphType
        {
            get
            {
                // If the plots do not all share one type, including when there are no plots, the
                // getter falls back to ScatterPlot. Reading it then also writes ScatterPlot into
                // the section's SelectedGraphType.
                var uniquePlotTypes = Plots.Select(t => t.SelectedGraphType).GroupBy(x => x).ToList();
                if (uniquePlotTypes.Count() == 1)
                {
                    return Plots.Select(t => t.SelectedGraphType).First();
                }
                else
                {
                    mGraphsection.SelectedGraphType = DocumentModelWrapper.GraphType.ScatterPlot;
                    return DocumentModelWrapper.GraphType.ScatterPlot;
                }
            }
        }

        /// <summary>
        /// Gets lower limit for the x axis of the graph.
        /// </summary>
        public double XAxisRangeMin
        {
            get
            {
                double xMin;
                if (GraphPlotOptions.AutoscaleXAxis)
                {
                    if (GraphPlotOptions.XAxisScaleProperty == AxisScale.Linear)
                    {
                        double linearMinX;
                        double linearMaxX;
                        // Autoscaled linear axes take their endpoints from the data range. The max
                        // getter repeats the same calculation, so both ends always come from one
                        // call with the same inputs.
                        GraphOptions.CalculateLinearScaleEndpoints(MinXValue, MaxXValue, out linearMinX, out linearMaxX);
                        xMin = linearMinX;
                    }
                    else
                    {
                        // Log autoscale uses the log-specific data range as it is. The log clamp
                        // below is applied afterwards.
                        xMin = MinLogXValue;
                    }
                }
                else
                {
                    // Manual limits are parsed with the current culture, which matches how
                    // SetNewDataRangeToGraphOptions writes them back. A non-numeric option string
                    // makes double.Parse throw.
                    xMin = double.Parse(GraphPlotOptions.MinimumXValue, System.Globalization.CultureInfo.CurrentCulture);
                }

                // The log clamp applies to both autoscaled and manually entered limits.
                if(GraphPlotOptions.XAxisScaleProperty==AxisScale.Log)
                {
                    xMin = GraphOptions.GetMinRangeForLogarithmicAxisType(xMin);
                }

                return xMin;
            }
        }

        /// <summary>
        /// Gets max limit for the x axis of the graph.
        /// </summary>
        public double XAxisRangeMax
        {
            get
            {
                double xMax;
                if (GraphPlotOptions.AutoscaleXAxis)
                {
                    if (GraphPlotOptions.XAxisScaleProperty == AxisScale.Linear)
                    {
                        double linearMinX;
                        double linearMaxX;
                        GraphOptions.CalculateLinearScaleEndpoints(MinXValue, MaxXValue, out linearMinX, out linearMaxX);
                        xMax = linearMaxX;
                    }
                    else
                    {
                        xMax = MaxLogXValue;
                    }
                }
                else
                {
                    xMax = double.Parse(GraphPlotOptions.MaximumXValue, System.Globalization.CultureInfo.CurrentCulture);
                }

                if (GraphPlotOptions.XAxisScaleProperty == AxisScale.Log)
                {
                    xMax = GraphOptions.GetMaxRangeForLogarithmicAxisType(xMax);
                }

                return xMax;
            }
        }

        /// <summary>
        /// Widens a Y range so error-trace points fit inside it. The running min and max carry
        /// across all traces, so the result covers every error point. With no error traces the
        /// outputs equal the inputs. Example: data 2..8 with error points at 1.5 and 9 gives
        /// 1.5..9.
        /// </summary>
        private void GetYDataRangeFromErrorPlots(double minYValue, double maxYValue, out double yMin, out double yMax)
        {
            var yMinTemp = minYValue;
            var yMaxTemp = maxYValue;
            yMin = minYValue;
            yMax = maxYValue;

            foreach (var domainPlotVM in Plots)
            {
                foreach (var errorTrace in domainPlotVM.ErrorTraces)
                {
                    var points = errorTrace.GetPoints();

                    int numberOfPoints = points.Count();

                    for (int i = 0; i < numberOfPoints; ++i)
                    {
                        yMinTemp = Math.Min(yMinTemp, points.ElementAt(i).Y);
                        yMaxTemp = Math.Max(yMaxTemp, points.ElementAt(i).Y);
                    }
                    yMin = yMinTemp;
                    yMax = yMaxTemp;
                }
            }
        }

        /// <summary>
        /// Gets lower limit for y axis of the graph.
        /// </summary>
        public double YAxisRangeMin
        {
            get
            {
                double yMin;
                if (GraphPlotOptions.AutoscaleYAxis)
                {
                    if (GraphPlotOptions.YAxisScaleProperty == AxisScale.Linear)
                    {
                        double linearMinY;
                        double linearMaxY;
                        double adjustedMinYValue;
                        double adjustedMaxYValue;

                        // Only linear autoscale includes error traces. The log branch uses
                        // MinLogYValue without them.
                        GetYDataRangeFromErrorPlots(MinYValue, MaxYValue, out adjustedMinYValue, out adjustedMaxYValue);

                        GraphOptions.CalculateLinearScaleEndpoints(adjustedMinYValue, adjustedMaxYValue, out linearMinY, out linearMaxY);
                        yMin = linearMinY;
                    }
                    else
                    {
                        yMin = MinLogYValue;
                    }
                }
                else
                {
                    yMin = double.Parse(GraphPlotOptions.MinimumYValue, System.Globalization.CultureInfo.CurrentCulture);
                }

                if (GraphPlotOptions.YAxisScaleProperty == AxisScale.Log)
                {
                    yMin = GraphOptions.GetMinRangeForLogarithmicAxisType(yMin);
                }

                return yMin;
            }
        }

        /// <summary>
        /// Gets max limit for y axis of the graph
        /// </summary>
        public double YAxisRangeMax
        {
            get
            {
                double yMax;
                if (GraphPlotOptions.AutoscaleYAxis)
                {
                    if (GraphPlotOptions.YAxisScaleProperty == AxisScale.Linear)
                    {
                        double linearMinY;
                        double linearMaxY; 
                        double adjustedMinYValue;
                        double adjustedMaxYValue;

                        GetYDataRangeFromErrorPlots(MinYValue, MaxYValue, out adjustedMinYValue, out adjustedMaxYValue);

                        GraphOptions.CalculateLinearScaleEndpoints(adjustedMinYValue, adjustedMaxYValue, out linearMinY, out linearMaxY);
                        yMax = linearMaxY;
                    }
                    else
                    {
                        yMax = MaxLogYValue;
                    }
                }
                else
                {
                    yMax = double.Parse(GraphPlotOptions.MaximumYValue, System.Globalization.CultureInfo.CurrentCulture);
                }
                if (GraphPlotOptions.YAxisScaleProperty == AxisScale.Log)
                {
                    yMax = GraphOptions.GetMaxRangeForLogarithmicAxisType(yMax);
                }

                return yMax;
            }
        }

        /// <summary>
        /// Fill the plot trace vms with data and set the adequate data operation settings for the graphs during graph creation time as well as autoscaling.
        /// </summary>
        /// <param name="isResetDataRangeInGraphOptions"> Indicates wheather or not autoscaling should be performed on the graph using the vm data</param>
        public void RefreshPlotTraceVMs(bool isResetDataRangeInGraphOptions) 
        {
            FillPlotsWithDataAndSetDataRanges();
            CorrectMinAndMaxValues();
            if (isResetDataRangeInGraphOptions)
            {
                SetNewDataRangeToGraphOptions();
            }
            RaiseDataUpdated();
        }

        /// <summary>
        /// Fills the plot vms with data.
        /// </summary>
        private void FillPlotsWithDataAndSetDataRanges() 
        {
            // Mins start at double.MaxValue and maxes at double.MinValue, so the first plot's
            // values always replace them. With no plots they stay as sentinels until
            // CorrectMinAndMaxValues replaces them.
            MaxXValue = double.MinValue;
            MinXValue = double.MaxValue;
            MaxYValue = double.MinValue;
            MinYValue = double.MaxValue;

            MaxLogXValue = double.MinValue;
            MinLogXValue = double.MaxValue;
            MaxLogYValue = double.MinValue;
            MinLogYValue = double.MaxValue;

            for (int i = 0; i < mGraphsection.Plots.Count(); ++i)
            {
                // Each plot's axis-type flags are set from the current Y scale before its trace is
                // filled and its ranges are read.
                mGraphsection.Plots.ElementAt(i).YLinearNumericAxisType = (GraphPlotOptions.YAxisScaleProperty == AxisScale.Linear);
                mGraphsection.Plots.ElementAt(i).YLogNumericAxisType = (GraphPlotOptions.YAxisScaleProperty == AxisScale.Log);

                mGraphsection.Plots.ElementAt(i).FillInDataTrace();

                double higherXValue, higherYValue;
                double lowerXValue, lowerYValue;
                // The out arguments come higher-before-lower, X then Y. Swapping them would invert
                // the ranges.
                mGraphsection.Plots.ElementAt(i).GetPlotDataRange(out higherXValue, out lowerXValue, out higherYValue, out lowerYValue);


                double higherXValueForLog, higherYValueForLog;
                double lowerXValueForLog, lowerYValueForLog;
                mGraphsection.Plots.ElementAt(i).GetPlotDataRangeForLog(out higherXValueForLog, out lowerXValueForLog, out higherYValueForLog, out lowerYValueForLog);

                MinXValue = Math.Min(MinXValue, lowerXValue);
                MaxXValue = Math.Max(MaxXValue, higherXValue);
                MinYValue = Math.Min(MinYValue, lowerYValue);
                MaxYValue = Math.Max(MaxYValue, higherYValue);

                MinLogXValue = Math.Min(MinLogXValue, lowerXValueForLog);
                MaxLogXValue = Math.Max(MaxLogXValue, higherXValueForLog);
                MinLogYValue = Math.Min(MinLogYValue, lowerYValueForLog);
                MaxLogYValue = Math.Max(MaxLogYValue, higherYValueForLog);
            }
        }

        /// <summary>
        /// Sets new data range to graph options.
        /// </summary>
        private void SetNewDataRangeToGraphOptions()
        {
            GraphPlotOptions.MinimumXValue = XAxisRangeMin.ToString(System.Globalization.CultureInfo.CurrentCulture);
            GraphPlotOptions.MaximumXValue = XAxisRangeMax.ToString(System.Globalization.CultureInfo.CurrentCulture);

            GraphPlotOptions.MinimumYValue = YAxisRangeMin.ToString(System.Globalization.CultureInfo.CurrentCulture);
            GraphPlotOptions.MaximumYValue = YAxisRangeMax.ToString(System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Corrects MinVaue and MaxValue, since these are default values.
        /// </summary>
        private void CorrectMinAndMaxValues()
        {
            // Untouched sentinels mean no data. Linear axes then default to 0..1 and log axes to
            // 0.1..1, keeping the log start above zero.
            MinXValue = MinXValue == double.MaxValue ? 0 : MinXValue;
            MaxXValue = MaxXValue == double.MinValue ? 1 : MaxXValue;
            MinYValue = MinYValue == double.MaxValue ? 0 : MinYValue;
            MaxYValue = MaxYValue == double.MinValue ? 1 : MaxYValue;

            MinLogXValue = MinLogXValue == double.MaxValue ? 0.1 : MinLogXValue;
            MaxLogXValue = MaxLogXValue == double.MinValue ? 1 : MaxLogXValue;
            MinLogYValue = MinLogYValue == double.MaxValue ? 0.1 : MinLogYValue;
            MaxLogYValue = MaxLogYValue == double.MinValue ? 1 : MaxLogYValue;

            // A zero-width range is widened by 1. For example, all X values at 5 give 5..6.
            if (MinXValue == MaxXValue)
            {
                MaxXValue = MaxXValue + 1;
            }

            if (MinYValue == MaxYValue)
            {
                MaxYValue = MaxYValue + 1;
            }

            if (MaxLogXValue == MinLogXValue)
            {
                MaxLogXValue = MaxLogXValue + 1;
            }

            if (MinLogYValue == MaxLogYValue)
            {
                MaxLogYValue = MaxLogYValue + 1;
            }

            // A span still under 1e-11 has its max raised to the next integer. Example:
            // 0.5..0.5000000000001 becomes 0.5..1. A max that is already an integer stays
            // unchanged.
            if (MaxXValue - MinXValue < 1e-11)
            {
                MaxXValue = Math.Ceiling(MaxXValue);
            }

            if (MaxYValue - MinYValue < 1e-11)
            {
                MaxYValue = Math.Ceiling(MaxYValue);
            }

            if (MaxLogXValue - MinLogXValue < 1e-11)
            {
                MaxLogXValue = Math.Ceiling(MaxLogXValue);
            }
            if (MaxLogYValue - MinLogYValue < 1e-11)
            {
                MaxLogYValue = Math.Ceiling(MaxLogYValue);
            }
        }

        /// <summary>
        /// Raise data updated event so subskribers can update their measurements if needed.
        /// </summary>
        public void RaiseDataUpdated()
        {
            // Handlers receive null EventArgs, so they must not dereference e.
            if (DataUpdated != null)
            {
                DataUpdated(this, null);
            }
        }

        /// <summary>
        /// Start editing graph options foe current or selected graph section.
        /// </summary>
        public GraphOptions EditGraphAppearance
        {
            get
            {
                return mGraphsection.EditAppearance();
            }
        }

        /// <summary>
        /// Commit to documentModel graph appearance edits.
        /// </summary>
        /// <param name="graphOptions"></param>
        public void CommitAppearanceEditedGraphSection(GraphOptions graphOptions)
        {
            mGraphsection.CommitAppearanceEditedGraphSection(graphOptions);
        }


        /// <summary>
        /// Returns a nice number according to the difference
        /// </summary>
        /// <param name="difference">The difference between the axis start and end point </param>
        /// <returns>Nice number according to difference</returns>
        public double RoundToNearestScale(double difference)
        {
            if (difference > 0 && difference <= 0.000005)
            {
                return 0.000001;
            }
            else if (difference > 0.000005 && difference <= 0.00005)
            {
                return 0.00001;
            }
            else if (difference > 0.00005 && difference <= 0.0005)
            {
                return 0.0001;
            }
            else if (difference > 0.0005 && difference <= 0.005)
            {
                return 0.001;
            }
            else if (difference > 0.005 && difference <= 0.05)
            {
                return 0.01;
            }
            else if (difference > 0.05 && difference <= 0.5)
            {
                return 0.2;
            }
            else if (difference > 0.5 && difference <= 1)
            {
                return 1;
            }
            else if (difference > 1 && difference <= 5)
            {
                return 5;
            }
            else if (difference > 5 && difference <= 10)
            {
                return 10;
            }
            else if (difference > 10 && difference <= 50)
            {
                return 50;
            }
            else if (difference > 50 && difference <= 100)
            {
                return 100;
            }
            else if (difference > 100 && difference <= 500)
            {
                return 500;
            }
            else if (difference > 500 && difference <= 1000)
            {
                return 1000;
            }
            else if (difference > 1000 && difference <= 5000)
            {
                return 5000;
            }
            else if (difference > 5000 && difference <= 10000)
            {
                return 10000;
            }
            else if (difference > 10000 && difference <= 50000)
            {
                return 50000;
            }

            else if (difference > 50000 && difference <= 100000)
            {
                return 100000;
            }
            else if (difference > 100000)
            {
                return 100000;
            }
            return 1;
        }

        /// <summary>
        /// update the Graph Option X and Y values
        /// </summary>
        public void UpdateGraphOptionsXAndYValues()
        {
            // Writes the current axis limits into the options without recollecting plot data, so
            // it reflects whatever ranges the last refresh left.
            GraphPlotOptions.MinimumXValue = XAxisRangeMin.ToString(System.Globalization.CultureInfo.CurrentCulture);
            GraphPlotOptions.MaximumXValue = XAxisRangeMax.ToString(System.Globalization.CultureInfo.CurrentCulture);

            GraphPlotOptions.MinimumYValue = YAxisRangeMin.ToString(System.Globalization.CultureInfo.CurrentCulture);
            GraphPlotOptions.MaximumYValue = YAxisRangeMax.ToString(System.Globalization.CultureInfo.CurrentCulture);
        }
    }
}
