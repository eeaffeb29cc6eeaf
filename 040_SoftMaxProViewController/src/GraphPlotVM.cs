/*
 * Presents one model plot to a WPF graph view. It turns the model's valid data points into a data
 * trace, with optional vertical error-bar traces, and samples the fitted curve and its confidence
 * and prediction bands into further traces. It also exposes fit results, weighting and legend text
 * as bindable properties. Most reads and writes pass straight through to the wrapped model plot,
 * which holds the fit model, weighting and results. Parameter settings for each custom curve fit
 * live in a two-level dictionary, keyed by curve fit id and then by parameter name, and are synced
 * both ways with the CurveFitParameter objects that are rebuilt on every fit change. After
 * Dispose, most model-backed getters return empty or default values and setters do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.Properties;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Implements IDataErrorInfo for plot name validation, ICurveFitParameterValue for the relative
    /// potency result row and IDisposable for releasing its trace and parameter objects;
    /// mParameterValidationLock keeps Validate from running while the FitModel or SelectedGraphType
    /// setters run.
    /// </summary>
    public sealed class GraphPlotVM : NotifyPropertyChanged, IDataErrorInfo, ICurveFitParameterValue, IDisposable, IGraphPlotVM
    {
        #region properties
        /// <summary>
        /// Trace of the measured points; Dispose sets it to null, so Trace returns null afterwards.
        /// </summary>
        private TraceVM mTrace = new TraceVM();
        /// <summary>
        /// Rebuilt at the end of every FillInDataTrace call from the current Y and X axis labels.
        /// </summary>
        public MeasurementInfo GraphMeasurementInfo { get; set; }
        public double MinXValue { get; set; }
        public double MaxXValue { get; set; }
        public double MinYValue { get; set; }
        public double MaxYValue { get; set; }
        public bool HasSandPvalues { get; set; }

        /// <summary>
        /// View state only, not written to the model plot; the setter raises a notification on
        /// every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsParameterTableExpanded
        {
            get
            {
                return mIsParameterTableExpanded;
            }
            set
            {
                mIsParameterTableExpanded = value;
                OnPropertyChanged("IsParameterTableExpanded");
            }
        }

        #endregion

        #region Fields
        /// <summary>
        /// Model plot wrapped by this view model; fit model, weighting and every result value are
        /// read from or written to it, and the reference never changes after construction.
        /// </summary>
        private readonly DocumentModelWrapper.Plot mPlot;
        /// <summary>
        /// Both axis view models are built over the same model plot, so axis edits act on that
        /// plot.
        /// </summary>
        private readonly AxisVM mXAxis;
        private readonly AxisVM mYAxis;
        /// <summary>
        /// Created once per instance and refilled in place by UpdateCurveFitParameters, so views
        /// bound to CurveFitParameters keep the same collection and receive Clear and Add
        /// notifications.
        /// </summary>
        private readonly ObservableCollection<CurveFitParameter> mCurveFitParameters;
        /// <summary>
        /// Y scale flags. Their setters keep at most one of them true, and AddYErrorTrace reads
        /// them to choose how the lower end of an error bar is computed.
        /// </summary>
        private bool mYLinearNumericAxisType;
        private bool mYLogNumericAxisType;
        /// <summary>
        /// Outer key is a curve fit id and inner key a parameter name; stays null until settings
        /// are copied, assigned or first written by UpdateParameterSettings.
        /// </summary>
        Dictionary<string, Dictionary<string, ParameterSettings>> mParameterSettingsDictionary;
        private bool mIsParameterTableExpanded;

        #endregion

        #region public methods

        /// <summary>
        /// Snapshot of one parameter's formula role, formula text and confidence interval flag,
        /// stored per curve fit id so these choices outlive the CurveFitParameter objects that are
        /// disposed and rebuilt.
        /// </summary>
        public class ParameterSettings
        {
            /// <summary>
            /// Copies the three values into a new object, so CopyParameterSettings gives the copied
            /// plot settings objects it can change without touching the source plot's.
            /// </summary>
            public ParameterSettings(ParameterSettings settings)
            {
                Role = settings.Role;
                Formula = settings.Formula;
                CalculateConfidenceInterval = settings.CalculateConfidenceInterval;
            }

            /// <summary>
            /// Builds view-side settings from the persisted form, taking the same three fields.
            /// </summary>
            public ParameterSettings(SoftMaxPro.DataPersistence.ParameterSettings settings)
            {
                Role = settings.Role;
                Formula = settings.Formula;
                CalculateConfidenceInterval = settings.CalculateConfidenceInterval;
            }

            public ParameterSettings(DocumentModelWrapper.ParameterFormulaRole role,
                                     string formula,
                                     bool calculateConfidenceInterval)
            {
                Set(role, formula, calculateConfidenceInterval);
            }

            /// <summary>
            /// Sets parameter settings
            /// </summary>
            /// <param name="role"></param>
            /// <param name="formula"></param>
            /// <param name="calculateConfidenceInterval"></param>
            public void Set(DocumentModelWrapper.ParameterFormulaRole role, string formula,
                            bool calculateConfidenceInterval)
            {
                Role = role;
                Formula = formula;
                CalculateConfidenceInterval = calculateConfidenceInterval;
            }

            public DocumentModelWrapper.ParameterFormulaRole Role { get; set; }
            public string Formula { get; set; }
            public bool CalculateConfidenceInterval { get; set; }
        }

        /// <summary>
        /// Assigning replaces the reference as given, with no copy or check; existing parameter
        /// objects keep their values until UpdateCurveFitParametersFromSettings or a rebuild reads
        /// the new dictionary.
        /// </summary>
        public Dictionary<string, Dictionary<string, ParameterSettings>> ParameterSettingsDictionary
        {
            get
            {
                return mParameterSettingsDictionary;
            }
            set
            {
                mParameterSettingsDictionary = value;
            }
        }

        public DocumentModelWrapper.Plot ModelPlot
        {
            get { return mPlot; }
        }

        /// <summary>
        /// Reads and writes the name stored on the model plot. The data and fit trace names embed
        /// it only when FillInDataTrace or FillInFitTrace runs again.
        /// </summary>
        public string Name
        {
            get { return IsDisposed ? string.Empty : ((DocumentModelWrapper.IModelable)mPlot).Name; }
            set
            {
                if (IsDisposed) return;

                ((DocumentModelWrapper.IModelable)mPlot).Name = value;
                OnPropertyChanged("Name");
            }
        }

        public DocumentModelWrapper.FitModel FitModel
        {
            get
            {
                // Casting 0 to the enum gives bindings a default fit model after Dispose instead
                // of touching the released plot.
                return IsDisposed ? (DocumentModelWrapper.FitModel)0 : mPlot.GetFitModel();
            }
            set
            {
                // Held so Validate cannot inspect CurveFitParameters while this setter disposes
                // and rebuilds them for the new model.
                lock (mParameterValidationLock)
                {
                    if (IsDisposed) return;

                    mPlot.SetFitModel(value);
                    // Parameter count and names depend on the fit model, so the collection is
                    // rebuilt right after the model changes; only CurveFitParameters is announced
                    // here.
                    UpdateCurveFitParameters();
                    OnPropertyChanged("CurveFitParameters");
                }
            }
        }


        private string _curveFitId;
        /// <summary>
        /// Id of the custom curve fit chosen for this plot. It is always stored here, but pushed to
        /// the model plot only while the fit model is FormulaFunction.
        /// </summary>
        public string CurveFitId
        {
            get { return _curveFitId; }
            set
            {
                // An equal value returns at once, which avoids disposing and recreating every
                // parameter object.
                if (CurveFitId == value)
                    return;
                _curveFitId = value;

                // With any other fit model the id is only remembered, ready for when the model
                // switches to FormulaFunction.
                if (_curveFitId != null && FitModel == DocumentModelWrapper.FitModel.FormulaFunction)
                    mPlot.SetFormulaFunctionName(_curveFitId);

                // Rebuilds in either case, so the parameter settings stored under the new id reach
                // the new parameter objects.
                UpdateCurveFitParameters();
                OnPropertyChanged(() => CurveFitId);
            }
        }

        private DocumentModelWrapper.GraphType _selectedGraphType;
        /// <summary>
        /// Kept only in this view model, not in the model plot; changing it also announces
        /// SymbolImage, whose glyph depends on it.
        /// </summary>
        public DocumentModelWrapper.GraphType SelectedGraphType
        {
            get
            {
                return IsDisposed ? (DocumentModelWrapper.GraphType)0 : _selectedGraphType;
            }
            set
            {
                lock (mParameterValidationLock)
                {
                    if (IsDisposed) return;

                    _selectedGraphType = value;
                    OnPropertyChanged("SelectedGraphType");
                    OnPropertyChanged("SymbolImage");
                }
            }
        }

        /// <summary>
        /// With graph type None the legend glyph is the data trace's symbol, and any other graph
        /// type draws a horizontal line. The WPF plot color is converted channel by channel to a
        /// System.Drawing color, and the symbol size is used for both width and height.
        /// </summary>
        public System.Drawing.Image SymbolImage
        {
            get
            {
                return ImageFactory.GetImage(_selectedGraphType == DocumentModelWrapper.GraphType.None ? this.Trace.SymbolName : GALRARIX.SoftMaxPro.CommonWpfLibrary.ChartSymbol.HorizontalLine, System.Drawing.Color.FromArgb(PlotColor.A, PlotColor.R, PlotColor.G, PlotColor.B), this.Trace.SymbolsSize, this.Trace.SymbolsSize);
            }
        }

        /// <summary>
        /// Custom formula text when the axis uses one, otherwise the string form of its selected
        /// source; both legend properties are built from this and YAxisSource.
        /// </summary>
        public string XAxisSource
        {
            get
            {
                if (XAxis.IsCustomFormula)
                {
                    return XAxis.CustomFormula;
                }
                return XAxis.SelectedValue.ToString();
            }
        }

        public string YAxisSource
        {
            get
            {
                if (YAxis.IsCustomFormula)
                {
                    return YAxis.CustomFormula;
                }
                return YAxis.SelectedValue.ToString();
            }
        }

        /// <summary>
        /// Image path chosen by GraphUtility for the current fit model, which after Dispose is the
        /// default value 0.
        /// </summary>
        public string FitEquationImagePath
        {
            get { return GraphUtility.GetFitEquationImage(FitModel); }
        }

        /// <summary>
        /// Plot color
        /// </summary>
        public Color PlotColor
        {
            // Color of the data trace. Setting it also recolors the fit trace and whichever
            // confidence and prediction band traces exist at that moment; error bar traces take
            // the color when AddYErrorTrace creates them.
            get { return mTrace.Color; }
            set
            {
                mTrace.Color = value;
                mCurveFitTrace.Color = value;
                if (this.mCurveFitCILowerTrace != null)
                    this.mCurveFitCILowerTrace.Color = value;
                if (this.mCurveFitCIUpperTrace != null)
                    this.mCurveFitCIUpperTrace.Color = value;
                if (this.mCurveFitPILowerTrace != null)
                    this.mCurveFitPILowerTrace.Color = value;
                if (this.mCurveFitPIUpperTrace != null)
                    this.mCurveFitPIUpperTrace.Color = value;
            }
        }

        /// <summary>
        /// XAxis
        /// </summary>
        public IAxisVm XAxis
        {
            get { return mXAxis; }
        }

        /// <summary>
        /// YAxis
        /// </summary>
        public IAxisVm YAxis
        {
            get { return mYAxis; }
        }

        /// <summary>
        /// Data
        /// </summary>
        public TraceVM Trace
        {
            get { return mTrace; }
        }

        private TraceVM mCurveFitTrace = new TraceVM();

        /// <summary>
        /// CurveFit
        /// </summary>
        public TraceVM FitTrace
        {
            get { return mCurveFitTrace; }
        }

        #region curve fit confidence and prediction traces

        /// <summary>
        /// The four band traces stay null until FillInFitTrace is first called for their kind, so
        /// PlotColor and any binding to these properties must allow null.
        /// </summary>
        private TraceVM mCurveFitCILowerTrace;
        public TraceVM FitCILowerTrace
        {
            get { return mCurveFitCILowerTrace; }
        }

        private TraceVM mCurveFitCIUpperTrace;
        public TraceVM FitCIUpperTrace
        {
            get { return mCurveFitCIUpperTrace; }
        }

        private TraceVM mCurveFitPILowerTrace;
        public TraceVM FitPILowerTrace
        {
            get { return mCurveFitPILowerTrace; }
        }

        private TraceVM mCurveFitPIUpperTrace;
        public TraceVM FitPIUpperTrace
        {
            get { return mCurveFitPIUpperTrace; }
        }

        public bool CalculateConfidenceBand
        {
            // False when no graph section was supplied; otherwise the section's own setting is
            // returned.
            get { return mGraphSection != null ? mGraphSection.GetCalculateConfidenceBand() : false; }
        }

        public bool CalculatePredictionBand
        {
            get { return mGraphSection != null ? mGraphSection.GetCalculatePredictionBand() : false; }
        }

        #endregion

        /// <summary>
        /// Error traces, when Y is an error then every point has associated trace to y+error point
        /// </summary>
        private readonly Collection<TraceVM> mErrorTraces = new Collection<TraceVM>();

        /// <summary>
        /// Group section which contains data for this plot, 
        /// normally it should be one for both X and Y but if they are not equal prefers
        /// section of X axis
        /// </summary>
        public GroupSection GroupSectionOfThePlot
        {
            // The X axis source's group wins whenever X has a data source, and Y is used only when
            // X has none; null when neither axis has a data source.
            get
            {
                GroupSection groupSection = null;
                if (XAxis.DataSource != null)
                {
                    groupSection = XAxis.DataSource.GroupSection;
                }
                else if (YAxis.DataSource != null)
                {
                    groupSection = YAxis.DataSource.GroupSection;
                }
                return groupSection;
            }
        }

        /// <summary>
        /// Counts points actually added to the data trace; NaN points skipped by FillInDataTrace do
        /// not count, so a plot whose points are all NaN reports false.
        /// </summary>
        public bool IsDataSourceAvailable
        {
            get { return (this.Trace.GetPointsCount() != 0); }
        }

        public string DataSourceGroupName
        {
            get
            {
                // Adds the experiment only when it differs from the plot's parent experiment:
                // group Std from experiment B on a plot of experiment A gives Std@B, and from
                // experiment A gives just Std.
                if (GroupSectionOfThePlot != null)
                {
                    string groupExperimentName = GroupSectionOfThePlot.ParentExperiment.Name;
                    if (groupExperimentName != mParentExperimentName)
                        return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}@{1}", GroupSectionOfThePlot.Name, groupExperimentName);
                    return GroupSectionOfThePlot.Name;
                }
                return string.Empty;
            }
        }

        public string LegendDataSourceInformation
        {
            get
            {
                // Joins group name, Y source and X source with the resource separators, skipping
                // the group and Y parts when they are empty, then wraps the result in the resource
                // prefix and suffix; an empty join yields an empty string rather than a bare
                // prefix and suffix.
                var dataSourceInformation = new System.Text.StringBuilder();
                if (DataSourceGroupName.Length > 0)
                {
                    dataSourceInformation.Append(DataSourceGroupName);
                    dataSourceInformation.Append(Resources.PlotLegendColonSeparator);
                }
                if (YAxisSource.Length > 0)
                {
                    dataSourceInformation.Append(YAxisSource);
                    dataSourceInformation.Append(Resources.PlotLegendDataSourceSeparator);
                }
                dataSourceInformation.Append(XAxisSource);
                string sourceInformation = dataSourceInformation.ToString();

                if (sourceInformation.Length == 0)
                    return string.Empty;

                var legendInformation = new System.Text.StringBuilder();
                legendInformation.Append(Resources.PlotLegendDataSourcePrefix);
                legendInformation.Append(sourceInformation);
                legendInformation.Append(Resources.PlotLegendDataSourceSuffix);

                return legendInformation.ToString();
            }
        }

        public string LegendWeightingInformation
        {
            get
            {
                // Weighting text appears only when both axes name a source.
                if (String.IsNullOrEmpty(YAxisSource) || String.IsNullOrEmpty(XAxisSource))
                    return  string.Empty;

                var legendInformation = new System.Text.StringBuilder();
                legendInformation.Append(Resources.PlotLegendWeightingPrefix);
                legendInformation.Append(Weighting);

                return legendInformation.ToString();
            }
        }

        /// <summary>
        /// The weight formula when formula weighting is on, otherwise the localized Fixed label.
        /// </summary>
        public string Weighting
        {
            get
            {
                if (IsWeightingFormula)
                    return WeightingFormula;

                return Resources.Fixed;
            }
        }

        public string RSquareValue
        {
            get
            {
                if (IsDisposed) return string.Empty;

                // Squared correlation coefficient of the current fit as the model plot reports it,
                // formatted by NumericFormatter.
                double rSquared = mPlot.GetCorrCoeffSqd();
                return NumericFormatter.FormatNumber(rSquared);
            }
        }

        /// <summary>
        /// Is weighting formula, instead of Fixed weighting
        /// </summary>
        public bool IsWeightingFormula
        {
            // Reads and writes the weighting switch on the model plot; the formula text itself is
            // held separately through WeightingFormula.
            get { return IsDisposed ? false : ModelPlot.GetUseWeighting(); }
            set
            {
                if (IsDisposed) return;

                ModelPlot.SetUseWeighting(value);
                OnPropertyChanged("IsWeightingFormula");
            }
        }

        /// <summary>
        /// Formula string for weighting data points
        /// </summary>
        public string WeightingFormula
        {
            get
            {
                return IsDisposed ? string.Empty : ModelPlot.GetWeightFormula();
            }
            set
            {
                if (IsDisposed) return;

                ModelPlot.SetWeightFormula(value);
                OnPropertyChanged("WeightingFormula");
            }
        }

        public bool WeightsAreInverseVariances
        {
            // Unlike the other weighting setters, this one raises no change notification.
            get { return IsDisposed ? false : ModelPlot.WeightsAreInverseVariances(); }
            set
            {
                if (IsDisposed) return;

                ModelPlot.SetWeightsAreInverseVariances(value);
            }
        }

        internal bool IsWeightedWithInverseVariances()
        {
            // The inverse-variance flag counts only while formula weighting is on.
            return IsWeightingFormula && WeightsAreInverseVariances;
        }

        /// <summary>
        /// CurveFit parameters that define fit function
        /// </summary>
        public ObservableCollection<CurveFitParameter> CurveFitParameters
        {
            get { return mCurveFitParameters; }
        }

        public bool IsDependenceProgressBarVisible
        {
            // Shown only when the model plot computes parameter independence and also reports a
            // good fit.
            get { return IsDisposed ? false : ModelPlot.GetCalculateParameterIndependence() && mPlot.FitIsGood(); }
        }

        /// <summary>
        /// identifies the plot as linear numeric YAxis
        /// </summary>
        public bool YLinearNumericAxisType
        {
            // Setting this true clears YLogNumericAxisType; setting it false leaves the other flag
            // alone, so both can be false. The mutual calls stop after one step because the nested
            // call assigns false.
            get { return mYLinearNumericAxisType; }
            set
            {
                mYLinearNumericAxisType = value;
                if (mYLinearNumericAxisType)
                {
                    YLogNumericAxisType = false;
                }
                OnPropertyChanged("YLinearNumericAxisType");
            }
        }

        /// <summary>
        /// identifies the plot as Logarithmic numeric YAxis
        /// </summary>
        public bool YLogNumericAxisType
        {
            // Mirror of YLinearNumericAxisType: true here clears the linear flag, and false
            // changes nothing else.
            get { return mYLogNumericAxisType; }
            set
            {
                mYLogNumericAxisType = value;
                if (mYLogNumericAxisType)
                {
                    YLinearNumericAxisType = false;
                }
                OnPropertyChanged("YLogNumericAxisType");
            }
        }

        private readonly Collection<ErrorTraceInfo> mTraceInfo = new Collection<ErrorTraceInfo>();
        /// <summary>
        /// Gets the Error TraceVM Info.
        /// </summary>
        public Collection<ErrorTraceInfo> ErrorTraceInfo
        {
            // One entry per data point that has an error value, used to show the point and its
            // error when the user clicks it; rebuilt by FillInDataTrace.
            get { return mTraceInfo; }
        }
        #endregion

        #region IsPlotNameAlreadyExist
        /// <summary>
        /// Duplicate check used by ValidateName; the default delegate reports no name as taken, so
        /// an owner must replace it to get duplicate detection.
        /// </summary>
        public IsNameAlreadyExist IsPlotNameAlreadyExist = new IsNameAlreadyExist(name=>false);
        #endregion
        #region Constructors
        /// <summary>
        /// The parent experiment name is later compared with the data group's experiment in
        /// DataSourceGroupName; the graph section is optional.
        /// </summary>
        public GraphPlotVM(DocumentModelWrapper.Plot plot, string parentExperimentName, GraphSection graphSection = null)
        {
            IsDisposed = false;

            mPlot = plot;
            mParentExperimentName = parentExperimentName;
            mXAxis = new AxisVM(mPlot, AxisType.X);
            mYAxis = new AxisVM(mPlot, AxisType.Y);
            // The setter passes straight through to ModelPlot, so this writes an empty weight
            // formula into the model plot.
            WeightingFormula = string.Empty;
            mCurveFitParameters = new ObservableCollection<CurveFitParameter>();
            mTrace.ShowSymbols = true;
            mCurveFitTrace.ShowSymbols = false;
            // Linear Y scale is the starting assumption, which decides how error bar lower ends
            // are computed until a caller sets the log flag.
            YLinearNumericAxisType = true;
            YLogNumericAxisType = false;

            // Needs each axis that does not use a custom formula to have a data source, because
            // the trace name reads its column name. The graph section is assigned afterwards;
            // FillInDataTrace does not use it.
            FillInDataTrace();
            mGraphSection = graphSection;
        }

        /// <summary>
        /// Builds a view model for a different model plot that takes over another plot's axis
        /// choices, weighting formula, symbol visibility, Y scale and graph type; the parameter
        /// collection stays empty until FitModel or CurveFitId is set.
        /// </summary>
        public GraphPlotVM(DocumentModelWrapper.Plot plot, GraphPlotVM other)
        {
            IsDisposed = false;

            mPlot = plot;
            mParentExperimentName = other.mParentExperimentName;
            mXAxis = new AxisVM(mPlot, other.mXAxis);
            mYAxis = new AxisVM(mPlot, other.mYAxis);
            // Writes the other plot's formula text into the new model plot through the
            // pass-through setter.
            WeightingFormula = other.WeightingFormula;
            mCurveFitParameters = new ObservableCollection<CurveFitParameter>();
            mTrace.ShowSymbols = other.mTrace.ShowSymbols;
            mCurveFitTrace.ShowSymbols = other.mCurveFitTrace.ShowSymbols;
            YLinearNumericAxisType = other.YLinearNumericAxisType;
            YLogNumericAxisType = other.YLogNumericAxisType;
            SelectedGraphType = other.SelectedGraphType;

            FillInDataTrace();
            mGraphSection = other.mGraphSection;
            // Deep-copies the settings dictionary, so later edits on this plot do not change the
            // source plot's settings.
            CopyParameterSettings(other);
        }

        #endregion

        #region object methods
        /// <summary>
        /// the method fills in trace objects with numeric data
        /// </summary>
        public void FillInDataTrace()
        {
            // Rebuilds the data trace, the per-point error info and the error bar traces from the
            // model plot's valid points; a disposed instance is left untouched.
            if (IsDisposed) return;

            mErrorTraces.Clear();

            // Trace name is the plot name followed by the X and Y sources in parentheses, each
            // being custom formula text or the data source column name.
            mTrace.Name = ((DocumentModelWrapper.IModelable)mPlot).Name + " (" +
                          (mXAxis.IsCustomFormula ? mXAxis.CustomFormula : mXAxis.DataSource.Column.Name) + " vs " +
                          (mYAxis.IsCustomFormula ? mYAxis.CustomFormula : mYAxis.DataSource.Column.Name) + ")";

            DocumentModelWrapper.WeightedDataPoint[] dataPoints = mPlot.GetValidDataPoints();

            mTrace.ClearData();
            mTraceInfo.Clear();

            var yErrorValues = mPlot.GetYErrorValues();
            // Since an error bar is only defined for certain points, 
            // ignore the error bar list if its length does not
            // equal the number of valid data points.
            bool displayYErrorBar = (mYAxis.ErrorDataSource != null) && (yErrorValues != null && yErrorValues.Count() == dataPoints.Count());

            // Index i stays aligned with the model arrays, not with the trace, so yErrorValues[i]
            // still belongs to dataPoints[i] after NaN points are skipped.
            for (int i = 0; i < dataPoints.Length; i++)
            {
                if (double.IsNaN(dataPoints[i].mX) || double.IsNaN(dataPoints[i].mY))
                {
                    // skip these values that are displayed as empty values
                    continue;
                }

                var point = new Point(dataPoints[i].mX, dataPoints[i].mY);

                mTrace.AddPoint(point);
                // save trace info, this is used when user clicks on a point
                if (yErrorValues != null && yErrorValues.Length > i)
                {

                    // A NaN error is stored as 0. The info is kept whenever the error array is
                    // long enough, even when bars are not drawn because the lengths differ.
                    var errorTraceInfo = new ErrorTraceInfo(mTrace.Name, point, double.IsNaN(yErrorValues[i]) ? 0 : yErrorValues[i]);
                    mTraceInfo.Add(errorTraceInfo);
                }

                if (!displayYErrorBar)
                    continue;

                // Bars are drawn only when the lengths match, so this index stays inside
                // yErrorValues.
                double error = yErrorValues[i];
                AddYErrorTrace(dataPoints[i], error);
            }
            // One notification after all points are added instead of one per point.
            mTrace.RaisePointsChanged();           

            GraphMeasurementInfo = new MeasurementInfo(YAxis.AxisLabel, XAxis.AxisLabel);
        }


        /// <summary>
        /// Adds one two-point vertical-line trace running from y + error down to a lower end that
        /// depends on the Y scale. Linear scale: y 5 and error 2 give a bar from 7 to 3. Log scale
        /// with y 1 and error 2: y - error would be below zero, so the lower end becomes y itself
        /// and the bar runs from 3 to 1.
        /// </summary>
        private void AddYErrorTrace(DocumentModelWrapper.WeightedDataPoint weightedDataPoint, double error)
        {
            // NaN or infinite errors, or a Y axis without an error source, produce no bar.
            if (mYAxis.ErrorDataSource == null || double.IsNaN(error) || double.IsInfinity(error))
                return;

            var errorPoint = new Point(weightedDataPoint.mX, weightedDataPoint.mY + error);
            double lowerErrorPointYValue = 0.0;

            if (YLogNumericAxisType && weightedDataPoint.mY >= 0)
            {
                lowerErrorPointYValue = (Math.Max(weightedDataPoint.mY - error, 0) == 0) ? weightedDataPoint.mY : weightedDataPoint.mY - error;
            }
            else if (YLinearNumericAxisType)
            {
                lowerErrorPointYValue = weightedDataPoint.mY - error;
            }

            // A lower end of exactly 0 adds no trace; this covers log scale with negative y and
            // the case where neither scale flag is set, both of which leave the value at 0, and
            // also a linear bar whose y - error is exactly 0.
            if (lowerErrorPointYValue != 0.0)
            {
                var lowerErrorPoint = new Point(weightedDataPoint.mX, lowerErrorPointYValue);

                var mfaTrace = new TraceVM
                {
                    SymbolName = GALRARIX.SoftMaxPro.CommonWpfLibrary.ChartSymbol.VerticalLine,
                    Color = PlotColor
                };

                mfaTrace.AddPoint(errorPoint);
                mfaTrace.AddPoint(lowerErrorPoint);
                mErrorTraces.Add(mfaTrace);
                mfaTrace.RaisePointsChanged();

            }
        }

        /// <summary>
        /// Generates data for function image trace on a linear X axis
        /// </summary>
        /// <param name="xWidth">image width in pixels</param>
        /// <param name="numPoints">number of points in trace</param>
        /// <param name="xAxisRangeMin">X axis range minimum</param>
        /// <param name="xAxisRangeMax">X axis range maximum</param>
        /// <param name="kind">kind of fit trace to generate</param>
        public void FillInFitTraceX(double xWidth, uint numPoints, double xAxisRangeMin, double xAxisRangeMax, FitTraceKind kind)
        {
            // Samples the fit at evenly spaced X values starting at the axis minimum, one step per
            // pixel: with xWidth 400, range 0 to 100 and numPoints 401 the step is 0.25 and the
            // samples run 0, 0.25 and so on up to 100. The band kinds write into traces that
            // InitializeFunctionTraces creates, so it must have run for the same kind first, as
            // FillInFitTrace ensures.
            double xRange = xAxisRangeMax - xAxisRangeMin;
            double xStep = xRange / xWidth;

            double xCurrentValue = xAxisRangeMin;

            if (kind == FitTraceKind.FunctionValue)
            {
                var xValues = new double[numPoints];
                for (uint i = 0; i < numPoints; i++, xCurrentValue += xStep)
                {
                    xValues[i] = xCurrentValue;
                }

                var yValues = new double[numPoints];
                // Pins both arrays so the model plot can write numPoints fitted Y values into
                // yValues through raw pointers; both arrays are sized numPoints to match the count
                // passed.
                unsafe { fixed (double* xValuesPtr = xValues, yValuesPtr = yValues) { mPlot.GetFitValues(xValuesPtr, numPoints, yValuesPtr); } }

                AddValuesToTrace(xValues, yValues, numPoints, mCurveFitTrace);
            }
            else if (kind == FitTraceKind.FunctionCI)
            {
                var xValues = new double[numPoints];
                for (uint i = 0; i < numPoints; i++, xCurrentValue += xStep)
                {
                    xValues[i] = xCurrentValue;
                }

                var lowerYValues = new double[numPoints];
                var upperYValues = new double[numPoints];
                // The model fills the lower and upper confidence limits for each X into the two
                // output arrays, in that order.
                unsafe { fixed (double* xValuesPtr = xValues, lowerYValuesPtr = lowerYValues, upperYValuesPtr = upperYValues) { mPlot.GetFitConfidenceInterval(xValuesPtr, numPoints, lowerYValuesPtr, upperYValuesPtr); } }

                AddValuesToTrace(xValues, lowerYValues, numPoints, mCurveFitCILowerTrace);
                AddValuesToTrace(xValues, upperYValues, numPoints, mCurveFitCIUpperTrace);
            }
            else if (kind == FitTraceKind.FunctionPI)
            {
                var xValues = new double[numPoints];
                for (uint i = 0; i < numPoints; i++, xCurrentValue += xStep)
                {
                    xValues[i] = xCurrentValue;
                }

                var lowerYValues = new double[numPoints];
                var upperYValues = new double[numPoints];
                // Same call pattern as the confidence band, filling lower and upper prediction
                // limits instead.
                unsafe { fixed (double* xValuesPtr = xValues, lowerYValuesPtr = lowerYValues, upperYValuesPtr = upperYValues) { mPlot.GetFitPredictionInterval(xValuesPtr, numPoints, lowerYValuesPtr, upperYValuesPtr); } }

                AddValuesToTrace(xValues, lowerYValues, numPoints, mCurveFitPILowerTrace);
                AddValuesToTrace(xValues, upperYValues, numPoints, mCurveFitPIUpperTrace);
            }
        }
        
        /// <summary>
        /// Fills one kind of fit trace for the current view: the fitted curve, the confidence band
        /// or the prediction band. xWidth is the plot width in pixels and sets the sample count,
        /// while the X range and scale come from the plot control view model.
        /// </summary>
        public void FillInFitTrace(double xWidth, GraphPlotControlVM graphPlotControlVM, FitTraceKind kind = FitTraceKind.FunctionValue)
        {
            if (IsDisposed) return;

            // Runs before the early return, so the traces for this kind are created if needed and
            // emptied even when there is no fit to draw.
            InitializeFunctionTraces(kind);

            DocumentModelWrapper.WeightedDataPoint[] dataPoints = mPlot.GetValidDataPoints();

            // plot regression function image
            // filter not-a-number points
            var trustedData = dataPoints.Where(it => !double.IsNaN(it.mX) && !double.IsNaN(it.mY)).ToArray();
            // With no non-NaN data point, or a fit the model plot does not report as good, the
            // traces stay empty and no change notification is raised.
            if (trustedData.Length == 0 || !mPlot.FitIsGood()) return;

            // One sample per pixel column plus the end point; the cast truncates, so an xWidth of
            // 399.7 gives 400 points.
            uint numPoints = (uint)xWidth + 1;

            // A log X axis gets geometrically spaced samples so that they sit evenly on screen.
            if (graphPlotControlVM.GraphPlotOptions.XAxisScaleProperty == AxisScale.Log)
            {
                FillInFitTraceLogX(xWidth, numPoints, graphPlotControlVM.XAxisRangeMin, graphPlotControlVM.XAxisRangeMax, kind);
            }
            else
            {
                FillInFitTraceX(xWidth, numPoints, graphPlotControlVM.XAxisRangeMin, graphPlotControlVM.XAxisRangeMax, kind);
            }

            
            // The final else covers FunctionPI and any other kind, matching the branches of
            // InitializeFunctionTraces.
            if (kind == FitTraceKind.FunctionValue)
                mCurveFitTrace.RaisePointsChanged();
            else if (kind == FitTraceKind.FunctionCI)
            {
                mCurveFitCILowerTrace.RaisePointsChanged();
                mCurveFitCIUpperTrace.RaisePointsChanged();
            }
            else
            {
                mCurveFitPILowerTrace.RaisePointsChanged();
                mCurveFitPIUpperTrace.RaisePointsChanged();
            }
        }

        /// <summary>
        /// The fit trace is renamed and cleared on each call. Band traces are created once, dotted
        /// for confidence and dashed for prediction, and later calls only clear their data, so the
        /// line style is not set again.
        /// </summary>
        private void InitializeFunctionTraces(FitTraceKind kind)
        {
            if (kind == FitTraceKind.FunctionValue)
            {
                // Display text of the chosen curve fit option comes from the graph section, and
                // without a section the suffix is empty. The name needs the same axis data sources
                // as FillInDataTrace when an axis has no custom formula.
                string curveFitId = mGraphSection != null ? mGraphSection.GetCurveFitOptionComboItem(FitModel, this.CurveFitId).DisplayText : string.Empty;
                mCurveFitTrace.Name = ((DocumentModelWrapper.IModelable)mPlot).Name + " (" + (mXAxis.IsCustomFormula ? mXAxis.CustomFormula : mXAxis.DataSource.Column.Name) + " " + Resources.GraphPlotVM_vs + " " +
                              (mYAxis.IsCustomFormula ? mYAxis.CustomFormula : mYAxis.DataSource.Column.Name) + ") " + curveFitId;
                mCurveFitTrace.ClearData();
            }
            else if (kind == FitTraceKind.FunctionCI)
            {
                if (mCurveFitCILowerTrace != null)
                    mCurveFitCILowerTrace.ClearData();
                else
                {   
                    mCurveFitCILowerTrace = new TraceVM();
                    mCurveFitCILowerTrace.LineStyleAndSize.LineStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                }

                if (mCurveFitCIUpperTrace != null)
                    mCurveFitCIUpperTrace.ClearData();
                else
                {
                    mCurveFitCIUpperTrace = new TraceVM();
                    mCurveFitCIUpperTrace.LineStyleAndSize.LineStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                }
            }
            else
            {
                if (mCurveFitPILowerTrace != null)
                    mCurveFitPILowerTrace.ClearData();
                else
                {
                    mCurveFitPILowerTrace = new TraceVM();
                    mCurveFitPILowerTrace.LineStyleAndSize.LineStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                }

                if (mCurveFitPIUpperTrace != null)
                    mCurveFitPIUpperTrace.ClearData();
                else
                {
                    mCurveFitPIUpperTrace = new TraceVM();
                    mCurveFitPIUpperTrace.LineStyleAndSize.LineStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                }
            }
        }
        
        /// <summary>
        /// Helper method for FillInFitTraceLogX and FillInFitTraceX
        /// </summary>
        /// <param name="xValues">X Axis values</param>
        /// <param name="yValues">respective Y Axis values</param>
        /// <param name="numPoints">Number of points</param>
        /// <param name="trace">Trace passed in</param>
        private static void AddValuesToTrace(double[] xValues, double[] yValues, uint numPoints, TraceVM trace)
        {
            // add all Y values that are valid into the trace
            for (uint i = 0; i < numPoints; ++i)
            {
                double yValue = yValues[i];
                // NaN and infinite results are skipped, so a trace may hold fewer than numPoints
                // points, with gaps where the model gives no value.
                if (!double.IsNaN(yValue) && !double.IsInfinity(yValue))
                    trace.AddPoint(new Point(xValues[i], yValue));
            }
        }

        /// <summary>
        /// Same sampling as FillInFitTraceX but with a constant ratio between neighbouring X
        /// values; both range ends must be positive, since Math.Log10 yields NaN or negative
        /// infinity otherwise. For a range of 1 to 1000 with xWidth 300, the log range is 3, the
        /// log step 0.01 and the ratio 10^0.01 (about 1.0233), giving 301 samples from 1 to about
        /// 1000.
        /// </summary>
        public void FillInFitTraceLogX(double xWidth, uint numPoints, double xAxisRangeMin, double xAxisRangeMax, FitTraceKind kind)
        {
            // determine xWidth part of of xAxisRange on log scale
            var xLogAxisRange = Math.Log10(xAxisRangeMax) - Math.Log10(xAxisRangeMin);
            var xLogStep = xLogAxisRange / xWidth;

            // calculate step size as a ratio:
            var xRatioStep = Math.Pow(10, xLogStep);
            

            // start at min value in axis range
            double xCurrentValue = xAxisRangeMin;

            if (kind == FitTraceKind.FunctionValue)
            {
                var xValues = new double[numPoints];
                // Each sample is the previous one times the ratio, so rounding builds up and the
                // last sample lands near, not exactly on, the range maximum.
                for (uint i = 0; i < numPoints; i++, xCurrentValue *= xRatioStep)
                {
                    xValues[i] = xCurrentValue;
                }


                var yValues = new double[numPoints];

                unsafe
                {
                    fixed (double* xValuesPtr = xValues, yValuesPtr = yValues)
                    {
                        mPlot.GetFitValues(xValuesPtr, numPoints, yValuesPtr);
                    }
                }

                AddValuesToTrace(xValues, yValues, numPoints, mCurveFitTrace);
            }
            else if (kind == FitTraceKind.FunctionCI)
            {
                var xValues = new double[numPoints];
                for (uint i = 0; i < numPoints; i++, xCurrentValue *= xRatioStep)
                {
                    xValues[i] = xCurrentValue;
                }

                var lowerYValues = new double[numPoints];
                var upperYValues = new double[numPoints];

                unsafe
                {
                    // The first pinned output receives the lower limits and the second the upper
                    // limits, the same as in the linear version.
                    fixed (double* xValuesPtr = xValues, originalYValues = lowerYValues, negativeDeviation = upperYValues)
                    {
                        mPlot.GetFitConfidenceInterval(xValuesPtr, numPoints, originalYValues, negativeDeviation);
                    }
                }

                AddValuesToTrace(xValues, lowerYValues, numPoints, mCurveFitCILowerTrace);
                AddValuesToTrace(xValues, upperYValues, numPoints, mCurveFitCIUpperTrace);
            }
            else if (kind == FitTraceKind.FunctionPI)
            {
                var xValues = new double[numPoints];
                for (uint i = 0; i < numPoints; i++, xCurrentValue *= xRatioStep)
                {
                    xValues[i] = xCurrentValue;
                }

                var lowerYValues = new double[numPoints];
                var upperYValues = new double[numPoints];

                unsafe
                {
                    fixed (double* xValuesPtr = xValues, originalYValues = lowerYValues, negativeDeviation = upperYValues)
                    {
                        mPlot.GetFitPredictionInterval(xValuesPtr, numPoints, originalYValues, negativeDeviation);
                    }
                }

                AddValuesToTrace(xValues, lowerYValues, numPoints, mCurveFitPILowerTrace);
                AddValuesToTrace(xValues, upperYValues, numPoints, mCurveFitPIUpperTrace);
            }
        }

        /// <summary>
        /// Fixes plotting issue where ultra chart hates min and max to be equal for linear plot
        /// </summary>
        /// <param name="xMax"></param>
        /// <param name="xMin"></param>
        /// <param name="yMax"></param>
        /// <param name="yMin"></param>
        private void AdjustRangesForUltraChart(ref double xMax, ref double xMin, ref double yMax, ref double yMin)
        {
            // Replaces a collapsed range with 1 - 1e-15 to 2, and only when the trace has more
            // than one point. An axis is replaced only when its given min and max differ and every
            // point's coordinate on that axis lies within 1e-15 of 1. A single point away from 1,
            // or equal min and max, keeps the range.
            var pointsEnum = mTrace.GetPoints();
            if (pointsEnum.Count() > 1)
            {
                const double delta = 1e-15;
                // Starting true when min equals max means that axis is never replaced.
                bool xMaxIsImportant = (xMin == xMax);
                bool yMaxIsImportant = (yMin == yMax);
                foreach (var point in pointsEnum)
                {
                    // Check for x-axis value equal to 1
                    if (Math.Abs(point.X - 1.0) > delta)
                    {
                        xMaxIsImportant = true;
                    }
                    // Check for y-axis value equal to 1
                    if (Math.Abs(point.Y - 1.0) > delta)
                    {
                        yMaxIsImportant = true;
                    }
                    // Scanning stops as soon as both axes are known to keep their ranges.
                    if (xMaxIsImportant && yMaxIsImportant)
                    {
                        break;
                    }
                }
                if (!xMaxIsImportant)
                {
                    xMin = 1 - delta;
                    xMax = 2;
                }
                if (!yMaxIsImportant)
                {
                    yMin = 1 - delta;
                    yMax = 2;
                }
            }
        }

        /// <summary>
        /// Get Max and Min of the X and Y values
        /// </summary>
        /// <param name="xMax">out maximum x-axis value</param>
        /// <param name="xMin">out minimum x-axis value</param>
        /// <param name="yMax">out maximum y-axis value</param>
        /// <param name="yMin">out minimum y-axis value</param>
        public void GetPlotDataRange(out double xMax, out double xMin, out double yMax, out double yMin)
        {
            // Min values start at double.MaxValue and max values at double.MinValue, the most
            // negative double, so the first point sets both. With an empty trace the outputs keep
            // these seeds, and the range adjustment below leaves them alone.
            double xMinValue = double.MaxValue;
            double yMinValue = double.MaxValue;
            double xMaxValue = double.MinValue;
            double yMaxValue = double.MinValue;

            var pointsEnum = mTrace.GetPoints();
            int numPoints = pointsEnum.Count();
            for (int i = 0; i < numPoints; ++i)
            {
                xMinValue = Math.Min(xMinValue, pointsEnum.ElementAt(i).X);
                xMaxValue = Math.Max(xMaxValue, pointsEnum.ElementAt(i).X);
                yMinValue = Math.Min(yMinValue, pointsEnum.ElementAt(i).Y);
                yMaxValue = Math.Max(yMaxValue, pointsEnum.ElementAt(i).Y);
            }

            xMin = xMinValue;
            xMax = xMaxValue;
            yMin = yMinValue;
            yMax = yMaxValue;

            //Works around the ultraChart issue with equal min and max for linear Axis Type. 
            AdjustRangesForUltraChart(ref xMax, ref xMin, ref yMax, ref yMin);
           
        }
        
        /// <summary>
        /// Get Max and Min of the X and Y values which are greater than 0
        /// as logarithmic values can only be greater than 0
        /// </summary>
        /// <param name="maximumXLogValue">out maximum x-axis value greater than 0</param>
        /// <param name="minimumXLogValue">out minimum x-axis value greater than 0</param>
        /// <param name="maximumYLogValue">out maximum y-axis value greater than 0</param> 
        /// <param name="minimumYLogValue">out minimum y-axis value greater than 0</param>
        public void GetPlotDataRangeForLog(out double maximumXLogValue, out double minimumXLogValue, out double maximumYLogValue, out double minimumYLogValue)
        {
            // Only values above zero count, and each axis is filtered separately: points (-2, 5)
            // and (3, 0) give an X range of 3 to 3 and a Y range of 5 to 5. An axis with no
            // positive value keeps the seeds, so its min comes out greater than its max.
            double minimumXValue = double.MaxValue;
            double minimumYValue = double.MaxValue;
            double maximumXValue = double.MinValue;
            double maximumYValue = double.MinValue;
            var pointsEnum = mTrace.GetPoints();
            int numPoints = pointsEnum.Count();
            for (int i = 0; i < numPoints; i++)
            {
                if (pointsEnum.ElementAt(i).X > 0)
                {
                    minimumXValue = Math.Min(minimumXValue, pointsEnum.ElementAt(i).X);
                    maximumXValue = Math.Max(maximumXValue, pointsEnum.ElementAt(i).X);
                }
                if (pointsEnum.ElementAt(i).Y > 0)
                {
                    minimumYValue = Math.Min(minimumYValue, pointsEnum.ElementAt(i).Y);
                    maximumYValue = Math.Max(maximumYValue, pointsEnum.ElementAt(i).Y);
                }
            }

            minimumXLogValue = minimumXValue;
            maximumXLogValue = maximumXValue;
            minimumYLogValue = minimumYValue;
            maximumYLogValue = maximumYValue;
        }

        private ValidationResult ValidateName()
        {
            // Validates the current Name with NameValidator, which uses the IsPlotNameAlreadyExist
            // delegate for duplicates, an empty original name and Plot Name as the field or
            // property name.
            var nameValidator = new NameValidator
                                    {
                                        OriginalName = string.Empty,
                                        IsNameAlreadyExist = IsPlotNameAlreadyExist,
                                        FieldOrPropertyName = "Plot Name"
                                    };

            ValidationResult result = nameValidator.Validate(Name, System.Globalization.CultureInfo.CurrentCulture);
            return result;
        }

        /// <summary>
        /// Makes this plot match another in name, axes, color, symbol and line styles, fit model,
        /// curve fit, parameter values and weighting. Order matters: FitModel rebuilds the
        /// parameters, the settings are copied before CurveFitId so that a changed id rebuilds from
        /// the copied settings, and only then are parameter values copied and written back into the
        /// dictionary.
        /// </summary>
        public void CopyFrom(GraphPlotVM originalPlot)
        {
            Name = originalPlot.Name;
            mXAxis.CopyFrom(originalPlot.XAxis);
            mYAxis.CopyFrom(originalPlot.YAxis);
            PlotColor = originalPlot.PlotColor;
            Trace.SymbolName = originalPlot.Trace.SymbolName;
            Trace.SymbolsSize = originalPlot.Trace.SymbolsSize;
            Trace.LineStyleAndSize = originalPlot.Trace.LineStyleAndSize;
            FitTrace.LineStyleAndSize = originalPlot.FitTrace.LineStyleAndSize;
            FitModel = originalPlot.FitModel;
            CopyParameterSettings(originalPlot);
            CurveFitId = originalPlot.CurveFitId;

            // Indexes this plot's collection with the original's count, so the rebuild above must
            // have produced at least as many parameters; otherwise the indexer throws.
            for (int i = 0; i < originalPlot.CurveFitParameters.Count; i++)
            {
                mCurveFitParameters[i].CopyFrom(originalPlot.CurveFitParameters[i]);
            }

            // Stores the copied parameter state under the current curve fit id and hands that
            // dictionary to each parameter.
            UpdateParameterSettings();

            // The weighting switch is copied before the formula; both pass straight through to the
            // model plot.
            IsWeightingFormula = originalPlot.IsWeightingFormula;
            WeightingFormula = originalPlot.WeightingFormula;
            WeightsAreInverseVariances = originalPlot.WeightsAreInverseVariances;
            SelectedGraphType = originalPlot.SelectedGraphType;
        }

        private void CopyParameterSettings(GraphPlotVM originalPlot)
        {
            // Copies both dictionary levels, with a new ParameterSettings object for each entry.
            // When the source has no dictionary, this plot's current dictionary is left as it is,
            // not cleared.
            if (originalPlot.mParameterSettingsDictionary != null)
            { 
                mParameterSettingsDictionary = new Dictionary<string, Dictionary<string, ParameterSettings>>();

                foreach (KeyValuePair<string, Dictionary<string, ParameterSettings>> curveFit in originalPlot.mParameterSettingsDictionary)
                {
                    Dictionary<string, ParameterSettings> parameterSettings = new Dictionary<string, ParameterSettings>();

                    foreach (KeyValuePair<string, ParameterSettings> parameter in curveFit.Value)
                        parameterSettings.Add(parameter.Key, new ParameterSettings(parameter.Value));
                    
                    mParameterSettingsDictionary.Add(curveFit.Key, parameterSettings);
                }
            }
        }

        /// <summary>
        /// Update parameter settings dictionary from curve fit parameters state.
        /// </summary>
        private void UpdateParameterSettings()
        {
            // Only formula-function fits with an id keep settings. Each current parameter's entry
            // is updated in place or added, so entries for names no longer present stay until
            // UpdateParameterSettingsDictionary prunes them.
            if (CurveFitId != null && FitModel == DocumentModelWrapper.FitModel.FormulaFunction)
            {
                if (mParameterSettingsDictionary == null)
                    mParameterSettingsDictionary = new Dictionary<string, Dictionary<string, ParameterSettings>>();

                Dictionary<string, ParameterSettings> parameterSettings;

                if(!mParameterSettingsDictionary.TryGetValue(CurveFitId, out parameterSettings))
                {
                    parameterSettings = new Dictionary<string, ParameterSettings>();
                    mParameterSettingsDictionary.Add(CurveFitId, parameterSettings);
                }

                foreach (CurveFitParameter parameter in mCurveFitParameters)
                {
                    ParameterSettings settings;

                    if (parameterSettings.TryGetValue(parameter.ParameterName, out settings))
                        settings.Set(parameter.FormulaRole, parameter.ParameterInputFormula, parameter.IsConfidenceInterval);
                    else
                        parameterSettings.Add(parameter.ParameterName, new ParameterSettings(parameter.FormulaRole, parameter.ParameterInputFormula, parameter.IsConfidenceInterval));

                    // Each parameter receives the whole inner dictionary for its curve fit, not
                    // only its own entry.
                    parameter.SetSettings(parameterSettings);
                }
            }
        }

        /// <summary>
        /// Update curve fit parameters state from parameter settings dictionary.
        /// </summary>
        public void UpdateCurveFitParametersFromSettings()
        {
            // Copies stored role, formula and confidence flag back onto parameters whose names
            // have an entry; parameters without an entry keep their current values.
            if (CurveFitId != null && FitModel == DocumentModelWrapper.FitModel.FormulaFunction && mParameterSettingsDictionary != null)
            {
                Dictionary<string, ParameterSettings> parameterSettings;

                if(mParameterSettingsDictionary.TryGetValue(CurveFitId, out parameterSettings))
                {
                    foreach (CurveFitParameter parameter in mCurveFitParameters)
                    {
                        ParameterSettings settings;

                        if (parameterSettings.TryGetValue(parameter.ParameterName, out settings))
                        {
                           parameter.FormulaRole = settings.Role;
                           parameter.ParameterInputFormula = settings.Formula;
                           parameter.IsConfidenceInterval = settings.CalculateConfidenceInterval;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Remove parameter settings associated with the same curve fit id that does not match parameter names in current curve fit model.
        /// </summary>
        private void UpdateParameterSettingsDictionary()
        {
            // Rebuilds the entry for the current id, keeping only names that match a current
            // parameter: stored A, B and C with parameters A and C leaves A and C. The
            // ParameterSettings objects are reused, not copied.
            if (CurveFitId != null && FitModel == DocumentModelWrapper.FitModel.FormulaFunction && mParameterSettingsDictionary != null)
            {
                Dictionary<string, ParameterSettings> parameterSettings;

                if (mParameterSettingsDictionary.TryGetValue(CurveFitId, out parameterSettings))
                {
                    Dictionary<string, ParameterSettings> newParameterSettings = new Dictionary<string, ParameterSettings>();

                    foreach (CurveFitParameter parameter in mCurveFitParameters)
                    {
                        ParameterSettings settings;

                        if (parameterSettings.TryGetValue(parameter.ParameterName, out settings))
                            newParameterSettings.Add(parameter.ParameterName, settings);
                    }

                    mParameterSettingsDictionary[CurveFitId] = newParameterSettings;
                }
            }
        }

        /// <summary>
        /// Update curve fit parameters to reflect current state of the fit model.
        /// </summary>
        private void UpdateCurveFitParameters()
        {
            // Disposes and removes every existing parameter object, then creates one per index the
            // model plot reports. A formula-function fit with an id passes the settings stored for
            // that id to each new parameter; otherwise each gets null.
            if (IsDisposed) return;

            // List.ForEach needs a List, so a snapshot is taken before each parameter is disposed.
            mCurveFitParameters.ToList().ForEach(curveFitParameter => curveFitParameter.Dispose());
            mCurveFitParameters.Clear();

            var cFitParamCount = mPlot.GetNumberOfParameters();

            Dictionary<string, ParameterSettings> parameterSettings = null;
            if (CurveFitId != null && FitModel == DocumentModelWrapper.FitModel.FormulaFunction && mParameterSettingsDictionary != null)
                mParameterSettingsDictionary.TryGetValue(this.CurveFitId, out parameterSettings);

            for (uint i = 0; i < cFitParamCount; i++)
                mCurveFitParameters.Add(new CurveFitParameter(mPlot, i, parameterSettings));
        }

        /// <summary>
        /// Copy entry in parameter settings dictionary with the key of oldName to newName and remove the entry for the old name.
        /// </summary>
        /// <param name="oldName">old name key in the dictionary</param>
        /// <param name="newName">new name key in the dictionary</param>
        private void UpdateParameterSettingsDictionary(string oldName, string newName)
        {
            // Moves a curve fit's settings from oldName to newName, or removes them when newName
            // is null. Names that differ only in letter case count as unchanged, so the key keeps
            // its old spelling. Dictionary.Add throws if newName is already a key.
            if (mParameterSettingsDictionary != null)
            {
                if (newName != null)
                {
                    if (!String.Equals(oldName, newName, StringComparison.OrdinalIgnoreCase))
                    {
                        Dictionary<string, ParameterSettings> parameterSettings;

                        if (mParameterSettingsDictionary.TryGetValue(oldName, out parameterSettings))
                        {
                            mParameterSettingsDictionary.Add(newName, parameterSettings);
                            mParameterSettingsDictionary.Remove(oldName);
                        }
                    }
                }
                else
                    mParameterSettingsDictionary.Remove(oldName);
            }
        }

        /// <summary>
        /// Update custom curve fit id if it matches the oldName and remove any custom curve fit data associated with oldName.
        /// </summary>
        /// <param name="oldName">old name of the custom curve fit</param>
        /// <param name="newName">new name of the custom curve fit</param>
        /// <returns>true if plot refresh is needed</returns>
        private bool UpdateCustomCurveFit(string oldName, string newName)
        {
            // Acts only when oldName matches the model plot's formula function name, ignoring
            // case. A rename writes the new id straight into the backing field, which skips the
            // CurveFitId setter's rebuild and notification, and points the model at the new
            // formula; a null newName clears the model's formula function but leaves the stored
            // id.
            bool needRefresh = false;

            if (String.Equals(oldName, ModelPlot.GetFormulaFunctionName(), StringComparison.OrdinalIgnoreCase))
            {
                if (newName != null)
                {
                    _curveFitId = newName;
                    mPlot.SetFormulaFunction(newName);
                }
                else
                {
                    mPlot.ClearFormulaFunction();
                }

                // Parameters are rebuilt and settings pruned only while the plot actually uses the
                // formula function fit.
                if(FitModel == DocumentModelWrapper.FitModel.FormulaFunction)
                {
                    UpdateCurveFitParameters();
                    UpdateParameterSettingsDictionary();
                    needRefresh = true;
                }
            }

            return needRefresh;
        }

        /// <summary>
        /// Update custom curve fits according to the provided name update map
        /// </summary>
        /// <param name="oldNewNameMap">maps old custom curve fit names to their new names</param>
        /// <returns>true if plot refresh is needed</returns>
        public bool UpdateCustomCurveFits(Dictionary<string, string> oldNewNameMap)
        {
            // For each pair the settings key is renamed first and the plot updated second, so the
            // rebuild inside UpdateCustomCurveFit finds the settings under the new id. Mapping Old
            // to New on a FormulaFunction plot using Old moves its settings to New, sets the id to
            // New and returns true.
            bool needRefresh = false;

            foreach (KeyValuePair<string, string> pair in oldNewNameMap)
            {
                UpdateParameterSettingsDictionary(pair.Key, pair.Value);

                if (UpdateCustomCurveFit(pair.Key, pair.Value))
                    needRefresh = true;
            }

            return needRefresh;
        }
        #endregion

        #region static methods

        public static bool EqualFits(GraphPlotVM plot1, GraphPlotVM plot2)
        {
            // Fit models must match, and only formula-function fits also compare curve fit ids,
            // ignoring case; two null ids count as equal.
            if (plot1.FitModel == plot2.FitModel)
                return plot1.FitModel != DocumentModelWrapper.FitModel.FormulaFunction || String.Equals(plot1.CurveFitId, plot2.CurveFitId, StringComparison.OrdinalIgnoreCase);

            return false;
        }

        public GraphPlotGroupByKey PlotKey
        {
            // A new key on each read, built from fit model and curve fit id, so plots sharing a
            // fit can be grouped together.
            get { return new GraphPlotGroupByKey(FitModel, CurveFitId); }
        }

        public void UpdateParameterResults()
        {
            // Results are computed in the model plot, so after a refit every derived property is
            // announced by name and each parameter is asked to refresh its own results.
            OnPropertyChanged("DataSourceGroupName");
            OnPropertyChanged("XAxisSource");
            OnPropertyChanged("YAxisSource");
            OnPropertyChanged("LegendDataSourceInformation");
            OnPropertyChanged("LegendWeightingInformation");
            OnPropertyChanged("CurveFitParameters");
            OnPropertyChanged("IsDependenceProgressBarVisible");
            OnPropertyChanged("RSquareValue");
            OnPropertyChanged("FitEquationImagePath");
            OnPropertyChanged("ParameterValue");
            OnPropertyChanged("ConfidenceInterval");
            OnPropertyChanged("StandardError");
            OnPropertyChanged("Dependency");
            OnPropertyChanged("CParameter");

            foreach (CurveFitParameter parameter in mCurveFitParameters)
            {
                ((ICurveFitParameterValue)parameter).UpdateParameterResults();
            }
        }

        #endregion

        #region IDataErrorInfo
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;
                // Only Name is validated per property; every other column reports no error.
                switch (columnName)
                {
                    case "Name":
                        ValidationResult nameValidationResult = ValidateName();
                        if (!nameValidationResult.IsValid)
                        {
                            result = nameValidationResult.ErrorContent.ToString();
                        }
                        break;
                }
                return result;
            }
        }

        public string Error
        {
            get
            {
                // Joins the name error and any axis errors with newline characters; when the name
                // is valid but an axis has an error, the result begins with a newline.
                string result = string.Empty;
                ValidationResult nameValidationResult = ValidateName();
                if (!nameValidationResult.IsValid)
                {
                    result = nameValidationResult.ErrorContent.ToString();
                }

                if (!string.IsNullOrEmpty(XAxis.Error))
                {
                    result = result + "\n" + XAxis.Error;
                }
                if (!string.IsNullOrEmpty(YAxis.Error))
                {
                    result = result + "\n" + YAxis.Error;
                }

                return result;
            }
        }
        #endregion

        #region ICurveFitParameterValue implementation
        public string ParameterValue
        {
            get
            {
                if (IsDisposed) return string.Empty;

                // Each relative potency member calls GetPLARelativePotency again and formats one
                // field of the result with 4 significant figures, passing
                // ConstSigFiguresForScientificDisplay for scientific display.
                var result = mPlot.GetPLARelativePotency();

                return NumericFormatter.FormatNumber(result.mValue, ConstNumberOfSignificantFigures, ConstSigFiguresForScientificDisplay);
            }
        }

        /// <summary>
        /// error plot traces for every point
        /// </summary>
        public Collection<TraceVM> ErrorTraces
        {
            get { return mErrorTraces; }
        }

        public string LowerConfidenceLimit
        {
            get
            {
                if (IsDisposed) return string.Empty;

                var result = mPlot.GetPLARelativePotency();

                return NumericFormatter.FormatNumber(result.mCILower, ConstNumberOfSignificantFigures, ConstSigFiguresForScientificDisplay);
            }
        }

        public string ConfidenceInterval
        {
            get
            {
                // Empty only when both limits are empty, which these getters return after Dispose;
                // otherwise CurveFitParameter's shared helper formats the pair.
                if (String.IsNullOrEmpty(LowerConfidenceLimit) && String.IsNullOrEmpty(UpperConfidenceLimit))
                    return string.Empty;

                return CurveFitParameter.GetFormattedConfidenceIntervalString(LowerConfidenceLimit, UpperConfidenceLimit);
            }
        }

        public string StandardError
        {
            get
            {
                if (IsDisposed) return string.Empty;

                var result = mPlot.GetPLARelativePotency();

                return NumericFormatter.FormatNumber(result.mStandardError, ConstNumberOfSignificantFigures, ConstSigFiguresForScientificDisplay);
            }
        }

        public string UpperConfidenceLimit
        {
            get
            {
                if (IsDisposed) return string.Empty;

                var result = mPlot.GetPLARelativePotency();

                return NumericFormatter.FormatNumber(result.mCIUpper, ConstNumberOfSignificantFigures, ConstSigFiguresForScientificDisplay);
            }
        }

        public double Dependency
        {
            get
            {
                if (IsDisposed) return 0;

                var result = mPlot.GetPLARelativePotency();

                // Raw independence value, not formatted; 0 after Dispose.
                return result.mIndependence;
            }
        }

        public string CParameter
        {
            get
            {
                if (IsDisposed) return string.Empty;

                var parameterResults = mPlot.GetParameterResults();
                // With fewer than three parameter results the text N/A is shown instead of a
                // value.
                if (parameterResults.Count() < 3)
                    return "N/A";

                // Asks the model for the non-negative X at half of the fit's Y span; a NaN result
                // shows as an empty string.
                double cParameterValue = mPlot.GetNonnegativeXAtFractionOfYSpan(0.5);
                if (double.IsNaN(cParameterValue))
                    return string.Empty;

                return NumericFormatter.FormatNumber(cParameterValue, ConstNumberOfSignificantFigures, ConstSigFiguresForScientificDisplay);
            }
        }
        #endregion

        #region private fields

        /// <summary>
        /// Significant figure counts shared by every relative potency and C parameter string.
        /// </summary>
        private const int ConstNumberOfSignificantFigures = 4;
        private const int ConstSigFiguresForScientificDisplay = 3;

        /// <summary>
        /// Shared by the FitModel and SelectedGraphType setters and Validate.
        /// </summary>
        private readonly object mParameterValidationLock = new object();
        
        /// <summary>
        /// Optional: when null, both band flags read false and the fit trace name has no curve fit
        /// suffix.
        /// </summary>
        private GraphSection mGraphSection;
        /// <summary>
        /// Name of the experiment owning this plot, compared with the data group's experiment in
        /// DataSourceGroupName.
        /// </summary>
        private readonly string mParentExperimentName;
        #endregion 
        #region Validate

        /// <summary>
        /// Validate current state of plot.
        /// </summary>
        /// <returns>true if valid, false otherwise</returns>
        public Boolean Validate()
        {
            Boolean result = false;
            // Checks the parameters under the lock, so the check never runs while the FitModel
            // setter is rebuilding the collection.
            lock (mParameterValidationLock)
            {
                result = GraphSettingsEditVM.HasValidCurveFitParameters(CurveFitParameters);
            }
            return result;
        }
        #endregion

        #region Dispose Logic

        /// <summary>
        /// Set by Dispose; most model-backed members check it and return defaults.
        /// </summary>
        public bool IsDisposed { get; private set; }
        public void Dispose()
        {
            // Standard dispose pattern; only the managed branch does any work.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // A repeated call does nothing except set the flag again.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (mCurveFitParameters != null)
                    {
                        mCurveFitParameters.ToList().ForEach(curveFitParameter => curveFitParameter.Dispose());
                        mCurveFitParameters.Clear();
                    }

                    // Each trace is set to null after disposal, so Trace, FitTrace and the band
                    // properties return null afterwards.
                    if (mTrace != null)
                    {
                        mTrace.Dispose();
                        mTrace = null;
                    }
                    if (mCurveFitTrace != null)
                    {
                        mCurveFitTrace.Dispose();
                        mCurveFitTrace = null;
                    }
                    if (mCurveFitCILowerTrace != null)
                    {
                        mCurveFitCILowerTrace.Dispose();
                        mCurveFitCILowerTrace = null;
                    }
                    if (mCurveFitCIUpperTrace != null)
                    {
                        mCurveFitCIUpperTrace.Dispose();
                        mCurveFitCIUpperTrace = null;
                    }
                    if (mCurveFitPILowerTrace != null)
                    {
                        mCurveFitPILowerTrace.Dispose();
                        mCurveFitPILowerTrace = null;
                    }
                    if (mCurveFitPIUpperTrace != null)
                    {
                        mCurveFitPIUpperTrace.Dispose();
                        mCurveFitPIUpperTrace = null;
                    }
                    // Error bar traces are disposed and the collection emptied, so ErrorTraces
                    // stays a valid but empty collection.
                    foreach (TraceVM errorTrace in mErrorTraces)
                    {
                        errorTrace.Dispose();
                    }
                    mErrorTraces.Clear();
                }
            }
            // The flag is set last, after every child object has been released.
            IsDisposed = true;
        }
        #endregion
    }
}
