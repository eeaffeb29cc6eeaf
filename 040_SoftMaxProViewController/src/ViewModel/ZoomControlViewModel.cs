/*
 * Backs a zoomed graph of selected plate wells or cuvettes. It wraps the chosen wells in new view
 * models, reads axis ranges, labels and reduction results from the PlateOrCuvetteSetSection given
 * to the constructor, and builds legend entries and indicator-line points for the view. Raw and
 * reduced Y ranges are stored side by side, and IsReducedDataDisplay picks which one the public
 * limits report. The reduced range is filled only by GetRawAndReducedValues or
 * UpdateRangeAsPerGraphOptions, so one of them must run before reduced limits or indicator points
 * are used. RoundToNearestDecimalPlace widens limits to round values, with a step that grows with
 * magnitude.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.PlateControl.ViewModel;
using GALRARIX.PlateControl.WellControls.ViewModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Reduction.ViewModel;
using DocumentModels = DocumentModelWrapper;
using System.Diagnostics.CodeAnalysis;

namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// Only the ZoomGraphLegendUCViewModel and IsRawDataSelected setters raise change
    /// notifications; IsScaleToData and IsReducedDataDisplay change without notifying the view.
    /// </summary>
    public class ZoomControlViewModel : GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NotifyPropertyChanged
    {
        #region // Instance Variables

        /// <summary>
        /// Set only when the section's runtime type is exactly CuvetteSetSection, so a subclass
        /// would not match. UpdateCuvetteWells reads it, so that call needs a cuvette section.
        /// </summary>
        private CuvetteSetSection mControllerCuvetteSetSection;

        private LegendUCViewModel mLegendViewModel;

        private GraphOptions mGraphOptions;

        private Collection<WellControlViewModel> mSelectedWellList;

        private MeasurementInfo mMeasurementInfo;

        /// <summary>
        /// Legend threshold: with up to 8 selected wells UpdateLegend lists each well with its
        /// sample, VMax and R² columns. With 9 or more it hides the well list and shows only
        /// wavelengths.
        /// </summary>
        private const int NumOfWellsToDisplayInLegend = 8;

        private bool mIsScaleToData;

        private bool mIsReducedDataDisplay;

        private bool mIsRawDataSelected;

        /// <summary>
        /// Source of every range, label, reduction setting and result used here; assigned once by
        /// the constructor.
        /// </summary>
        private PlateOrCuvetteSetSection mPlateOrCuvetteSetSection;

        private ReductionViewModel mOldReductionViewModel;

        #endregion

        #region // Properties

        /// <summary>
        /// Built on each read from the section name followed by the Graph and Raw resource strings.
        /// </summary>
        public string Title
        {
            get
            {
                string rawStr = ViewController.Properties.Resources.Raw;
                string title = mPlateOrCuvetteSetSection.Name + ViewController.Properties.Resources.Graph + rawStr;
                return title;
            }
        }

        public bool IsScaleToData
        {
            get
            {
                return mIsScaleToData;
            }
            set
            {
                mIsScaleToData = value;
            }
        }

        /// <summary>
        /// The getter goes through LegendViewModel to the same mLegendViewModel field. The setter
        /// raises the change notification under this property's name only.
        /// </summary>
        public LegendUCViewModel ZoomGraphLegendUCViewModel
        {
            get
            {
                return LegendViewModel;
            }
            set
            {
                mLegendViewModel = value;
                OnPropertyChanged("ZoomGraphLegendUCViewModel");
            }
        }

        public GraphOptions GraphOptionsViewModel
        {
            get
            {
                return mGraphOptions;
            }
        }

        public MeasurementInfo MeasurementInfo
        {
            get
            {
                return mMeasurementInfo;
            }
        }

        public bool IsRawDataSelected
        {
            get
            {
                return mIsRawDataSelected;
            }
            set
            {
                mIsRawDataSelected = value;
                OnPropertyChanged("IsRawDataSelected");
            }
        }

        public Collection<WellControlViewModel> SelectedWellList
        {
            get
            {
                return mSelectedWellList;
            }
        }

        public double MinXValue
        {
            get
            {
                return minXValue;
            }
        }

        public double MaxXValue
        {
            get
            {
                return maxXValue;
            }
        }

        /// <summary>
        /// Picks one of the two stored ranges on each read, so toggling IsReducedDataDisplay
        /// changes the reported limits without recomputing anything.
        /// </summary>
        public double MinYValueForRawOrReduced
        {
            get
            {
                return IsReducedDataDisplay ? minYValueForReduced : minYValueForRaw;
            }
        }

        public double MaxYValueForRawOrReduced
        {
            get
            {
                return IsReducedDataDisplay ? maxYValueForReduced : maxYValueForRaw;
            }

        }

        /// <summary>
        /// Builds two ReductionViewModels from the same initialization parameters and reader
        /// dictionary, each with the result of its own Clone() call on the section's reduction
        /// settings. One is returned and the other is stored in mOldReductionViewModel.
        /// </summary>
        public ReductionViewModel GetReductionViewModel()
        {
            ReductionViewModelInitializationParameters initializationParameter = mPlateOrCuvetteSetSection.GetReductionViewModelInitializationParameters();

            ReaderDictionary readerSetting_editor = mPlateOrCuvetteSetSection.CurrentReaderSettings.GetReaderDictionary();
            var reductionOptions_bestfit = new ReductionViewModel(initializationParameter,
                mPlateOrCuvetteSetSection.ReductionSettings.Clone(), readerSetting_editor);

            mOldReductionViewModel = new ReductionViewModel(initializationParameter,
                mPlateOrCuvetteSetSection.ReductionSettings.Clone(), readerSetting_editor);
            return reductionOptions_bestfit;
        }

        /// <summary>
        /// X range shared by raw and reduced display. It is set by the constructor for top and
        /// bottom reads and by UpdateRangeAsPerGraphOptions.
        /// </summary>
        private double minXValue;

        private double maxXValue;

        /// <summary>
        /// Raw Y range, rounded outward by the constructor and by GetRawAndReducedValues.
        /// </summary>
        private double minYValueForRaw;

        private double maxYValueForRaw;

        /// <summary>
        /// Reduced Y range. It stays zero until GetRawAndReducedValues, or
        /// UpdateRangeAsPerGraphOptions in reduced display, assigns it.
        /// </summary>
        private double minYValueForReduced;

        private double maxYValueForReduced;

        /// <summary>
        /// Six entries that the wavelength-combination checks below compare against the combination
        /// text.
        /// </summary>
        private string[] mStandardWavelengths = { "!Lm1", "!Lm2", "!Lm3", "!Lm4", "!Lm5", "!Lm6" };

        public bool IsReducedDataDisplay
        {
            get
            {
                return mIsReducedDataDisplay;
            }
            set
            {
                mIsReducedDataDisplay = value;
            }
        }

        public LegendUCViewModel LegendViewModel
        {
            get
            {
                return mLegendViewModel;
            }
        }

        public PlateOrCuvetteSetSection ZoomPlateOrCuvetteSetSection
        {
            get
            {
                return mPlateOrCuvetteSetSection;
            }
        }

        #endregion

        #region // Constructors
        /// <summary>
        /// Steps run in this order: the wells are wrapped first, then the display flags and the
        /// cuvette reference are taken from the section. Last, for top and bottom reads only, the X
        /// range and the raw Y range are read and rounded outward. Other read types leave both
        /// ranges at zero, and no read type sets the reduced range here.
        /// </summary>
        public ZoomControlViewModel(PlateOrCuvetteSetSection plateOrCuvetteSetSection,
            IEnumerable<WellControlViewModel> selectedWells)
        {
            mPlateOrCuvetteSetSection = plateOrCuvetteSetSection;
            // Needs mPlateOrCuvetteSetSection already assigned, because the wrapper type comes
            // from its RawDataWellType.
            InitializeWellControlVMs(selectedWells);
            // Labels are fixed here from the section's reduced flag;
            // GetMeasurementLabelDependingOnDisplayMode asks again for the current mode.
            mMeasurementInfo = mPlateOrCuvetteSetSection.GetMeasurementLabels(mPlateOrCuvetteSetSection.CurrentDisplayOptions.IsReducedDataSelected);
            mGraphOptions = new GraphOptions();
            // Assigned through the property so that the new legend raises a change notification.
            ZoomGraphLegendUCViewModel = new LegendUCViewModel();

            IsRawDataSelected = mPlateOrCuvetteSetSection.CurrentDisplayOptions.IsRawDataSelected;
            mIsReducedDataDisplay = mPlateOrCuvetteSetSection.CurrentDisplayOptions.IsReducedDataSelected;

            // Compares exact runtime types; UpdateLegend uses the same test to choose the cuvette
            // or well column header.
            if (plateOrCuvetteSetSection.GetType() == typeof(CuvetteSetSection))
            {
                mControllerCuvetteSetSection = (CuvetteSetSection)plateOrCuvetteSetSection;
            }

            if (plateOrCuvetteSetSection.CurrentReaderSettings.ReadType == ReadType.Top ||
                plateOrCuvetteSetSection.CurrentReaderSettings.ReadType == ReadType.Bottom)
            {
                mPlateOrCuvetteSetSection.GetXAxisRange(out minXValue, out maxXValue);
                mPlateOrCuvetteSetSection.GetYAxisRawDataRange(out minYValueForRaw, out maxYValueForRaw);
                // The raw minimum is rounded with toCeil false here, so it moves downward.
                // GetRawAndReducedValues floors it too and also caps it at zero.
                minYValueForRaw = (double)RoundToNearestDecimalPlace(minYValueForRaw, toCeil: false);
                // Example: a raw maximum of 3456 lies in (1000, 10000], so it is rounded up to the
                // next multiple of 100, giving 3500.
                maxYValueForRaw = (double)RoundToNearestDecimalPlace(maxYValueForRaw, toCeil: true);
            }
        }

        #endregion

        #region // Public Methods
        /// <summary>
        /// Scans every selected well and keeps the last one at the given row and column, so a
        /// duplicate position yields the later entry. It returns null when nothing matches.
        /// </summary>
        public WellControlViewModel GetWellVM(int rowIndex, int colIndex)
        {
            WellControlViewModel wellVM = null;

            IEnumerable<WellControlViewModel> wellCollection = SelectedWellList.Where(well => well.RowNumber == rowIndex && well.ColumnNumber == colIndex);

            foreach (WellControlViewModel well in wellCollection)
            {
                wellVM = well;
            }

            return wellVM;
        }

        /// <summary>
        /// Copies the graph option strings into the ranges. Only the Y pair for the current display
        /// mode changes, the other mode's pair is kept, and the X pair is always replaced. Each
        /// string is parsed with the current culture, so text that doesn't parse there throws a
        /// FormatException, and fields assigned before that point keep their new values.
        /// </summary>
        public void UpdateRangeAsPerGraphOptions()
        {
            if (IsReducedDataDisplay)
            {
                minYValueForReduced = double.Parse(mGraphOptions.MinimumYValue, CultureInfo.CurrentCulture);
                maxYValueForReduced = double.Parse(mGraphOptions.MaximumYValue, CultureInfo.CurrentCulture);
            }
            else
            {
                minYValueForRaw = double.Parse(mGraphOptions.MinimumYValue, CultureInfo.CurrentCulture);
                maxYValueForRaw = double.Parse(mGraphOptions.MaximumYValue, CultureInfo.CurrentCulture);
            }

            minXValue = double.Parse(mGraphOptions.MinimumXValue, CultureInfo.CurrentCulture);
            maxXValue = double.Parse(mGraphOptions.MaximumXValue, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Collects one point per wavelength for a single time step of the cuvette behind the given
        /// well, keyed by wavelength index. The result is empty when the cuvette has no data or
        /// dataSetIndex is not below the cuvette's last time index. Wavelengths whose Y value is
        /// NaN are left out, so keys can have gaps: for example, keys 0 and 2 when wavelength 1 is
        /// NaN.
        /// </summary>
        public Dictionary<ushort, Point> UpdateCuvetteWells(GraphWellVM well, int dataSetIndex)
        {
            Dictionary<ushort, Point> lamdaVsCorrectedValues = new Dictionary<ushort, Point>();

            ushort cuvetteIndex = (ushort)mControllerCuvetteSetSection.GetCuvetteIndex(well.WellIndex);

            int currentTimeIndex = mControllerCuvetteSetSection.GetLastCuvetteTimeIndex(cuvetteIndex);
            // An index equal to the last time index already counts as out of range here.
            if (!mControllerCuvetteSetSection.GetCuvetteHasData(cuvetteIndex) ||
                dataSetIndex >= currentTimeIndex)
            {
                return lamdaVsCorrectedValues;
            }

            ushort numWavelengths = (ushort)mControllerCuvetteSetSection.GetNumberSpectralSamples(cuvetteIndex);

            for (ushort lambdaIndex = 0; lambdaIndex < numWavelengths; lambdaIndex++)
            {
                double xValue = mControllerCuvetteSetSection.GetMeasurementXValue(cuvetteIndex, (ushort)dataSetIndex, lambdaIndex);
                double yValue = mControllerCuvetteSetSection.GetMeasurementYValue(cuvetteIndex, (ushort)dataSetIndex, lambdaIndex);

                if (!double.IsNaN(yValue))
                {
                    lamdaVsCorrectedValues.Add(
                        lambdaIndex,
                        new Point(xValue, yValue));
                }
            }

            return lamdaVsCorrectedValues;
        }

        /// <summary>
        /// Builds new point sets only for traces whose name contains the indicator trace name and
        /// that already hold points. OffScale and VMaxLine draw the fitted VMax line for the well.
        /// PointToPoint, MaxSlopeOverX, K and K5PL draw a vertical marker. Any other reduction
        /// option still adds the trace, paired with an empty collection.
        /// </summary>
        public Dictionary<TraceVM, Collection<Point>> GetTracesWithUpdatedPoints(GraphWellVM well)
        {
            var tracePointsDictionary = new Dictionary<TraceVM, Collection<Point>>();

            foreach (TraceVM trace in well.Traces)
            {
                if (trace.Name.Contains(ViewController.Properties.Resources.IndicatorTraceName) &&
                    trace.GetPointsCount() > 0)
                {
                    // A null section skips the trace entirely, so it is absent from the dictionary
                    // rather than mapped to an empty set.
                    if (ZoomPlateOrCuvetteSetSection != null)
                    {
                        Collection<Point> points = new Collection<Point>();

                        switch (ZoomPlateOrCuvetteSetSection.ReductionSettings.ReductionOption)
                        {
                            case DocumentModels.ReductionOptions.OffScale:
                            case DocumentModels.ReductionOptions.VMaxLine:
                                points = CalculateVMaxPoints(well);
                                break;
                            case DocumentModels.ReductionOptions.PointToPoint:
                            case DocumentModels.ReductionOptions.MaxSlopeOverX:
                            case DocumentModels.ReductionOptions.K:
                            case DocumentModels.ReductionOptions.K5PL:
                                points = CalculateIndicatorTracePoints(trace);
                                break;
                        }

                        tracePointsDictionary.Add(trace, points);
                    }
                }
            }

            return tracePointsDictionary;
        }

        /// <summary>
        /// Asks the section for labels that match the current display mode on every call, unlike
        /// MeasurementInfo, which was fixed when this object was built.
        /// </summary>
        public string GetMeasurementLabelDependingOnDisplayMode()
        {
            return mPlateOrCuvetteSetSection.GetMeasurementLabels(IsReducedDataDisplay).MeasurementUnitLabel;
        }

        /// <summary>
        /// Returns the caption for switching to the other mode: the show-raw text while reduced
        /// data is shown, and the show-reduced text otherwise.
        /// </summary>
        public string SetShowButtonContent()
        {
            if (IsReducedDataDisplay)
            {
                return ViewController.Properties.Resources.ShowRawButtonContent;
            }
            else
            {
                return ViewController.Properties.Resources.ShowReducedButtonContent;
            }
        }

        /// <summary>
        /// Applies the edited settings to the section first and only then re-reads both Y ranges,
        /// so the ranges are taken from the section once it holds the new settings.
        /// </summary>
        public void SetReductionSettings(ReductionViewModel reductionViewModel)
        {
            mPlateOrCuvetteSetSection.SetEditedReductionSettings(reductionViewModel);
            GetRawAndReducedValues();
        }


        /// <summary>
        /// Moves an axis limit outward to a round value, up when toCeil is true and down otherwise,
        /// with a step chosen from the magnitude. Values above one in size go to
        /// RoundPositiveNumber, nonzero values from -1 to 1 go to RoundLessThanOneNumber, and zero
        /// is returned as is. Example: with toCeil, 0.234 becomes 0.24 and 345 becomes 350.
        /// </summary>
        public static decimal RoundToNearestDecimalPlace(double number, bool toCeil)
        {
            try
            {
                // A magnitude exactly equal to this constant returns decimal.MaxValue directly,
                // the same value the catch below returns.
                if (Math.Abs(number) != 7.922816251426434e28)
                {
                    // Exactly 1 and -1 fail this test and take the less-than-one path.
                    if (Math.Abs(number) > 1)
                    {
                        return RoundPositiveNumber(number, toCeil);
                    }
                    else if (number != 0)
                    {
                        return RoundLessThanOneNumber(ref number, toCeil);
                    }

                    else
                    {
                        return (decimal)number;
                    }
                }
                else
                {
                    return decimal.MaxValue;
                }
            }
            catch
            {
                // Any exception ends here. NaN reaches a cast to decimal that throws
                // OverflowException, and so does a value too large for decimal, such as 1e30. Both
                // therefore yield decimal.MaxValue.
                return decimal.MaxValue;
            }
        }

        /// <summary>
        /// Rounds first to 8 decimal places, then picks the number of places from the magnitude
        /// band. (1e-8, 1e-6] keeps 8, and each tenfold step up drops one place, down to 2 places
        /// for (0.1, 1]. Example: 0.0456 falls in (0.01, 0.1], gets 3 places, and rounds up to
        /// 0.046 or down to 0.045.
        /// </summary>
        private static decimal RoundLessThanOneNumber(ref double number, bool isCeil)
        {
            number = Math.Round(number, 8);
            double absNumber = (double)Math.Abs(number);

            // Bands are chosen by absolute value, but Round returns values from -1 to 0 unchanged,
            // so for negative inputs only the 8-place rounding applies.
            if (0.00000001 < absNumber && absNumber <= 0.000001)
            {
                return Round((decimal)number, 8, isCeil);
            }
            else if (0.000001 < absNumber && absNumber <= 0.00001)
            {
                return Round((decimal)number, 7, isCeil);
            }
            else if (0.00001 < absNumber && absNumber <= 0.0001)
            {
                return Round((decimal)number, 6, isCeil);
            }
            else if (0.0001 < absNumber && absNumber <= 0.001)
            {
                return Round((decimal)number, 5, isCeil);
            }
            else if (0.001 < absNumber && absNumber <= 0.01)
            {
                return Round((decimal)number, 4, isCeil);
            }
            else if (0.01 < absNumber && absNumber <= 0.1)
            {
                return Round((decimal)number, 3, isCeil);
            }
            else if (0.1 < absNumber && absNumber <= 1)
            {
                return Round((decimal)number, 2, isCeil);
            }
            else if (absNumber < 0.00000001)
            {
                return Round((decimal)number, 3, isCeil);
            }
            else
            {
                // A magnitude of exactly 1e-8 matches no band and is returned as rounded to 8
                // places.
                return (decimal)number;
            }

        }

        /// <summary>
        /// Handles any value whose magnitude exceeds one, negative ones included, since bands are
        /// chosen by absolute value. (1, 100] rounds to hundredths. From 100 upward, each decade
        /// rounds to a tenth of its upper bound: (100, 1000] to 10s, (1000, 10000] to 100s, up to
        /// (1e6, 1e7] to 100000s. Larger magnitudes come back unrounded.
        /// </summary>
        private static decimal RoundPositiveNumber(double number, bool isCeil)
        {
            try
            {
                decimal posNumber = (decimal)Math.Abs(number);

                if (decimal.One < posNumber && posNumber <= 10)
                {
                    return Round((decimal)number, 1, isCeil);
                }
                else if (10 < posNumber && posNumber <= 100)
                {
                    return Round((decimal)number, -1, isCeil);
                }
                else if (100 < posNumber && posNumber <= 1000)
                {
                    return Round((decimal)number, -2, isCeil);
                }
                else if (1000 < posNumber && posNumber <= 10000)
                {
                    return Round((decimal)number, -3, isCeil);
                }
                else if (10000 < posNumber && posNumber <= 100000)
                {
                    return Round((decimal)number, -4, isCeil);
                }
                else if (100000 < posNumber && posNumber <= 1000000)
                {
                    return Round((decimal)number, -5, isCeil);
                }
                else if (1000000 < posNumber && posNumber <= 10000000)
                {
                    return Round((decimal)number, -6, isCeil);
                }
                else
                {
                    return (decimal)number;
                }
            }
            catch
            {
                return (decimal)number;
            }

        }

        /// <summary>
        /// powed is the step size: 10^(decimals-1) for non-negative decimals and 10^(-decimals-1)
        /// for negative ones, so both 2 and -2 give 10. Magnitudes above one with a step above one
        /// are snapped to a multiple of the step. Positive values up to one are rounded to the
        /// given number of places. A step of exactly one rounds to hundredths, and anything else,
        /// such as a value from -1 to 0, is returned unchanged.
        /// </summary>
        private static decimal Round(decimal d, int decimals, bool isCeil)
        {
            decimal powed = decimals >= 0 ? (decimal)Math.Pow(10, decimals - 1) : (decimal)Math.Pow(10, -decimals - 1);

            decimal result = d;

            if (Math.Abs(result) > decimal.One && powed > decimal.One)
            {
                // Example: for 345 with step 10 rounding up, Ceiling keeps 345 and the remainder 5
                // is topped up to 10, giving 350; rounding down subtracts the remainder, giving
                // 340. For -345 the C# remainder keeps the dividend's sign (-5), so rounding up
                // gives -340 and rounding down gives -350.
                result = isCeil ? Math.Ceiling(d) : Math.Floor(d);

                if (result % powed != decimal.Zero)
                {
                    result = isCeil ?
                        result < decimal.Zero ?
                        result - (result % powed) :
                        result + (powed - (result % powed)) :
                        result < decimal.Zero ?
                        result - (((result % powed)) + powed) :
                        result - (result % powed);
                }
            }
            else if (result > decimal.Zero && powed > decimal.One)
            {
                // Works on the double remainder against 10^-decimals. For 0.234 with 2 places the
                // remainder is about 0.004, so rounding up adds the missing 0.006 for 0.24 and
                // rounding down subtracts it for 0.23. decimal.Round then clears the
                // floating-point residue, and an exact multiple is only rounded to the given
                // places.
                result = isCeil ?
                    (double)result % (1 / Math.Pow(10, decimals)) != 0 ?
                    decimal.Round(result + (decimal)((1 / Math.Pow(10, decimals)) - ((double)result % (1 / Math.Pow(10, decimals)))), decimals) :
                    decimal.Round(result, decimals, MidpointRounding.AwayFromZero) :
                    decimal.Round(result - (decimal)((double)result % (1 / Math.Pow(10, decimals))), decimals);
            }
            else if (powed == decimal.One)
            {
                // A result of exactly 1 is returned untouched.
                if (result != decimal.One)
                {
                    result = decimal.Round(result, 3, MidpointRounding.AwayFromZero);

                    // A value off the 0.01 grid moves to the next hundredth in the requested
                    // direction: 5.234 becomes 5.24 up or 5.23 down. A value already on the grid
                    // jumps to a whole number instead: 5.23 becomes 6 up or 5 down, and 45.67
                    // becomes 46 up.
                    result = isCeil ? (result < decimal.Zero ?
                        result % (decimal)(1 / Math.Pow(10, 2)) != decimal.Zero ?
                        result - (result % (decimal)(1 / Math.Pow(10, 2))) :
                        Math.Ceiling(result) :
                        result % (decimal)(1 / Math.Pow(10, 2)) != decimal.Zero ?
                        result + (0.01m - (result % (decimal)(1 / Math.Pow(10, 2)))) :
                        Math.Ceiling(result)) :
                        (result < decimal.Zero ?
                        result % (decimal)(1 / Math.Pow(10, 2)) != decimal.Zero ?
                        result + ((result % (decimal)(1 / Math.Pow(10, 2))) - 0.01m) :
                        Math.Floor(result) :
                        result % (decimal)(1 / Math.Pow(10, 2)) != decimal.Zero ?
                        result - (result % (decimal)(1 / Math.Pow(10, 2))) :
                        Math.Floor(result));
                }
            }
            return result;
        }

        /// <summary>
        /// Re-reads both Y ranges from the section and rounds them outward: maxima upward, minima
        /// downward and then capped at zero, so every Y range includes zero. Example: a raw minimum
        /// of 12.5 floors to 12, and Math.Min then lowers it to 0. The X range is left as it is.
        /// </summary>
        public void GetRawAndReducedValues()
        {
            ZoomPlateOrCuvetteSetSection.GetYAxisRawDataRange(out minYValueForRaw, out maxYValueForRaw);
            ZoomPlateOrCuvetteSetSection.GetYAxisReducedDataRange(out minYValueForReduced,
                out maxYValueForReduced);
            // Covers a reduced range collapsed at 0, or one reported with double.MinValue as
            // maximum while the minimum is 0. The maximum becomes 1, giving a 0 to 1 axis.
            if (minYValueForReduced == 0 && (minYValueForReduced == maxYValueForReduced || maxYValueForReduced == double.MinValue))
            {
                maxYValueForReduced = 1;
            }
            else
            {
                maxYValueForReduced = (double)RoundToNearestDecimalPlace(maxYValueForReduced, toCeil: true);
            }

            maxYValueForRaw = (double)RoundToNearestDecimalPlace(maxYValueForRaw, toCeil: true);
            minYValueForReduced = Math.Min(0, (double)RoundToNearestDecimalPlace(minYValueForReduced, toCeil: false));
            minYValueForRaw = Math.Min(0, (double)RoundToNearestDecimalPlace(minYValueForRaw, toCeil: false));
        }

        public static bool GetIsReducedDataTraceAvailable(GraphWellVM graphWellVM)
        {
            // Looks for a trace whose name contains the reduced trace name immediately followed by
            // "0".
            return graphWellVM.Traces.Any(trace => trace.Name.Contains(ViewController.Properties.Resources.ReducedDataTraceName + "0"));
        }

        public static bool GetIsIndicatorTraceAvailable(GraphWellVM graphWellVM)
        {
            // Uses exact name equality, unlike the Contains tests elsewhere, so a trace whose name
            // only includes the indicator name does not count.
            return graphWellVM.Traces.Any(trace => trace.Name.Equals(ViewController.Properties.Resources.IndicatorTraceName));
        }

        /// <summary>
        /// Scans the points of every selected well and returns the extremes, skipping points with a
        /// NaN coordinate. When no point qualifies, the outputs keep their starting values, so the
        /// minimum exceeds the maximum. The minXValue and maxXValue parameters hide the fields of
        /// those names, so the stored axis range is not changed.
        /// </summary>
        public void GetMaxAndMinXAndYValueFromWells(out double minYValue, out double maxYValue,
            out double minXValue, out double maxXValue)
        {
            minYValue = double.MaxValue;
            maxYValue = double.MinValue;
            minXValue = double.MaxValue;
            maxXValue = double.MinValue;
            
            foreach (WellControlViewModel wellCtrlVM in mSelectedWellList)
            {
                // Expects every selected well to be a GraphWellVM here, since the cast result's
                // Traces are read directly.
                GraphWellVM graphWellVM = wellCtrlVM as GraphWellVM;

                IEnumerable<TraceVM> traceVMList = new List<TraceVM>();

                if (IsReducedDataDisplay)
                {
                    traceVMList = graphWellVM.Traces.Where(
                        traceVM => traceVM.Name.Contains(ViewController.Properties.Resources.ReducedDataTraceName));
                }
                else
                {
                    // Raw points are taken from every trace that is neither the indicator nor reduced data.
                    traceVMList = graphWellVM.Traces.Where(
                        traceVM => !traceVM.Name.Equals(ViewController.Properties.Resources.IndicatorTraceName) &&
                        !traceVM.Name.Contains(ViewController.Properties.Resources.ReducedDataTraceName));
                }

                foreach (TraceVM traceVM in traceVMList)
                {
                    IEnumerable<Point> points = from x in traceVM.GetPoints() where !(double.IsNaN(x.X) || double.IsNaN(x.Y)) select x;

                    foreach (Point point in points)
                    {
                        maxYValue = Math.Max(point.Y, maxYValue);
                        minYValue = Math.Min(point.Y, minYValue);
                        maxXValue = Math.Max(point.X, maxXValue);
                        minXValue = Math.Min(point.X, minXValue);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the legend: Clear runs first, and then every entry is added again. With up to
        /// eight wells, each gets a symbol, a name and a sample name, and for top and bottom reads
        /// its reduced value; top reads also set the indicator columns from the reduction option.
        /// The wavelength list is added at the end in every case, though AddLamdaLegend adds
        /// nothing in reduced display.
        /// </summary>
        public void UpdateLegend()
        {
            ZoomGraphLegendUCViewModel.Clear();
            ZoomGraphLegendUCViewModel.IsWavelengthVisible = !IsReducedDataDisplay;
            if (SelectedWellList.Count <= NumOfWellsToDisplayInLegend)
            {
                ZoomGraphLegendUCViewModel.IsVMaxVisible = false;
                ZoomGraphLegendUCViewModel.IsWellsVisible = true;
                ZoomGraphLegendUCViewModel.IsRSquareVisible = false;
                // The VMax point count and the indicator title are set once before the loop;
                // MaxSlopeOverX later replaces VMaxPoints with the onset value.
                ZoomGraphLegendUCViewModel.VMaxPoints = mPlateOrCuvetteSetSection.ReductionSettings.VMaxPoints.ToString(CultureInfo.CurrentCulture);
                ZoomGraphLegendUCViewModel.IndicatorTraceTitle = ReductionOptionComboItem.
                            GetDisplayStringForReductionOption(mPlateOrCuvetteSetSection.ReductionSettings.ReductionOption);
                ZoomGraphLegendUCViewModel.IsSampleNameVisible = CheckIfSelectedWellsAreAssignedToGroup();

                foreach (WellControlViewModel wellControlViewModel in SelectedWellList)
                {
                    GraphWellVM graphWell = wellControlViewModel as GraphWellVM;
                    if (graphWell != null)
                    {
                        // The well's symbol comes from its first trace, drawn in gray, so each
                        // graph well needs at least one trace.
                        TraceVM traceVM = graphWell.Traces.ElementAt(0);
                        ZoomGraphLegendUCViewModel.AddToWellListItems(
                            ImageFactory.GetImage(traceVM.SymbolName, System.Drawing.Color.Gray, traceVM.SymbolsSize, traceVM.SymbolsSize,1),
                            graphWell.Name
                            );
                    }

                    // The sample text is seven spaces when no sample contains the well; otherwise
                    // the key of the first matching sample is used.
                    string sampleName = "       ";
                    foreach (var item in mPlateOrCuvetteSetSection.TemplatePlate.PlateSamples)
                    {
                        if (item.Value.Contains(wellControlViewModel.GetWell()))
                        {
                            sampleName = item.Key.ToString();
                            break;
                        }
                    }
                    ZoomGraphLegendUCViewModel.AddToSampleValues(sampleName);

                    if (mPlateOrCuvetteSetSection.CurrentReaderSettings.ReadType == ReadType.Top ||
                        mPlateOrCuvetteSetSection.CurrentReaderSettings.ReadType == ReadType.Bottom)
                    {
                        // The reduced value is the well's label text with the Reduced resource
                        // plus ": " removed; a null label stays null.
                        string vMaxValue = graphWell.LabelData;
                        vMaxValue = vMaxValue?.Replace(ViewController.Properties.Resources.Reduced + ": ", "");
                        ZoomGraphLegendUCViewModel.AddToVMaxValues(vMaxValue);

                        // Only top reads get the indicator columns; a bottom read hides VMax and
                        // R² for every well.
                        if (mPlateOrCuvetteSetSection.CurrentReaderSettings.ReadType == ReadType.Top)
                        {
                            // VMaxLine, OffScale and PointToPoint show the VMax points and an R²
                            // per well, taken from the section's VMax results and rounded to three
                            // places.
                            if (ZoomGraphLegendUCViewModel.IndicatorTraceTitle.Equals(
                                    ReductionOptionComboItem.GetDisplayStringForReductionOption(
                                        DocumentModels.ReductionOptions.VMaxLine))
                                ||
                                ZoomGraphLegendUCViewModel.IndicatorTraceTitle.Equals(
                                    ReductionOptionComboItem.GetDisplayStringForReductionOption(
                                        DocumentModels.ReductionOptions.OffScale))
                                 || ZoomGraphLegendUCViewModel.IndicatorTraceTitle.Equals(
                                        ReductionOptionComboItem.GetDisplayStringForReductionOption(
                                            DocumentModels.ReductionOptions.PointToPoint))
                                )
                            {
                                ZoomGraphLegendUCViewModel.IsVMaxVisible = true;
                                ZoomGraphLegendUCViewModel.IsRSquareVisible = true;
                                ZoomGraphLegendUCViewModel.IndicatorTitle = ViewController.Properties.Resources.VMaxPoints;
                                ZoomGraphLegendUCViewModel.AddToRSquareValues(
                                    Math.Round(mPlateOrCuvetteSetSection.GetVMaxResults(graphWell.RowNumber, graphWell.ColumnNumber).RSquared, 3).ToString(CultureInfo.CurrentCulture));
                            }
                            // MaxSlopeOverX shows the onset value instead, with a unit taken from
                            // the reader flags: OD for absorbance, RLU for luminescence, and RFU
                            // otherwise.
                            if(ZoomGraphLegendUCViewModel.IndicatorTraceTitle.Equals(
                                    ReductionOptionComboItem.GetDisplayStringForReductionOption(
                                        DocumentModels.ReductionOptions.MaxSlopeOverX)))
                            {
                                ZoomGraphLegendUCViewModel.IsRSquareVisible = false;
                                ZoomGraphLegendUCViewModel.IsVMaxVisible = true;
                                ZoomGraphLegendUCViewModel.IndicatorTitle = ViewController.Properties.Resources.Onset + " ";
                                ReaderDictionary readerSettingsEditor = ZoomPlateOrCuvetteSetSection.CurrentReaderSettings.GetReaderDictionary();
                                if (readerSettingsEditor.FindBoolItem("IsAbsorbance"))
                                {
                                    ZoomGraphLegendUCViewModel.IndicatorTitle = ZoomGraphLegendUCViewModel.IndicatorTitle +
                                                           ViewController.Properties.Resources.OD;
                                }
                                else if (readerSettingsEditor.FindBoolItem("IsLuminescence"))
                                {
                                    ZoomGraphLegendUCViewModel.IndicatorTitle = ZoomGraphLegendUCViewModel.IndicatorTitle +
                                                           ViewController.Properties.Resources.RLU;
                                }
                                else
                                {
                                    ZoomGraphLegendUCViewModel.IndicatorTitle = ZoomGraphLegendUCViewModel.IndicatorTitle +
                                                           ViewController.Properties.Resources.RFU;
                                }
                                
                                ZoomGraphLegendUCViewModel.VMaxPoints = mPlateOrCuvetteSetSection.ReductionSettings.OnsetValue.ToString(CultureInfo.CurrentCulture);
                            }
                            if (ZoomGraphLegendUCViewModel.IndicatorTraceTitle.Equals(
                                    ReductionOptionComboItem.GetDisplayStringForReductionOption(
                                        DocumentModels.ReductionOptions.Custom)))
                            {
                                // Custom shows its formula text as the title and hides the VMax
                                // and R² columns.
                                ZoomGraphLegendUCViewModel.IndicatorTraceTitle = mPlateOrCuvetteSetSection.ReductionSettings.CustomReductionFormula;
                                ZoomGraphLegendUCViewModel.IsVMaxVisible = false;
                                ZoomGraphLegendUCViewModel.IsRSquareVisible = false;
                            }

                        }
                        else
                        {
                            ZoomGraphLegendUCViewModel.IsVMaxVisible = false;
                            ZoomGraphLegendUCViewModel.IsRSquareVisible = false;
                        }
                    }
                }
                ZoomGraphLegendUCViewModel.WellDisplay = mPlateOrCuvetteSetSection.GetType() ==  typeof(CuvetteSetSection) ? ViewController.Properties.Resources.CuvetteLabel : ViewController.Properties.Resources.WellLabel;
            }
            else
            {
                // With more than eight wells the per-well list is dropped, and the wavelength list
                // is shown even in reduced display.
                ZoomGraphLegendUCViewModel.ClearWellDisplay();
                ZoomGraphLegendUCViewModel.IsWellsVisible = false;
                ZoomGraphLegendUCViewModel.IsWavelengthVisible = true;
            }
            AddLamdaLegend();
        }
        #endregion

        #region // Private Methods
        /// <summary>
        /// Builds a fresh collection holding one new view model per selected well, in input order,
        /// each constructed from the original well. The wrapper kind follows the section's
        /// RawDataWellType, and any other type gets the base WellControlViewModel.
        /// </summary>
        private void InitializeWellControlVMs(IEnumerable<WellControlViewModel> selectedWells)
        {
            mSelectedWellList = new Collection<WellControlViewModel>();
            foreach (WellControlViewModel wellControl in selectedWells)
            {
                WellControlViewModel wellControlCopy;
                switch (mPlateOrCuvetteSetSection.RawDataWellType)
                {
                    case WellTypes.TextWell:
                        wellControlCopy = new TextWellVM(wellControl);
                        break;
                    case WellTypes.GraphWell:
                        wellControlCopy = new GraphWellVM(wellControl);
                        break;
                    case WellTypes.ColorRampWell:
                        wellControlCopy = new WellPointsVM(wellControl);
                        break;
                    default:
                        wellControlCopy = new WellControlViewModel(wellControl);
                        break;
                }
                SelectedWellList.Add(wellControlCopy);
            }
        }

        /// <summary>
        /// Adds one colored circle per wavelength trace of the first selected well, numbered from
        /// 1, and only in raw display; indicator traces and the reduced trace ending in "0" are
        /// skipped. When the well has S and P values, traces come in pairs. The kept trace is
        /// labeled S and the next one, taken without a name check, is labeled P under the same
        /// number, so four traces give 1 S, 1 P, 2 S, 2 P.
        /// </summary>
        private void AddLamdaLegend()
        {
            if (SelectedWellList.Count > 0 && !IsReducedDataDisplay)
            {
                GraphWellVM graphWell = SelectedWellList[0] as GraphWellVM;
                if (graphWell != null)
                {
                    int i = 1;
                    string sandpString = (graphWell.HasSandPvalues) ? " S " : string.Empty;
                    string preString = " P ";
                    for (int index = 0; index < graphWell.Traces.Count(); index++)
                    {
                        TraceVM trace = graphWell.Traces.ElementAt(index);

                        if (!trace.Name.Contains(ViewController.Properties.Resources.IndicatorTraceName) &&
                            !trace.Name.Contains(ViewController.Properties.Resources.ReducedDataTraceName + "0"))
                        {
                            SolidColorBrush colorBrush = XamlResourceHelper.GetBrushColor(trace.ColorString);

                            ZoomGraphLegendUCViewModel.AddToLambdaItems(
                                ImageFactory.GetImage(ChartSymbol.FullCircle, System.Drawing.Color.FromArgb(colorBrush.Color.A, colorBrush.Color.R, colorBrush.Color.G, colorBrush.Color.B), 7, 7, 1),
                                ViewController.Properties.Resources.WavelengthLabel + (i).ToString(CultureInfo.CurrentCulture) + sandpString
                                );

                            if (graphWell.HasSandPvalues)
                            {
                                // Advancing index here makes the loop's own increment step past
                                // the partner trace.
                                ++index;
                                if (index < graphWell.Traces.Count())
                                {
                                    trace = graphWell.Traces.ElementAt(index);
                                    colorBrush = XamlResourceHelper.GetBrushColor(trace.ColorString);
                                    ZoomGraphLegendUCViewModel.AddToLambdaItems(
                                        ImageFactory.GetImage(ChartSymbol.FullCircle, System.Drawing.Color.FromArgb(colorBrush.Color.A, colorBrush.Color.R, colorBrush.Color.G, colorBrush.Color.B), 7, 7, 1),
                                        ViewController.Properties.Resources.WavelengthLabel + (i).ToString(CultureInfo.CurrentCulture) + preString
                                        );
                                }
                            }
                            // i counts wavelengths, not traces, so it rises once per S/P pair.
                            i++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any selected GraphWellVM lies in some sample of the template
        /// plate. Wells of other types are not checked, and an empty selection gives false.
        /// </summary>
        private bool CheckIfSelectedWellsAreAssignedToGroup()
        {
            for (int wellIndex = 0; wellIndex < SelectedWellList.Count; wellIndex++)
            {
                GraphWellVM graphWell = mSelectedWellList[wellIndex] as GraphWellVM;
                if (graphWell != null)
                {
                    foreach (KeyValuePair<GALRARIX.PlateMapModel.Sample, RowColumnCollection> item in mPlateOrCuvetteSetSection.TemplatePlate.PlateSamples)
                    {
                        if (item.Value.Contains(graphWell.GetWell()))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Takes the VMax fit results for the well's row and column and has the section turn them
        /// into plot points.
        /// </summary>
        private Collection<Point> CalculateVMaxPoints(WellControlViewModel well)
        {
            DocumentModels.VMaxResults results = mPlateOrCuvetteSetSection.GetVMaxResults((ushort)well.RowNumber, (ushort)well.ColumnNumber);
            return mPlateOrCuvetteSetSection.PointsToPlotVMax(results);
        }

        /// <summary>
        /// Produces a vertical two-point line at the trace's first X, running from the reduced
        /// maximum (rounded to 3, then 2 places) down to the reduced minimum capped at 0. Example:
        /// a reduced range of -0.5 to 1.234 at X 10 gives (10, 1.23) and (10, -0.5). It reads the
        /// reduced range fields, so they must be set first.
        /// </summary>
        private Collection<Point> CalculateIndicatorTracePoints(TraceVM traceVM)
        {
            Collection<Point> traceIndicatorPoints = new Collection<Point>();


            if (traceVM.Name.Contains(ViewController.Properties.Resources.IndicatorTraceName) &&
                traceVM.GetPointsCount() > 0)
            {
                if (ZoomPlateOrCuvetteSetSection != null)
                {
                    double y = Math.Round( maxYValueForReduced, 3);
                    traceIndicatorPoints.Add(new Point(traceVM.GetFirstPoint().X, Math.Round(y, 2)));
                    y = Math.Min(0, minYValueForReduced);
                    traceIndicatorPoints.Add(new Point(traceVM.GetFirstPoint().X, Math.Round(y, 2)));
                }
            }
            return traceIndicatorPoints;
        }

        /// <summary>
        /// Checks only the custom combination. A trimmed formula of four characters or fewer, such
        /// as any single entry of mStandardWavelengths, returns false without further checks.
        /// </summary>
        public bool SelectedCustomWavelengthCombinationHasMultipleWavelengths()
        {
            if (mPlateOrCuvetteSetSection.ReductionSettings.WavelengthCombination.Trim().Equals(ViewController.Properties.Resources.WavelengthCustom))
            {
                string formula = mPlateOrCuvetteSetSection.ReductionSettings.CustomWavelengthCombinationFormula.Trim();

                if (formula.Length > 4)
                {
                    if (CustomWavelengthCombinationFormulaHasMultipleWavelengths(formula))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool SelectedWavelengthCombinationHasMultipleWavelengths()
        {
            // For a non-custom combination, trimmed text longer than four characters counts as
            // several wavelengths; the custom combination returns false here.
            if (!mPlateOrCuvetteSetSection.ReductionSettings.WavelengthCombination.Trim().Equals(ViewController.Properties.Resources.WavelengthCustom))
            {
                if (mPlateOrCuvetteSetSection.ReductionSettings.WavelengthCombination.Trim().Length > 4)
                {
                    return true;
                }
                return mStandardWavelengths.Equals(mPlateOrCuvetteSetSection.ReductionSettings.WavelengthCombination.Trim());
            }
            return false;
        }

        private bool CustomWavelengthCombinationFormulaHasMultipleWavelengths(string formula)
        {
            // Takes the text before the first '@' as the segment compared with
            // mStandardWavelengths.
            string[] formulaSplit = formula.Split('@');

            if (formulaSplit.Length >= 1)
            {
                if (mStandardWavelengths.Equals(formulaSplit[0]))
                {
                    return false;
                }
            }

            return true;
        }


        #endregion
    }
}
