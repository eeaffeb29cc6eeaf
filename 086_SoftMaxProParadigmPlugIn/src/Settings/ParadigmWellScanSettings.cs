/*
 * Keeps the horizontal and vertical point spacing, density and well-shape handling for a well-scan
 * read, and keeps them consistent with a detection method and plate descriptor.
 * SetInformationSource attaches the method and plate, and from then on each spacing change runs
 * UpdateWellScanSettings. That method asks the method for spacing limits, clamps the selection
 * into them, writes it back and rebuilds the allowed densities. UpdateScanPointsList turns pattern
 * and densities into numbered scan points, trimming the fill grid to a circle for round wells.
 * Serialize and Deserialize use a fixed item order whose tail depends on the section version.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using SoftMaxPro.ParadigmPlugIn.Utilities;

using AMEDS = Apex.Extensibility.Device;
using AEIN = Apex.Extensibility.Interfaces;

using SoftMaxPro.ReaderInterface;
using SettingsModel = SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers;

using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    /// <summary>
    /// While no method is attached (mMethod null), the update paths return early, so spacing and
    /// density stay as last set until SetInformationSource is called.
    /// </summary>
    public class ParadigmWellScanSettings : SettingsModel.MaxlineWellScanSettings
    {

        /// <summary>
        /// These bound the number of points along one axis: GetPointSpacingLimits picks spacing
        /// limits so the method's point count stays within them, and UpdateSupportedDensities caps
        /// the density list to them.
        /// </summary>
        private const int MaxDensityAllowed = 30;
        private const int MinDensityAllowed = 2;

        #region Variables
        /// <summary>
        /// mPointSpacing is the horizontal spacing; mPointSpacingVertical follows it in every
        /// pattern except FillWellStagger, where it is set on its own.
        /// </summary>
        protected double mPointSpacing;
        protected double mPointSpacingVertical;
        private AEIN.IDetectMethod mMethod;
        protected ParadigmPlateDescriptorSettings mPlate;
        /// <summary>
        /// When true, IsPointWithinArea keeps the whole grid instead of trimming it to a circle;
        /// Deserialize sets it from the stored flag.
        /// </summary>
        private bool mHandleSquareWell;
        #endregion Variables

        #region Constructor And Destructor
        public ParadigmWellScanSettings()
        {
        }

        /// <summary>
        /// Both spacings start from the base class value; no method is attached yet, so limits and
        /// densities are not computed here.
        /// </summary>
        public ParadigmWellScanSettings(ParadigmPlateDescriptorSettings plateDescriptor) : base(plateDescriptor)
        {

            mPointSpacing = mPointSpacingVertical = base.PointSpacing;
            mPlate = plateDescriptor;
        }

        /// <summary>
        /// The scan point list is rebuilt here only when the square-well flag is set; otherwise
        /// this constructor does not rebuild it.
        /// </summary>
        public ParadigmWellScanSettings(ParadigmWellScanSettings originalObject) : base(originalObject)
        {
            Plate = originalObject.Plate;
            mPointSpacing = originalObject.mPointSpacing;
            mPointSpacingVertical = originalObject.mPointSpacingVertical;
            mHandleSquareWell = originalObject.mHandleSquareWell;
            if (originalObject.mHandleSquareWell)
                this.UpdateScanPointsList();
        }
        #endregion Constructor And Destructor

        #region Properties
        public override double PointSpacing
        {
            get { return mPointSpacing; }

            // Setting the property reruns UpdateWellScanSettings, which may clamp the value and
            // assign it again through this same setter.
            set
            {
                mPointSpacing = value;
                // Outside FillWellStagger the two axes share one spacing, so the vertical value is
                // overwritten here.
                if (mWellScanPattern != SoftMaxPro.Readers.SettingsModel.WellScanPattern.FillWellStagger)
                    mPointSpacingVertical = mPointSpacing;
                UpdateWellScanSettings();
            }
        }

        /// <summary>
        /// Changes only the vertical spacing; UpdateMethodWithSelectedPointSpacing still resets it
        /// to the horizontal value unless the pattern is FillWellStagger.
        /// </summary>
        public double PointSpacingVertical
        {
            get { return mPointSpacingVertical; }

            set
            {
                mPointSpacingVertical = value;
                UpdateWellScanSettings();
            }
        }

        public double MinPointSpacing { get; set; }

        public double MaxPointSpacing { get; set; }

        public double MinPointSpacingVertical { get; set; }

        public double MaxPointSpacingVertical { get; set; }
        /// <summary>
        /// Builds a new summary on each read: pattern, density, spacing formatted to two decimals
        /// in the current culture with the localized millimetre suffix (0.5 shows as "0.50"), and
        /// the total point count.
        /// </summary>
        public override GALRARIX.Utilities.IParameterBase ParameterSummary
        {
            get
            {
                GALRARIX.Utilities.ParameterSuite param = new GALRARIX.Utilities.ParameterSuite(ReadersCommonResourceHelper.GetString("ReadTypeTitle"));
                param.DisplayName = ReaderInterface.ReadType.WellScan.ToString(); ;

                param.AddParameter(new GALRARIX.Utilities.ValueParameter(null, ReadersCommonResourceHelper.GetString("Pattern"),
                                                                ReadersCommonResourceHelper.GetString("Pattern"),
                                                                SelectedPattern.ToString(), string.Empty));
                param.AddParameter(new GALRARIX.Utilities.ValueParameter(null, ReadersCommonResourceHelper.GetString("Density"),
                                                                ReadersCommonResourceHelper.GetString("Density"),
                                                                SelectedDensity.ToString(CultureInfo.CurrentCulture), string.Empty));
                param.AddParameter(new GALRARIX.Utilities.ValueParameter(null, ReadersCommonResourceHelper.GetString("Spacing"),
                                                                ReadersCommonResourceHelper.GetString("Spacing"),
                                                                PointSpacing.ToString("0.00", CultureInfo.CurrentCulture) + ReadersCommonResourceHelper.GetString("MillimeterString"), string.Empty));
                param.AddParameter(new GALRARIX.Utilities.ValueParameter(null, ReadersCommonResourceHelper.GetString("TotalPoints"),
                                                                ReadersCommonResourceHelper.GetString("TotalPoints"),
                                                                NumberOfScanPoints.ToString(CultureInfo.CurrentCulture), string.Empty));
                return param;
            }
        }

        #endregion Properties

        #region Other Methods
        /// <summary>
        /// Returns the runtime type, so a derived class reports itself.
        /// </summary>
        public override Type GetUIClassType()
        {
            return this.GetType();
        }

        /// <summary>
        /// The cast yields null for any other descriptor type, and then IsPointWithinArea keeps
        /// every grid point. Limits are refreshed before the update so clamping uses them, and the
        /// point list is rebuilt last from the final spacing and density.
        /// </summary>
        public override void UpdateWellScanSettings(SettingsModel.PlateDescriptor plateDescriptor)
        {
            mPlate = plateDescriptor as ParadigmPlateDescriptorSettings;
            GetPointSpacingLimits();
            this.UpdateWellScanSettings();
            this.UpdateScanPointsList();
        }

        /// <summary>
        /// Replaces mScanPoints with a new collection on each call; a pattern not listed leaves it
        /// empty.
        /// </summary>
        public override void UpdateScanPointsList()
        {
            mScanPoints = new Collection<SettingsModel.WellScanPoint>();
            switch (mWellScanPattern)
            {
                case SoftMaxPro.Readers.SettingsModel.WellScanPattern.HorizontalLine:
                    FillPointArrayIndicesForHorizontalLinePattern();
                    break;
                case SoftMaxPro.Readers.SettingsModel.WellScanPattern.VerticalLine:
                    FillPointArrayIndicesForVerticalLinePattern();
                    break;
                case SoftMaxPro.Readers.SettingsModel.WellScanPattern.Cross:
                    FillPointArrayIndicesForCrossPattern();
                    break;
                case SoftMaxPro.Readers.SettingsModel.WellScanPattern.Fill:
                // FillWellStagger uses the same grid fill; only its separate vertical spacing
                // differs.
                case SoftMaxPro.Readers.SettingsModel.WellScanPattern.FillWellStagger:
                    FillPointArrayIndicesForFillPattern();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Takes the well diameter from the plate when one is set, then walks the grid column by
        /// column (x over mSelectedDensity, y over SelectedDensityVertical), numbering the kept
        /// points from 1 in that order.
        /// </summary>
        protected override void FillPointArrayIndicesForFillPattern()
        {
            mScanPoints = new Collection<SettingsModel.WellScanPoint>();

            mWellDiameter = mPlate == null ? mWellDiameter : mPlate.WellDiameter;

            int cnt = 1;

            for (int x = 0; x < mSelectedDensity; ++x)
            {
                for (int y = 0; y < SelectedDensityVertical; ++y)
                {
                    if (IsPointWithinArea(y, x))
                    {
                        SoftMaxPro.Readers.SettingsModel.WellScanPoint wellScanPointObj = new SoftMaxPro.Readers.SettingsModel.WellScanPoint(x, y);

                        wellScanPointObj.Value = cnt++;
                        mScanPoints.Add(wellScanPointObj);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a grid of point numbers with 0 where there is no point. The default branch
        /// numbers points column by column, as FillPointArrayIndicesForFillPattern does, so the
        /// numbers match each scan point's Value; unlike that method, it does not refresh
        /// mWellDiameter from the plate.
        /// </summary>
        public int[,] GetPointArrayIndicesForFillPattern
        {
            get
            {
                int[,] pointsArray = new int[SelectedDensityVertical, mSelectedDensity];
                int counter = 1;

                switch (mWellScanPattern)
                {
                    // Vertical line: density rows by one column, numbered from the top down.
                    case SoftMaxPro.Readers.SettingsModel.WellScanPattern.VerticalLine:
                        pointsArray = new int[mSelectedDensity, 1];
                        for (int i = 0; i < mSelectedDensity; i++)
                        {
                            pointsArray[i, 0] = counter++;
                        }
                        break;
                    case SoftMaxPro.Readers.SettingsModel.WellScanPattern.HorizontalLine:
                        pointsArray = new int[1, mSelectedDensity];
                        for (int i = 0; i < mSelectedDensity; i++)
                        {
                            pointsArray[0, i] = counter++;
                        }
                        break;
                    // Cross keeps the middle row and middle column, numbered row by row: with
                    // density 5 the middle index is 2, giving numbers 1 to 9 over 9 cells. With
                    // density 4, integer division puts the cross at index 1.
                    case SoftMaxPro.Readers.SettingsModel.WellScanPattern.Cross:
                        for (int i = 0; i < mSelectedDensity; i++)
                        {
                            for (int j = 0; j < mSelectedDensity; j++)
                            {
                                if (j == (mSelectedDensity - 1) / 2 || i == (mSelectedDensity - 1) / 2)
                                {
                                    pointsArray[i, j] = counter++;
                                }
                            }
                        }
                        break;
                    default:
                        for (int x = 0; x < mSelectedDensity; x++)
                        {
                            for (int y = 0; y < SelectedDensityVertical; y++)
                            {
                                if (IsPointWithinArea(y, x))
                                {
                                    pointsArray[y, x] = counter++;
                                }
                            }
                        }
                        break;
                }
                return pointsArray;
            }
        }

        /// <summary>
        /// row is the vertical grid index and col the horizontal one; callers pass (y, x).
        /// </summary>
        bool IsPointWithinArea(int row, int col)
        {
            // Returns true, keeping every grid point, when there is no plate, when the well shape
            // is exactly "Square", or when mHandleSquareWell is set; only round wells on a known
            // plate reach the circle test.
            if (!(!(mPlate is null) && !(mPlate.Microplate.PlateSpecification.WellShape == "Square")) || mHandleSquareWell)
                return true;
            else
            {
                // The radius is half the smaller of the grid width and the well diameter. Example:
                // density 5 on both axes, both spacings 1.0, diameter 6.5: grid width 5, R = 2.5,
                // R² = 6.25, centre 2. Corner (0,0) gives 4+4 = 8 and is dropped; (0,1) gives 4+1
                // = 5 and is kept.
                double center = (mSelectedDensity - 1) / 2.0;
                double centerVertical = (SelectedDensityVertical - 1) / 2.0;
                double gridSize = PointSpacing * mSelectedDensity;
                double size = (gridSize < mWellDiameter) ? gridSize : mWellDiameter;
                double R = size / 2;
              double distFormCenter = Math.Pow((col - center) * PointSpacing, 2) + Math.Pow((row - centerVertical) * PointSpacingVertical, 2);
                double RSq = Math.Pow(R, 2);

                return distFormCenter <= RSq;
            }
        }

        /// <summary>
        /// Rebuilds the list on every read, so each read reflects the current pattern and spacing.
        /// </summary>
        public Collection<SoftMaxPro.Readers.SettingsModel.WellScanPoint> GetFillWellScanPoints
        {
            get
            {
                UpdateScanPointsList();
                return mScanPoints;
            }
        }

        /// <summary>
        /// Calls the runtime type's constructor that accepts this object, the copy constructor
        /// here; a derived type without a matching constructor makes Activator throw
        /// MissingMethodException.
        /// </summary>
        public object Clone()
        {
            return Activator.CreateInstance(this.GetType(), new object[] { this });
        }

        /// <summary>
        /// Spacing is scaled by 1000 and truncated, so spacing 0.5 with density 5 adds 505 to the
        /// base hash; vertical spacing is left out, as in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode() + (int)(mPointSpacing * 1000) + mSelectedDensity;
        }

        /// <summary>
        /// Adds horizontal spacing and density to the base comparison; vertical spacing and the
        /// square-well flag are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
                return false;

            ParadigmWellScanSettings total = obj as ParadigmWellScanSettings;
            if (PointSpacing != total.PointSpacing)
                return false;

            if (mSelectedDensity != total.mSelectedDensity)
                return false;

            return true;
        }
        #endregion Other Methods

       
        #region Serialization and Deserialization

        /// <summary>
        /// Items are written in this order: base data, PointSpacing, the well-shape flag, then
        /// PointSpacingVertical. Deserialize reads them back by position in the same order.
        /// </summary>
        public override void Serialize(GALRARIX.CommonComponents.ReaderWriter.ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            // The flag written next is true when the plate is square (ignoring case) or when the
            // points fill the whole grid (density times vertical density equals the point count);
            // Deserialize reads it into mHandleSquareWell.
            GALRARIX.CommonComponents.ReaderWriter.SerializableObjectUtilities.WriteItem(sectionWriter, PointSpacing, "PointSpacing");
                             
            //Add user selection density to total points to WellShape round for backward compatibility with square wells
              GALRARIX.CommonComponents.ReaderWriter.SerializableObjectUtilities.WriteItem(sectionWriter, (Plate != null && String.Equals(Plate.Microplate.PlateSpecification.WellShape, "Square", StringComparison.InvariantCultureIgnoreCase)) || (this.SelectedDensity * this.SelectedDensityVertical) == NumberOfScanPoints, "WellShapeRound");    
                                           
            GALRARIX.CommonComponents.ReaderWriter.SerializableObjectUtilities.WriteItem(sectionWriter, PointSpacingVertical, "PointSpacingVertical");
        }

        public override bool Deserialize(GALRARIX.CommonComponents.ReaderWriter.ISectionReader sectionReader)
        {
            // If the base read consumed items, the spacing is the next element, otherwise the
            // first. It is then assigned through both setters, each running
            // UpdateWellScanSettings.
            GALRARIX.CommonComponents.ReaderWriter.IElement ele = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            //Version 60100 set point spacing for horizontal and vertical default case
            //Version 60310 will override point spacing for vertical for fillwell stagger pattern

            PointSpacing = PointSpacingVertical = GALRARIX.CommonComponents.ReaderWriter.SerializableObjectUtilities.ReadItem<double>(ele);
            // Sections without the flag default to keeping the full grid; the method always
            // returns true.
            mHandleSquareWell = true;
            if (sectionReader.GetSectionObject().Version > 60100)
                mHandleSquareWell = GALRARIX.CommonComponents.ReaderWriter.SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            if (sectionReader.GetSectionObject().Version > 60310)
                PointSpacingVertical = GALRARIX.CommonComponents.ReaderWriter.SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());                        
            return true;
        }

        #endregion

        #region Sets and Gets
 
        /// <summary>
        /// A null method is ignored and the previous source is kept; otherwise the method and plate
        /// (the plate may be null) are stored and the settings are updated at once.
        /// </summary>
        public void SetInformationSource(Apex.Extensibility.Interfaces.IDetectMethod method, ParadigmPlateDescriptorSettings plate)
        {
            if (method == null)
                return;

            mMethod = method;
            mPlate = plate;
            UpdateWellScanSettings();
        }

        /// <summary>
        /// Runs only for a method that can scan. Order matters: limits come first because
        /// GetPointSpacingLimits leaves XRes/YRes at the last value it probed. Clamping then brings
        /// the selection into range, and UpdateMethodWithSelectedPointSpacing writes it back.
        /// Densities are read last, from the method state that spacing produces.
        /// </summary>
        public void UpdateWellScanSettings()
        {
            if (mMethod == null || !mMethod.CanScan)
                return;

            Trace.WriteLine("ParadigmWellScanSettings::UpdateWellScanSettings()");

            // When the method is not in scan mode, X is pushed to its maximum.
            if (!mMethod.IsScan)
                mMethod.DetectionArea.X.Value = mMethod.DetectionArea.X.Max;

            DetectionMethodUtil.NotifyMethodOnLabwareChange(mMethod, mPlate);

            // Limits are recomputed when never set (below 0.01) or when the method's maximum
            // resolution has changed; the next check does the same for the vertical axis.
            if(MaxPointSpacing < 0.01 || MaxPointSpacing != mMethod.DetectionArea.XRes.Max)
                GetPointSpacingLimits();

            if( MaxPointSpacingVertical < 0.01 || MaxPointSpacingVertical != mMethod.DetectionArea.YRes.Max)
                GetPointSpacingLimits();

            CheckIfSelectedPointSpacingIsOutOfRange();
            UpdateMethodWithSelectedPointSpacing();

            UpdateSupportedDensities();
        }

        /// <summary>
        /// Sets XRes to each candidate spacing and reads X.Max, the resulting point count. Going up
        /// from the minimum, the first spacing with at most 30 points becomes MinPointSpacing;
        /// going down from the maximum, the first with at least 2 becomes MaxPointSpacing. Example,
        /// ResStep 0.1: if 0.2 gives 35 points and 0.3 gives 28, the minimum is 0.3. If none
        /// qualifies, MinPointSpacing keeps its old value and MaxPointSpacing the upper bound;
        /// exceptions are only traced.
        /// </summary>
        void GetPointSpacingLimits()
        {
            if (mMethod == null)
                return;

            DetectionMethodUtil.NotifyMethodOnLabwareChange(mMethod, mPlate);

            try
            {
                                
                // Outside FillWellStagger one spacing serves both axes, so the range is the
                // overlap of the X and Y ranges; for FillWellStagger it is the X range, and Y is
                // probed separately below.
                double minOfSpacing = mWellScanPattern != SettingsModel.WellScanPattern.FillWellStagger ? Math.Max(mMethod.DetectionArea.XRes.Min, mMethod.DetectionArea.YRes.Min) : mMethod.DetectionArea.XRes.Min;
                double maxOfSpacing = mWellScanPattern != SettingsModel.WellScanPattern.FillWellStagger ? Math.Min(mMethod.DetectionArea.XRes.Max, mMethod.DetectionArea.YRes.Max) : mMethod.DetectionArea.XRes.Max;
                
                for (double spacing = minOfSpacing; spacing <= maxOfSpacing; spacing += mMethod.DetectionArea.ResStep)
                {
                    mMethod.DetectionArea.XRes.Value = spacing;
                    if (mMethod.DetectionArea.X.Max <= MaxDensityAllowed)
                    {
                        MinPointSpacing = spacing;
                        break;
                    }
                }

                MaxPointSpacing = maxOfSpacing;
                for (double spacing = maxOfSpacing; spacing >= minOfSpacing; spacing -= mMethod.DetectionArea.ResStep)
                {
                    mMethod.DetectionArea.XRes.Value = spacing;
                    if (mMethod.DetectionArea.X.Max >= MinDensityAllowed)
                    {
                        MaxPointSpacing = spacing;
                        break;
                    }
                }

                //Check for non-linear pattern (FillWellStagger) and get a max and min for Vertical using the same pattern
                if (mWellScanPattern == SettingsModel.WellScanPattern.FillWellStagger)
                {
                    // Same probe for the vertical axis, using YRes and Y.Max.
                    double minVerticalPointSpacing = mMethod.DetectionArea.YRes.Min;
                    double maxVerticalPointSpacing = mMethod.DetectionArea.YRes.Max;
                    for (double spacing = minVerticalPointSpacing; spacing <= maxVerticalPointSpacing; spacing += mMethod.DetectionArea.ResStep)
                    {
                        mMethod.DetectionArea.YRes.Value = spacing;
                        if (mMethod.DetectionArea.Y.Max <= MaxDensityAllowed)
                        {
                            MinPointSpacingVertical = spacing;
                            break;
                        }
                    }

                    MaxPointSpacingVertical = maxVerticalPointSpacing;
                    for (double spacing = maxVerticalPointSpacing; spacing >= minVerticalPointSpacing; spacing -= mMethod.DetectionArea.ResStep)
                    {
                        mMethod.DetectionArea.YRes.Value = spacing;
                        if (mMethod.DetectionArea.Y.Max >= MinDensityAllowed)
                        {
                            MaxPointSpacingVertical = spacing;
                            break;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.ToString());
            }
        }

        /// <summary>
        /// Lists densities from the larger of X.Min and 2 up to the smallest of Y.Max, X.Max and
        /// 30. Example: X.Min 1, X.Max 12, Y.Max 10 gives 2 through 10.
        /// </summary>
        void UpdateSupportedDensities()
        {
            if (mMethod == null)
                return;

            Collection<int> supportDensity = new Collection<int>();

            for (int spacing = Math.Max((int)mMethod.DetectionArea.X.Min, MinDensityAllowed); spacing <= Math.Min(Math.Min(mMethod.DetectionArea.Y.Max, mMethod.DetectionArea.X.Max), MaxDensityAllowed); spacing++)
                supportDensity.Add(spacing);

            // An empty range falls back to a single density of 1, so the list is never empty.
            if (supportDensity.Count == 0)
                supportDensity.Add(1);

            SupportedDensities = supportDensity;

            // A selected density missing from the list is replaced by the largest listed one.
            if (!supportDensity.Contains(mSelectedDensity) && supportDensity.Count > 0)
                SelectedDensity = supportDensity[supportDensity.Count - 1];
        }

        /// <summary>
        /// Outside FillWellStagger the vertical spacing is forced to the horizontal one. Each value
        /// is written to the method only if the method accepts it; otherwise the method keeps its
        /// current value.
        /// </summary>
        void UpdateMethodWithSelectedPointSpacing()
        {
            if (mMethod == null)
                return;

            if (mWellScanPattern != SettingsModel.WellScanPattern.FillWellStagger)
                mPointSpacingVertical = mPointSpacing;

            if (mMethod.DetectionArea.XRes.IsValueLegal(PointSpacing))
                mMethod.DetectionArea.XRes.Value = PointSpacing;

            if (mMethod.DetectionArea.YRes.IsValueLegal(PointSpacingVertical))
                mMethod.DetectionArea.YRes.Value = PointSpacingVertical;
        }

        /// <summary>
        /// Negative infinity is replaced by writing the field directly, which starts no update
        /// pass; the other branches assign through the PointSpacing setter and so rerun
        /// UpdateWellScanSettings.
        /// </summary>
        void CheckIfSelectedPointSpacingIsOutOfRange()
        {
            if (double.IsNegativeInfinity(mPointSpacing))
            {
                mPointSpacing = MinPointSpacing;
            }
            else if (PointSpacing > MaxPointSpacing)
                PointSpacing = MaxPointSpacing;
            else if (PointSpacing < MinPointSpacing)
                PointSpacing = MinPointSpacing;
        }

        /// <summary>
        /// Same clamp for the vertical axis, but every branch writes the field, so no update pass
        /// is started.
        /// </summary>
        void CheckIfSelectedPointSpacingVerticalIsOutOfRange()
        {
            if (double.IsNegativeInfinity(mPointSpacingVertical))
            {
                mPointSpacingVertical = MinPointSpacingVertical;
            }
            else if (PointSpacingVertical > MaxPointSpacingVertical)
                mPointSpacingVertical = MaxPointSpacingVertical;
            else if (PointSpacingVertical < MinPointSpacingVertical)
                mPointSpacingVertical = MinPointSpacingVertical;
        }

        /// <summary>
        /// Setting the plate here does not recompute limits or points.
        /// </summary>
        public virtual ParadigmPlateDescriptorSettings Plate { get { return mPlate; } set { mPlate = value; } }
        /// <summary>
        /// Falls back to 6.5 when no plate is set.
        /// </summary>
        public double WellSize
        {
            get
            {
                return mPlate==null ? 6.5 : mPlate.WellDiameter;
            }
        }

        /// <summary>
        /// Built anew on each read and empty without a method. Fill and Cross are always offered,
        /// and a true FlyMode parameter stops there unless the measurement is absorbance. Otherwise
        /// luminescence modes add HorizontalLine and Fl adds VerticalLine; FillWellStagger is never
        /// listed here.
        /// </summary>
        public System.Collections.ObjectModel.Collection<SettingsModel.WellScanPattern> SupportedScanPattern
        {

            get
            {
                System.Collections.ObjectModel.Collection<SettingsModel.WellScanPattern> hScanPattern = new System.Collections.ObjectModel.Collection<SettingsModel.WellScanPattern>();

                if (mMethod == null)
                    return hScanPattern;

                hScanPattern.Add(SettingsModel.WellScanPattern.Fill);
                hScanPattern.Add(SettingsModel.WellScanPattern.Cross);

                AMEDS::MethodParameter flyMode = DetectionMethodUtil.GetParameter(mMethod, "FlyMode");
                if (flyMode != null && (bool)flyMode == true && mMethod.MeasTech != AEIN::MeasureTech.Absorbance)
                    return hScanPattern;

                switch (mMethod.ProcessMode)
                {
                    case AEIN::ProcModes.LumiExternal:
                    case AEIN::ProcModes.LumiInject1:
                    case AEIN::ProcModes.LumiDual:
                        hScanPattern.Add(SettingsModel.WellScanPattern.HorizontalLine);
                        break;
                    case AEIN::ProcModes.Fl:
                        hScanPattern.Add(SettingsModel.WellScanPattern.VerticalLine);
                        break;
                }

                return hScanPattern;
            }
        }

        /// <summary>
        /// Step of the method's XRes, or 0.05625 when no method is attached.
        /// </summary>
        public double PointSpacingStep {
            get {
                return mMethod == null ? 0.05625 : mMethod.DetectionArea.XRes.Step;        
            }
        }
        #endregion Sets and Gets
    }
}
