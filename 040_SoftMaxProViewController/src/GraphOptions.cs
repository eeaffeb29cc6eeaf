/*
 * Holds the state behind a graph options dialog: axis range text, autoscale and gridline flags,
 * axis scales, fonts, axis type and label style, graph type, and custom x-axis labels. The two
 * factories supply the available axis types and label styles and the defaults. Setting
 * SelectedAxisType or SelectedAxisLabelStyle rebuilds the matching details object while keeping
 * its interval or inclination. Most setters raise change notifications for bound UI, and the
 * IDataErrorInfo indexer checks each min/max text against its partner. Static helpers round data
 * extents into axis endpoints for linear and logarithmic scales. The copy constructor and CopyTo
 * duplicate the settings: details objects and custom labels are rebuilt, while fonts and style
 * collections are shared by reference.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GraphType = DocumentModelWrapper.GraphType;
using SoftMaxPro.ViewController.Properties;
using SoftMaxPro.ViewController.ViewModel;
using System.Collections;

namespace SoftMaxPro.ViewController
{
    // GraphOptions is a view model that reflects the state of the various
    // controls within SMP's options dialog (e.g., gridlines, fonts, etc.)
    public class GraphOptions : NotifyPropertyChanged, IGraphOptions, IDataErrorInfo, IBarGraphOptions, ICustomXAxis, IScatterGraphOptions
    {
        /// <summary>
        /// Starting value of mSignificantDigit, and one of the choices that SignificantDigits
        /// lists.
        /// </summary>
        public const int DefaultSignificantDigits = 2;
        #region Member Objects
        /// <summary>
        /// Used by the constructors for defaults, as a fallback when a copied instance has no
        /// AxisTypes, and by the SelectedAxisType setter when no details exist yet.
        /// </summary>
        private readonly IAxisTypeFactory mAxisTypeFactory;
        /// <summary>
        /// Plays the same role for label styles: it supplies defaults, a fallback for null
        /// AxisLabelStyles, and details when SelectedAxisLabelStyle is set first.
        /// </summary>
        private readonly ILabelStyleFactory mLabelStyleFactory;

        /// <summary>
        /// The axis bounds are kept as the raw dialog text. ValidateXYMinMaxValues and the error
        /// indexer parse them with the current culture.
        /// </summary>
        private string mMinimumXValue;
        private string mMaximumXValue;
        private string mMinimumYValue;
        private string mMaximumYValue;
        /// <summary>
        /// Major gridlines start on, while the minor gridline auto-properties start off.
        /// </summary>
        private bool mShowXAxisMajorGridlines = true;
        private bool mShowYAxisMajorGridlines = true;
        private bool mAutoscaleXAxis;
        private bool mAutoscaleYAxis;
        /// <summary>
        /// The autoscale setters write the inverse of their flag here, so a range text box is
        /// enabled only while autoscale for that axis is off.
        /// </summary>
        private bool mIsXAxisTextBoxEnabled;
        private bool mIsYAxisTextBoxEnabled;
        private AxisScale mXScale;
        private AxisScale mYScale;
        /// <summary>
        /// The copy constructor and CopyTo hand these font objects over by reference.
        /// </summary>
        private FontViewModel mGraphTitleFontType;
        private FontViewModel mGraphAxisFontType;
        private GraphType mSelectedGraphType;
        private int mSignificantDigit = DefaultSignificantDigits;

        private bool mEnableCustomXAxisLabels;
        /// <summary>
        /// Starts as an empty list; Add and Clear methods mutate whatever list the
        /// CustomXAxisLabels setter last stored.
        /// </summary>
        private IList<CustomAxisLabel> mCustomXAxisLabels = new List<CustomAxisLabel>();

        /// <summary>
        /// The smallest positive double, added as a bias term in the rounding branch of RoundTo.
        /// </summary>
        private static double mDoubleEpsilon = 5e-324;
        /// <summary>
        /// Tolerance for GetExpandedNotation. A mantissa such as 0.99999999 lies above 1 minus this
        /// value, so it is not scaled by 10 again.
        /// </summary>
        private static double mDoubleRealZero = 1.1920929e-07;
        #endregion

        /// <summary>
        /// This and the following auto-properties raise no change notification, so bound controls
        /// do not refresh when they are assigned in code.
        /// </summary>
        public bool ShowSymbols
        {
            get;
            set;
        }

        public bool ShowDataCoordinates
        {
            get;
            set;
        }

        public bool ShowAxisScrollBar
        {
            get;
            set;
        }

        public bool ConnectPoints
        {
            get;
            set;
        }

        public bool ShowXAxisMinorGridlines
        {
            get;
            set;
        }

        public bool ShowYAxisMinorGridlines
        {
            get;
            set;
        }

        public string XAxisLabel
        {
            get;
            set;
        }

        public string YAxisLabel
        {
            get;
            set;
        }

        public bool ShowChartLabel
        {
            get;
            set;
        }

        // Barchart option.  
        public bool ShowVerticalBarValue
        {
            get;
            set;
        }

        // A (x-)axis label style that not only has the custom formatting
        // of the component mAxisLabelStyles readonly collection member,
        // but also includes the current (x-)axis labels.
        public IAxisLabelStyle EditableXAxisLabelStyle
        {
            get;
            set;
        }

        /// <summary>
        /// The copy constructor falls back to the factory list when the source has none here.
        /// </summary>
        public IEnumerable<IAxisType> AxisTypes
        {
            get;
            set;
        }

        public IEnumerable<IAxisLabelStyle> AxisLabelStyles
        {
            get;
            set;
        }

        #region Graph Option

        // Default constructor (does not include copying from an other
        // instance of this class).
        public GraphOptions() : this(new AxisTypeFactory(), new LabelStyleFactory())
        {
        }

        /// <summary>
        /// Rejects null factories, then fills in defaults. Several defaults go through property
        /// setters on purpose so that their side effects run.
        /// </summary>
        public GraphOptions(IAxisTypeFactory axisTypeFactory, ILabelStyleFactory labelStyleFactory)
        {
            if (axisTypeFactory == null)
                throw new ArgumentNullException("axisTypeFactory");
            if (labelStyleFactory == null)
                throw new ArgumentNullException("labelStyleFactory");

            mAxisTypeFactory = axisTypeFactory;
            mLabelStyleFactory = labelStyleFactory;

            ShowSymbols = true;
            ShowDataCoordinates = true;
            ShowAxisScrollBar = false;
            // Assigning through the properties also sets both text-box flags to false.
            AutoscaleXAxis = true;
            AutoscaleYAxis = true;
            XAxisLabel = Resources.GraphAppearanceXAxisDefaultLabelString;
            YAxisLabel = Resources.GraphAppearanceYAxisDefaultLabelString;
            // The scale fields are written directly, so no notification is raised for them during
            // construction.
            mXScale = AxisScale.Linear;
            mYScale = AxisScale.Linear;
            AxisTypes = axisTypeFactory.GetAxisTypes();
            // GraphAxisDetails is still null here, so the setter builds details from the factory's
            // default axis type. The next line then replaces them with the factory's default
            // details.
            SelectedAxisType = axisTypeFactory.GetDefaultAxisType();
            GraphAxisDetails = axisTypeFactory.GetDefaultAxisDetails();
            AxisLabelStyles = mLabelStyleFactory.GetAxisLabelStyles();
            EditableXAxisLabelStyle = mLabelStyleFactory.GetEditableLabelStyle();
            // Same sequence for labels: the setter sees null AxisLabelDetails and builds them from
            // the default style, and the next line replaces them.
            SelectedAxisLabelStyle = mLabelStyleFactory.GetDefaultLabelStyle();
            AxisLabelDetails = mLabelStyleFactory.GetDefaultAxisLabelDetails();
            GraphTitleFontType = new FontViewModel();
            GraphAxisFontType = new FontViewModel();
            // The setter notifies only if the value differs from the field's initial
            // default(GraphType).
            SelectedGraphType = GraphType.ScatterPlot;
        }

        // Copy constructor using the default factories.
        public GraphOptions(GraphOptions other) : this(new AxisTypeFactory(), new LabelStyleFactory(), other)
        {
        }

        /// <summary>
        /// The factories are stored as given. Here they serve only as fallbacks for null style or
        /// type collections in other, and later in the selection setters.
        /// </summary>
        public GraphOptions(IAxisTypeFactory axisTypeFactory, LabelStyleFactory labelStyleFactory, GraphOptions other)
        {
            mAxisTypeFactory = axisTypeFactory;
            mLabelStyleFactory = labelStyleFactory;
            SetupGraphOptions(other);
        }

        /// <summary>
        /// Copies every setting from other, which is dereferenced at once and must not be null.
        /// Most values go through property setters, so notifications and derived flags follow.
        /// </summary>
        private void SetupGraphOptions(GraphOptions other)
        {
            ShowSymbols = other.ShowSymbols;
            ShowDataCoordinates = other.ShowDataCoordinates;
            ConnectPoints = other.ConnectPoints;
            MinimumXValue = other.MinimumXValue;
            MaximumXValue = other.MaximumXValue;
            MinimumYValue = other.MinimumYValue;
            MaximumYValue = other.MaximumYValue;
            // Going through the properties also recomputes IsXAxisTextBoxEnabled and
            // IsYAxisTextBoxEnabled.
            AutoscaleXAxis = other.AutoscaleXAxis;
            AutoscaleYAxis = other.AutoscaleYAxis;
            ShowXAxisMajorGridlines = other.ShowXAxisMajorGridlines;
            ShowYAxisMajorGridlines = other.ShowYAxisMajorGridlines;
            ShowXAxisMinorGridlines = other.ShowXAxisMinorGridlines;
            ShowYAxisMinorGridlines = other.ShowYAxisMinorGridlines;
            XAxisLabel = other.XAxisLabel;
            YAxisLabel = other.YAxisLabel;
            XAxisScaleProperty = other.XAxisScaleProperty;
            YAxisScaleProperty = other.YAxisScaleProperty;
            GraphTitleFontType = other.GraphTitleFontType;
            GraphAxisFontType = other.GraphAxisFontType;
            SelectedGraphType = other.SelectedGraphType;
            AxisLabelStyles = other.AxisLabelStyles;
            AxisTypes = other.AxisTypes ?? mAxisTypeFactory.GetAxisTypes();
            // GraphAxisDetails is still null on a fresh instance, so this setter builds default
            // details. The next line overwrites them with details built from other's.
            SelectedAxisType = other.SelectedAxisType;
            GraphAxisDetails = new AxisTypeDetails(other.GraphAxisDetails);
            // This later assignment is the one kept, and it uses the factory styles when other has
            // none.
            AxisLabelStyles = other.AxisLabelStyles ?? mLabelStyleFactory.GetAxisLabelStyles();
            SelectedAxisLabelStyle = other.SelectedAxisLabelStyle;
            // Built as a new details object from other's, rather than sharing other's reference.
            AxisLabelDetails = new AxisLabelDetails(other.AxisLabelDetails);
            ShowChartLabel = other.ShowChartLabel;
            SignificantDigit = other.SignificantDigit;
            ShowVerticalBarValue = other.ShowVerticalBarValue;

            // Support for custom (x-)axis labels for a category/bar bar graph.
            EditableXAxisLabelStyle = other.EditableXAxisLabelStyle;
            // Each label goes through the CustomAxisLabel copy constructor into a new list, so
            // adding or removing labels here leaves other's list unchanged.
            CustomXAxisLabels = other.CustomXAxisLabels.Select(obj => new CustomAxisLabel(obj)).ToList();
            // The field is written directly, so the EnableCustomXAxisLabels setter does not run
            // and cannot replace the SelectedAxisLabelStyle copied above.
            mEnableCustomXAxisLabels = other.EnableCustomXAxisLabels;
        }

        // These are recognized values in the specs for significant digits.
        public IEnumerable SignificantDigits
        {
            get
            {
                // A new list is built on each call.
                return new List<int>() { 1, 2, 3, 4, 5 };
            }
        }

        /* This method was implemented to fix the following warning:
           Warning	668	1	SoftMaxPro.ViewController (net461)	Operator '==' cannot be applied to operands of type 'GraphOptions' and 'GraphOptions'	
         */
        public override bool Equals(object obj)
        {
            // Any object that is not a GraphOptions, including null, is unequal.
            var gOptions = obj as GraphOptions;
            if (gOptions != null)
            {
                // Returns false if any of the sixteen listed settings differs or if
                // ShowDataCoordinates differs. Fonts, graph type, axis type and label style,
                // significant digits and custom labels are not compared, and strings compare by
                // value.
                if (!(
                    ShowSymbols == gOptions.ShowSymbols &&
                    ConnectPoints == gOptions.ConnectPoints &&
                    MinimumXValue == gOptions.MinimumXValue &&
                    MaximumXValue == gOptions.MaximumXValue &&
                    MinimumYValue == gOptions.MinimumYValue &&
                    MaximumYValue == gOptions.MaximumYValue &&
                    AutoscaleXAxis == gOptions.AutoscaleXAxis &&
                    AutoscaleYAxis == gOptions.AutoscaleYAxis &&
                    ShowXAxisMajorGridlines == gOptions.ShowXAxisMajorGridlines &&
                    ShowYAxisMajorGridlines == gOptions.ShowYAxisMajorGridlines &&
                    ShowXAxisMinorGridlines == gOptions.ShowXAxisMinorGridlines &&
                    ShowYAxisMinorGridlines == gOptions.ShowYAxisMinorGridlines &&
                    XAxisLabel == gOptions.XAxisLabel &&
                    YAxisLabel == gOptions.YAxisLabel &&
                    XAxisScaleProperty == gOptions.XAxisScaleProperty &&
                    YAxisScaleProperty == gOptions.YAxisScaleProperty) ||
                    ShowDataCoordinates != gOptions.ShowDataCoordinates)
                    return false;
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion //Graph Options 

        // These Axis Details coupled with the SelectedAxisType are used primarily for populating the Setting Panel UI
        public IAxisDetails GraphAxisDetails
        {
            get
            {
                return mGraphAxisDetails;
            }
            set
            {
                mGraphAxisDetails = value;
                OnPropertyChanged("GraphAxisDetails");
            }
        }

        // Used primarily by the UI, but in situations where this is unknown we default to the factory's default Axis Type
        public IAxisType SelectedAxisType
        {
            get
            {
                return mSelectedAxisType;
            }
            set
            {
                // If details exist, new ones are built for the chosen type and keep the current
                // XInterval and ShowAllIntervalLabels. Otherwise they come from the factory's
                // default axis type, not from value.
                mSelectedAxisType = value;
                GraphAxisDetails = (GraphAxisDetails == null) ? new AxisTypeDetails(mAxisTypeFactory.GetDefaultAxisType()) 
                                                              : new AxisTypeDetails(mSelectedAxisType, GraphAxisDetails.XInterval, GraphAxisDetails.ShowAllIntervalLabels);
                OnPropertyChanged("SelectedAxisType");
                OnPropertyChanged("GraphAxisDetails");
            }
        }

        public IAxisLabelDetails AxisLabelDetails
        {
            get
            {
                return mAxisLabelDetails;
            }
            set
            {
                mAxisLabelDetails = value;
                OnPropertyChanged("AxisLabelDetails");
            }
        }

        // Used primarily by the UI
        public IAxisLabelStyle SelectedAxisLabelStyle
        {
            get
            {
                return mSelectedAxisLabelStyle;
            }
            set
            {
                mSelectedAxisLabelStyle = value;
                // Keeps the current InclinationAngle when switching styles. With no details yet,
                // they are built from the factory's default style instead of value.
                AxisLabelDetails = (AxisLabelDetails == null) ? new AxisLabelDetails(mLabelStyleFactory.GetDefaultLabelStyle())
                                                              : new AxisLabelDetails(mSelectedAxisLabelStyle, AxisLabelDetails.InclinationAngle);
                OnPropertyChanged("SelectedAxisLabelStyle");
                OnPropertyChanged("AxisLabelDetails");
            }
        }

        public int SignificantDigit
        {
            get
            {
                return mSignificantDigit;
            }
            set
            {
                // Stored as given without notification; SignificantDigits offers 1 to 5 as
                // choices.
                mSignificantDigit = value;
            }
        }
        public bool ShowXAxisMajorGridlines
        {
            get
            {
                return mShowXAxisMajorGridlines;
            }
            set
            {
                // The gridline setters raise no notification.
                mShowXAxisMajorGridlines = value;
            }
        }

        public bool ShowYAxisMajorGridlines
        {
            get
            {
                return mShowYAxisMajorGridlines;
            }
            set
            {
                mShowYAxisMajorGridlines = value;
            }
        }

        public string MinimumXValue
        {
            get
            {
                return mMinimumXValue;
            }
            set
            {
                // The notification makes WPF query the error indexer for this property only. The
                // partner bound is not re-checked, which is why ValidateXYMinMaxValues reassigns
                // both.
                mMinimumXValue = value;
                OnPropertyChanged("MinimumXValue");
            }
        }

        public string MaximumXValue
        {
            get
            {
                return mMaximumXValue;
            }
            set
            {
                mMaximumXValue = value;
                OnPropertyChanged("MaximumXValue");
            }
        }

        public string MinimumYValue
        {
            get
            {
                return mMinimumYValue;
            }
            set
            {
                mMinimumYValue = value;
                OnPropertyChanged("MinimumYValue");
            }
        }

        public string MaximumYValue
        {
            get
            {
                return mMaximumYValue;
            }
            set
            {
                mMaximumYValue = value;
                OnPropertyChanged("MaximumYValue");
            }
        }

        public bool IsXAxisTextBoxEnabled
        {
            get
            {
                return mIsXAxisTextBoxEnabled;
            }
            set
            {
                mIsXAxisTextBoxEnabled = value;
                OnPropertyChanged("IsXAxisTextBoxEnabled");
            }
        }

        public bool IsYAxisTextBoxEnabled
        {
            get
            {
                return mIsYAxisTextBoxEnabled;
            }
            set
            {
                mIsYAxisTextBoxEnabled = value;
                OnPropertyChanged("IsYAxisTextBoxEnabled");
            }
        }

        public bool AutoscaleXAxis
        {
            get
            {
                return mAutoscaleXAxis;
            }
            set
            {
                // For example, setting true here sets IsXAxisTextBoxEnabled to false and notifies
                // both properties.
                mAutoscaleXAxis = value;
                IsXAxisTextBoxEnabled = !mAutoscaleXAxis;
                OnPropertyChanged("AutoscaleXAxis");
            }
        }

        public bool AutoscaleYAxis
        {
            get
            {
                return mAutoscaleYAxis;
            }
            set
            {
                mAutoscaleYAxis = value;
                IsYAxisTextBoxEnabled = !mAutoscaleYAxis;
                OnPropertyChanged("AutoscaleYAxis");
            }
        }

        public AxisScale XAxisScaleProperty
        {
            get
            {
                return mXScale;
            }
            set
            {
                mXScale = value;               
                OnPropertyChanged("XAxisScaleProperty");                
            }
        }

        public AxisScale YAxisScaleProperty
        {
            get
            {
                return mYScale;
            }
            set
            {
                mYScale = value;
                OnPropertyChanged("YAxisScaleProperty");
            }
        }

        public FontViewModel GraphTitleFontType
        {
            get
            {
                return mGraphTitleFontType;
            }
            set
            {
                mGraphTitleFontType = value;
                OnPropertyChanged("GraphTitleFontType");
            }
        }

        public FontViewModel GraphAxisFontType
        {
            get
            {
                return mGraphAxisFontType;
            }
            set
            {
                mGraphAxisFontType = value;
                OnPropertyChanged("GraphAxisFontType");
            }
        }

        #region Selected barchart properties.

        public Visibility ShowBarGraphSettings
        {
            get
            {
                // The SelectedGraphType setter raises this property's notification. Every graph
                // type except BarGraph collapses these settings.
                return SelectedGraphType == GraphType.BarGraph
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        public Visibility ShowScatterPlotSettings
        {
            get
            {
                // Visible only for ScatterPlot; any other type collapses these settings.
                return SelectedGraphType == GraphType.ScatterPlot
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        public bool IsBarGraphSelected
        {
            get
            {
                return SelectedGraphType == GraphType.BarGraph;
            }
        }

        #endregion
        /// <summary>
        /// Returns the largest power of ten at or below minValue. For 350, log10 is about 2.54, the
        /// floor is 2, and the result is 100. For 0.03 the floor is -2, giving 0.01. Zero or
        /// negative input gives 0.1.
        /// </summary>
        public static double GetMinRangeForLogarithmicAxisType(double minValue)
        {
            if (minValue <= 0)
                return 0.1;

            var log10minObs = Math.Log10(minValue);
            var minLog10Exp = (int)Math.Floor(log10minObs);

            var minRange10Exp = Math.Pow(10, minLog10Exp);
            return minRange10Exp;
        }
        
        /// <summary>
        /// Returns the smallest power of ten at or above maxValue. For 350 the ceiling of about
        /// 2.54 is 3, giving 1000. Exactly 100 gives 100. Zero or negative input is treated as 1,
        /// which gives 1.
        /// </summary>
        public static double GetMaxRangeForLogarithmicAxisType(double maxValue)
        {
            var tmpValue = (maxValue > 0) ? maxValue : 1; // Shouldn't be <= 0; but just in case...
            var log10maxObs = Math.Log10(tmpValue);
            var maxLog10Exp = (int)Math.Ceiling(log10maxObs);

            var maxRange10Exp = Math.Pow(10, maxLog10Exp);
            return maxRange10Exp;
        }

        /// <summary>
        /// Returns true only when all four texts parse with the current culture and min is less
        /// than max on both axes.
        /// </summary>
        public bool ValidateXYMinMaxValues()
        {
            bool success = true;
            var minX = 0.0;
            var maxX = 0.0;
            var minY = 0.0;
            var maxY = 0.0;
            try
            {
                // The values parse in the order minX, minY, maxX, maxY. A failure stops the rest,
                // which stay 0.0, and the comparisons below still run on those partial values.
                minX = double.Parse(MinimumXValue, CultureInfo.CurrentCulture);
                minY = double.Parse(MinimumYValue, CultureInfo.CurrentCulture); //#252055 - To validate minimum values for Y- axis.
                maxX = double.Parse(MaximumXValue, CultureInfo.CurrentCulture);
                maxY = double.Parse(MaximumYValue, CultureInfo.CurrentCulture);
    }
            catch (Exception)
            {
                success = false;
            }

            // Equal bounds also fail, because an axis needs a nonzero span.
            if (minX >= maxX)
                success = false;
            else
            {
                // Reassigning raises PropertyChanged for both bounds, so WPF re-queries the error
                // indexer and clears errors left on the partner field.
                MaximumXValue = MaximumXValue;
                MinimumXValue = MinimumXValue;
            }

            if (minY >= maxY)
            {   
                success = false; 
            }
            else
            {
                MaximumYValue = MaximumYValue;
                MinimumYValue = MinimumYValue;
            }
            return success;
        }

        // Reference: The Graphic Language of Jaques Bertin - 5. Numerical Data Reduction p122
        public static void CalculateLinearScaleEndpoints(double minValue, double maxValue, out double minRange, out double maxRange)
        {
            // Both outputs stay 0 when minValue is greater than maxValue or either value is NaN,
            // because the negated comparison catches both cases.
            minRange = 0.0;
            maxRange = 0.0;

            if (!(minValue <= maxValue))
                return;

            // A single data value gets a span of one unit, for example 5 gives [5, 6].
            if (minValue == maxValue)
            {
                minRange = minValue;
                maxRange = maxValue + 1;
                return;
            }

            // Worked case for min 3 and max 47: the span is 44, GetExpandedNotation gives 4.4 and
            // 1, the half step is 0.499, and the rounding exponent is 0. RoundTo(2.501) gives 3
            // and RoundTo(47.499) gives 47. Since 3 is at most 4.4, the minimum snaps to 0, so the
            // result is [0, 47].
            var diffMinMaxTarget = maxValue - minValue;
            if (diffMinMaxTarget <= 0)
                diffMinMaxTarget = 1;

            double dstep;
            short nth10;
            GetExpandedNotation(diffMinMaxTarget, out dstep, out nth10);

            // Add half of the step to the min & max values:
            // Above "dstep" is not used as we wish to display the actual min & max values without any loss of information.
            var halfTheStep = 0.499 * Math.Pow(10, nth10 - 1);
            // The exponent is one more than the negated power of ten. A span of 0.5 has nth10 =
            // -1, so values round to 2 decimals; for example min 0.2 and max 0.7 give [0.2, 0.7].
            var roundingExponent = (-nth10 + 1) * 1.0;

            minRange = RoundTo(minValue - halfTheStep, roundingExponent);
            maxRange = RoundTo(maxValue + halfTheStep, roundingExponent);
            // A positive minimum within a tenth of the span snaps down to 0, so the axis starts at
            // the origin.
            if ((minRange > 0) && (minRange <= diffMinMaxTarget/10))
                minRange = 0;

            // With nonnegative data, a minimum pushed below zero by the half step is clamped. For
            // example, min 0 gives RoundTo(-0.499), which stays -0.499, and this line raises it to
            // 0.
            if ((minRange < 0) && (minValue >= 0))
                minRange = 0;

            // Likewise, a negative maximum within a tenth of the span snaps up to 0.
            if ((maxRange < 0) && (-maxRange <= diffMinMaxTarget/10))
                maxRange = 0;

            // Check step to see if m_maxtrange has to be m_minvalue or m_minrange has to be m_maxvalue
            // They also can be left as is, if everything is OK    
            if (maxRange < maxValue)
                maxRange = maxValue;

            if ((minRange > minValue) && (minRange != 0))
                minRange = minValue;
        }

        // Reference: The Graphic Language of Jaques Bertin - 5. Numerical Data Reduction p74
        // This method gives back the expanded notation of a float : value = z010
        private static void GetExpandedNotation(double dvalue, out double dstep, out short tenfactor)
        {
            // Splits dvalue into a mantissa in [1, 10) and a power of ten. For example 44 gives
            // 4.4 and 1, and 0.05 gives 5 and -2. A negative value keeps its sign, so -0.03 gives
            // -3 and -2. Zero skips both loops and gives 0 and 0.
            dstep = 0.0;
            tenfactor = 0;

            // Get the sign
            short iSigne;
            if (dvalue < 0)
            {
                iSigne = -1;
            }
            else
            {
                iSigne = 1;
            }
            dstep = dvalue * iSigne;

            // Normalization
            while (dstep >= 10)
            {
                dstep = dstep/10.0;
                ++tenfactor;
            }

            // The dtoof threshold is just below 1, so floating-point results like 0.9999999999 are
            // not pushed to 9.999 with one extra decimade.
            var dtoof = 1.0 - mDoubleRealZero;

            while (dstep < dtoof && dstep > 0)
            {
                dstep = dstep*10;
                --tenfactor;
            }
            dstep *= iSigne;
        }

        // This method check the rounding parameters. If they are not errorless, the rounding was 
        // not performed exactly as wished, well be limited with this precision
        // 
        // "tenfactor" can be positive or negative
        //       if it is is positive, round value by using "bias",  e.g. 5.66 with a tenfactor=1 will give 5.70
        //       if it is negative, round value to superior order, e.g. 154784.25 will give 155000
        //       we call this method with the oposite "tenfactor", as the value here "exponent", e.g. to round at 10 decimals we exponent = 1e-10;
        //
        // Reference : The Graphic Language of Jaques Bertin - 5. Numerical Data Reduction p74

        private static double RoundTo(double dvalue, double tenfactor)
        {
            // For positive values, tenfactor is truncated toward zero. A positive tenfactor is
            // used as a count of decimals, and zero or negative scales by 10 to that power and
            // rounds half up. For example (47.499, 0) gives floor(47.999) = 47. A non-positive
            // dvalue is returned unchanged unless tenfactor is negative, in which case Math.Round
            // rounds it to an integer, with halves going to the even neighbour.
            if (dvalue > 0)
            {
                if (tenfactor > 0)
                {
                    tenfactor = Math.Floor(tenfactor);  // int part of the double precision
                }
                else if (tenfactor < 0)
                {
                    tenfactor = Math.Ceiling(tenfactor); // int part of the double precision
                }

                if (tenfactor > 0)
                {
                    // big value correction
                    string sTruncedValue = String.Format(CultureInfo.CurrentCulture,"{0:F" + tenfactor.ToString(CultureInfo.CurrentCulture)+"}", dvalue);
                    dvalue = Convert.ToDouble(sTruncedValue, CultureInfo.CurrentCulture);
                }
                else
                {
                    tenfactor = Math.Pow(10, (int)tenfactor);
                    if (dvalue >= 0)
                    {
                        dvalue = Math.Floor(tenfactor*dvalue + 0.5 + mDoubleEpsilon)/tenfactor;
                    }
                    else
                    {
                        dvalue = Math.Ceiling(tenfactor*dvalue - 0.5 - mDoubleEpsilon)/tenfactor;
                    }
                }
            }
            else
            {
                if (tenfactor < 0)
                {
                    dvalue = Math.Round(dvalue);
                }
            }

            return dvalue;
        }

        #region AxisTypeDetails

        /// <summary>
        /// Pushes every setting into graphOptions through its setters, so its notifications and
        /// derived flags update. Order matters: EditableXAxisLabelStyle and AxisLabelStyles are set
        /// before EnableCustomXAxisLabels, whose setter uses them.
        /// </summary>
        public void CopyTo(GraphOptions graphOptions)
        {
            graphOptions.ShowSymbols = ShowSymbols;
            graphOptions.ShowDataCoordinates = ShowDataCoordinates;
            graphOptions.ConnectPoints = ConnectPoints;
            graphOptions.MinimumXValue = MinimumXValue;
            graphOptions.MaximumXValue = MaximumXValue;
            graphOptions.MinimumYValue = MinimumYValue;
            graphOptions.MaximumYValue = MaximumYValue;
            graphOptions.AutoscaleXAxis = AutoscaleXAxis;
            graphOptions.AutoscaleYAxis = AutoscaleYAxis;
            graphOptions.ShowXAxisMajorGridlines = ShowXAxisMajorGridlines;
            graphOptions.ShowYAxisMajorGridlines = ShowYAxisMajorGridlines;
            graphOptions.ShowXAxisMinorGridlines = ShowXAxisMinorGridlines;
            graphOptions.ShowYAxisMinorGridlines = ShowYAxisMinorGridlines;
            graphOptions.XAxisLabel = XAxisLabel;
            graphOptions.YAxisLabel = YAxisLabel;
            graphOptions.XAxisScaleProperty = XAxisScaleProperty;
            graphOptions.YAxisScaleProperty = YAxisScaleProperty;
            graphOptions.GraphTitleFontType = GraphTitleFontType;
            graphOptions.GraphAxisFontType = GraphAxisFontType;
            graphOptions.SelectedGraphType = SelectedGraphType;
            graphOptions.AxisLabelStyles = AxisLabelStyles;
            graphOptions.AxisTypes = AxisTypes;
            // This setter rebuilds the target's details from its old interval settings, and the
            // next line replaces them with a copy of this instance's details.
            graphOptions.SelectedAxisType = SelectedAxisType;
            graphOptions.GraphAxisDetails = new AxisTypeDetails(GraphAxisDetails);
            graphOptions.AxisLabelStyles = AxisLabelStyles;
            graphOptions.SelectedAxisLabelStyle = SelectedAxisLabelStyle;
            graphOptions.AxisLabelDetails = new AxisLabelDetails(AxisLabelDetails);
            graphOptions.SelectedGraphType = SelectedGraphType;
            graphOptions.ShowChartLabel = ShowChartLabel;
            graphOptions.SignificantDigit = SignificantDigit;
            graphOptions.ShowVerticalBarValue = ShowVerticalBarValue;
            graphOptions.AxisLabelStyles = AxisLabelStyles;

            graphOptions.CustomXAxisLabels = CustomXAxisLabels.Select(obj => new CustomAxisLabel(obj)).ToList();
            graphOptions.EditableXAxisLabelStyle = EditableXAxisLabelStyle;
            // Unlike the copy constructor, this goes through the setter. When true, it can switch
            // the target's SelectedAxisLabelStyle to the editable style after that style was
            // copied above.
            graphOptions.EnableCustomXAxisLabels = EnableCustomXAxisLabels;
        }


        private IAxisDetails mGraphAxisDetails;
        private IAxisType mSelectedAxisType;

        private IAxisLabelDetails mAxisLabelDetails;
        private IAxisLabelStyle mSelectedAxisLabelStyle;
        #endregion

        #region IDataErrorInfo Members
        public string Error
        {
            // Always null, so only per-property messages from the indexer are reported.
            get { return null; }
        }

        /// <summary>
        /// WPF calls this with a bound property name, and a null result means the field is valid.
        /// </summary>
        public string this[string columnName]
        {   
            get 
            {
                string result = null;
                return GetValidationErrorMessage(result, columnName);
            }
        }

        /// <summary>
        /// Names not handled by the switch return result unchanged, which the indexer passes as
        /// null.
        /// </summary>
        private string GetValidationErrorMessage(string result, string columnName)
        {
            var lowerX = 0.0;
            var upperX = 0.0;
            var lowerY = 0.0;
            var upperY = 0.0;
            switch (columnName)
            {
                // Null, empty or non-numeric text gives InputValueNotCorrect. A range error is
                // reported only when the partner bound also parses, and equal bounds count as min
                // greater than max.
                case "MinimumXValue":
                    if (!double.TryParse(MinimumXValue, NumberStyles.Float, CultureInfo.CurrentCulture, out lowerX))
                    {
                        result = Resources.InputValueNotCorrect;
                        break;
                    }

                    if (double.TryParse(MaximumXValue, NumberStyles.Float, CultureInfo.CurrentCulture, out upperX))
                    {
                        if (lowerX >= upperX)
                            result = Resources.MinimumGreaterThanMaximum;
                    }
                    break;
                
                // The three remaining cases mirror the first for the other bounds. Each reports
                // its own parse failure first, then compares against the partner bound only when
                // that bound parses.
                case "MaximumXValue":
                    if (!double.TryParse(MaximumXValue, NumberStyles.Float, CultureInfo.CurrentCulture, out upperX))
                    {
                        result = Resources.InputValueNotCorrect;
                        break;
                    }

                    if (double.TryParse(MinimumXValue, NumberStyles.Float, CultureInfo.CurrentCulture, out lowerX))
                    {
                        if (upperX <= lowerX)
                            result = Resources.MinimumGreaterThanMaximum;
                    }
                    break;

                case "MinimumYValue":
                    if (!double.TryParse(MinimumYValue, NumberStyles.Float, CultureInfo.CurrentCulture, out lowerY))
                    {
                        result = Resources.InputValueNotCorrect;
                        break;
                    }

                    if (double.TryParse(MaximumYValue, NumberStyles.Float, CultureInfo.CurrentCulture, out upperY))
                    {
                        if (lowerY >= upperY)
                            result = Resources.MinimumGreaterThanMaximum;
                    }
                        break;
                
                case "MaximumYValue":
                    if (!double.TryParse(MaximumYValue, NumberStyles.Float, CultureInfo.CurrentCulture, out upperY))
                    {
                        result = Resources.InputValueNotCorrect;
                        break;
                    }

                    if (double.TryParse(MinimumYValue, NumberStyles.Float, CultureInfo.CurrentCulture, out lowerY))
                    {
                        if (upperY <= lowerY)
                            result = Resources.MinimumGreaterThanMaximum;
                    }
                    break;
            }
            return result;

           
        }
        #endregion

        public GraphType SelectedGraphType
        {
            get
            {
                return mSelectedGraphType;
            }
            set
            {
                // Notifies only on a real change, and it also raises the notifications for the
                // three properties derived from the graph type.
                if (mSelectedGraphType != value)
                {
                    mSelectedGraphType = value;
                    OnPropertyChanged("SelectedGraphType");
                    OnPropertyChanged("ShowBarGraphSettings");
                    OnPropertyChanged("ShowScatterPlotSettings");
                    OnPropertyChanged("IsBarGraphSelected");
                }
            }
        }

        #region ICustomXAxis
        public bool EnableCustomXAxisLabels
        {
            get
            {
                return mEnableCustomXAxisLabels;
            }
            set
            {
                // Turning this on, when an editable style exists and is not already selected,
                // selects that style, which also rebuilds AxisLabelDetails while keeping its
                // inclination. Notifications are raised only in that branch; turning it off raises
                // none.
                mEnableCustomXAxisLabels = value;
                var customLabelStyle = GetEditableLabelStyle();
                if (mEnableCustomXAxisLabels && customLabelStyle != null && SelectedAxisLabelStyle != customLabelStyle)
                {
                    SelectedAxisLabelStyle = customLabelStyle;
                    OnPropertyChanged("EnableCustomXAxisLabels");
                    OnPropertyChanged("LabelStyle");
                }
            }
        }
        
        public IList<CustomAxisLabel> CustomXAxisLabels
        {
            get
            {
                return mCustomXAxisLabels;
            }
            set
            {
                // Replaces the list reference without notification, and later Add and Clear calls
                // act on the new list.
                mCustomXAxisLabels = value;
            }
        }

        // Returns the wpf-data-label value corresponding
        // to a custom (x-)axis label name.
        public double? GetCustomXAxisLabelValue(string customName, string axisTypeName)
        {
            // Matches on both custom name and axis type, and the first match wins. Null means no
            // label has that name for that axis type.
            var customLabel = mCustomXAxisLabels.FirstOrDefault(x => x.CustomName == customName && x.AxisType == axisTypeName);

            return customLabel == null ? (double?) null : customLabel.DataValue;
        }

        #region Add/Get/ClearCustomAxisLabel(s)
        // Adds a value to label name to the chart view model.
        public void AddCustomXAxisLabel(double value, string customName, string axisTypeName)
        {
            // Finds an entry by exact double equality on the data value plus axis type. If one is
            // found it is renamed; otherwise a new entry is added with an empty current name.
            var currentItem = mCustomXAxisLabels.FirstOrDefault(x => x.DataValue == value && x.AxisType == axisTypeName);

            AddCustomAxisLabel(currentItem, value, customName, axisTypeName);
        }

        // Adds a wpf-data-value/(x-)axis-label-value to the collection.
        public void AddCustomXAxisLabel(double defaultValue, string currentName, string customName, string axisTypeName)
        {
            // Finds the entry by its current Name and axis type instead, and passes currentName on
            // for a new entry.
            var currentItem = mCustomXAxisLabels.FirstOrDefault(x => x.Name == currentName && x.AxisType == axisTypeName);
            AddCustomAxisLabel(currentItem, defaultValue, customName, axisTypeName, currentName);
        }

        // Adds a collection of (x-)axis label names to the chart view model.
        private void AddCustomAxisLabel(CustomAxisLabel currentItem, double defaultValue, string customName, string axisTypeName, string currentName = "")
        {
            // No entry means a new label is appended. An existing entry only gets its CustomName
            // replaced, so its data value and name stay as they were.
            if (currentItem == null)
            {
                mCustomXAxisLabels.Add(new CustomAxisLabel(defaultValue, customName, axisTypeName, currentName));
            }
            else
            {
                // Supports custom name.
                currentItem.CustomName = customName;
            }
        }

        // Given an (x-)axis data (wpf data label) value, returns the 
        // label name from the chart view model.
        public string GetCustomXAxisLabel(double value, string axisTypeName)
        {
            // Exact double equality is used, so a value that differs only by rounding finds no
            // label and null is returned.
            var currentItem = mCustomXAxisLabels.FirstOrDefault(
                x => x.DataValue == value && x.AxisType == axisTypeName);
            return currentItem == null ? null : currentItem.CustomName;
        }

        // Clears all custom (x-)axis labels associated with a wpf axis type.
        public void ClearCustomXAxisLabels(string axisTypeName)
        {
            // The matches are copied to a list first, because removing from mCustomXAxisLabels
            // while enumerating the Where query would invalidate the enumerator.
            var toBeRemoved = mCustomXAxisLabels.Where(x => x.AxisType == axisTypeName).ToList();
            foreach (var item in toBeRemoved)
            {
                mCustomXAxisLabels.Remove(item);
            }
        }

        // Removes all custom (x-)axis labels.
        public void ClearCustomXAxisLabels()
        {
            mCustomXAxisLabels.Clear();
        }
        #endregion

        // Returns the editable axis label style from the available
        // axis label styles if available; otherwise returns null.
        private IAxisLabelStyle GetEditableLabelStyle()
        {
            if (AxisLabelStyles != null && EditableXAxisLabelStyle != null 
                && !string.IsNullOrEmpty(EditableXAxisLabelStyle.Name))
            {
                // Returns the AxisLabelStyles instance that has the editable style's name, so the
                // selection is an item in the collection the UI binds to. First throws
                // InvalidOperationException if no name matches.
                return AxisLabelStyles.First(x => x.Name == EditableXAxisLabelStyle.Name);
            }
            return null;
        }
        #endregion //ICustomXAxis
    }
}
