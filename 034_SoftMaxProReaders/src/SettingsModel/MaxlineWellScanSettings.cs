/*
 * Holds the settings for a well scan read: a scan pattern and an odd density that, together with a
 * plate's corrected well diameter, decide the grid of points measured inside each well.
 * UpdateWellScanSettings ties these together. It corrects the diameter, rebuilds the supported
 * densities, falls back to the first supported density if the current one is no longer listed, and
 * then regenerates the scan points. Setting the pattern or either density also regenerates the
 * points, so the point list follows the last change. Copying, equality, display summaries and
 * ordered section serialization complete the class.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Contains the settings for a maxline well scan read type. This is used for maxline flows and epoch flows.
    /// </summary>
    public class MaxlineWellScanSettings : MaxlineSingleTimePointSettings
    {
        /// <summary>
        /// Margin subtracted from each side of the well diameter before points are spaced, so the
        /// usable span is the diameter minus 5.6.
        /// </summary>
        public const double WSDefaultBorder = 2.8;
        /// <summary>
        /// Smallest spacing UpdateDensities accepts; a density whose spacing falls below it is not
        /// offered.
        /// </summary>
        public const double WSMinScanPointSpacing = 0.8;
        /// <summary>
        /// First density UpdateDensities tries. Densities then rise in steps of 2, so every listed
        /// density is odd and has a true center index.
        /// </summary>
        public const int WSMinScanPoints = 3;
        /// <summary>
        /// The only density offered when even density 3 would space points closer than
        /// WSMinScanPointSpacing.
        /// </summary>
        public const int WSMinScanPointsForSmallWell = 1;

        /// <summary>
        /// Decides which fill routine UpdateScanPointsList runs. It holds the enum's default value
        /// until a setter, copy or deserialization assigns it.
        /// </summary>
        protected WellScanPattern mWellScanPattern;
        
        /// <summary>
        /// Densities allowed for the current diameter, rebuilt by UpdateDensities. After that call
        /// the list always has at least one entry, because each of its branches adds one.
        /// </summary>
        private Collection<int> mSupportedDensities;

        /// <summary>
        /// Generated points as (x, y) grid indexes. UpdateScanPointsList replaces this with a new
        /// collection each time it runs.
        /// </summary>
        protected Collection<WellScanPoint> mScanPoints;
        protected int mSelectedDensity;
        protected int mSelectedDensityVertical = 0; // This value is used to support a rectangle pattern

        /// <summary>
        /// Diameter after GetCorrectedDiameter. It is 0 until a plate is applied and feeds both the
        /// point spacing and the fill radius.
        /// </summary>
        protected double mWellDiameter;

        private string mApproximateReadTime = string.Empty;

        #region Constructors
        /// <summary>
        /// Leaves the diameter at 0 and both lists empty. UpdateWellScanSettings must be given a
        /// plate before the densities or points mean anything.
        /// </summary>
        public MaxlineWellScanSettings()
        {
            mSupportedDensities = new Collection<int>();
            mScanPoints = new Collection<WellScanPoint>();
        }

        public MaxlineWellScanSettings(PlateDescriptor plateDescriptor)
        {
            mSupportedDensities = new Collection<int>();
            mScanPoints = new Collection<WellScanPoint>();

            // Sets the diameter, densities and points from the plate in one pass.
            UpdateWellScanSettings(plateDescriptor);
        }

        /// <summary>
        /// Copies the diameter, supported densities, pattern, densities, points and read time
        /// element by element. The new object shares no collection with the source, and no points
        /// are regenerated.
        /// </summary>
        public MaxlineWellScanSettings(MaxlineWellScanSettings originalObject)
            : base(originalObject)
        {
            mWellDiameter = originalObject.mWellDiameter;
            CopySupportedDensities(originalObject);
            CopySettings(originalObject);
        }
        #endregion

        public int NumberOfScanPoints
        {
            get
            {
                if (mScanPoints == null)
                {
                    return 0;
                }

                return mScanPoints.Count;
            }
        }

        public WellScanPattern SelectedPattern
        {
            get
            {
                return mWellScanPattern;
            }

            set
            {
                // Each assignment rebuilds mScanPoints from the current diameter and density.
                mWellScanPattern = value;
                UpdateScanPointsList();
            }
        }

        public int SelectedDensity
        {
            get
            {
                return mSelectedDensity;
            }

            set
            {
                mSelectedDensity = value;
                // Outside FillRectangel the vertical density mirrors the horizontal one. For
                // example, setting 5 under Cross makes both 5, while under FillRectangel the
                // separately set vertical value is kept.
                if (mWellScanPattern != WellScanPattern.FillRectangel)
                {
                    mSelectedDensityVertical = mSelectedDensity;
                }
                UpdateScanPointsList();
            }
        }

        public int SelectedDensityVertical
        {
            get
            {
                return mSelectedDensityVertical;
            }

            set
            {
                mSelectedDensityVertical = value;
                UpdateScanPointsList();
            }
        }

        public Collection<int> SupportedDensities
        {
            get
            {
                return mSupportedDensities;
            }

            set
            {
                mSupportedDensities = value;
            }
        }

        /// <summary>
        /// Computed from mSelectedDensity and mWellDiameter on every read. The setter ignores its
        /// value, so the spacing changes only through the density or the plate.
        /// </summary>
        public virtual double PointSpacing
        {
            get
            {
                return GetPointSpacingForDensity(mSelectedDensity);
            }

            set
            {
                // Do nothing
            }
        }

        public string ApproximateReadTime
        {
            get
            {
                return mApproximateReadTime;
            }

            set
            {
                mApproximateReadTime = value;
            }
        }

        /// <summary>
        /// Each scan point counts as one time sample, so the sample count equals the number of
        /// points in the current pattern.
        /// </summary>
        public override int NumberOfTimeSamples
        {
            get
            {
                return NumberOfScanPoints;
            }
        }

        #region Current class methods

        /// <summary>
        /// Another settings object is compatible only when its time-based settings are well scan
        /// settings and its selected density is among the densities this instance supports for that
        /// object's plate.
        /// </summary>
        public override bool IsCompatibleWith(object inSettings)
        {
            ISMPReaderSettings settings = inSettings as ISMPReaderSettings;
            if (settings == null)
            {
                return false;
            }

            MaxlineWellScanSettings tSettings = settings.TimeBasedSettings as MaxlineWellScanSettings;

            if (tSettings == null)
            {
                return false;
            }

            // Recomputes this instance's diameter, densities and points for the other plate before
            // the check. A compatibility test therefore also changes this object and may reset
            // mSelectedDensity.
            UpdateWellScanSettings(settings.Plate);

            if (!mSupportedDensities.Contains(tSettings.mSelectedDensity))
            {
                return false;
            }

            return true;
        }

        public override void CopyFrom(object inSettings)
        {
            ISMPReaderSettings settings = inSettings as ISMPReaderSettings;
            if (settings == null)
            {
                return;
            }

            MaxlineWellScanSettings tSettings = settings.TimeBasedSettings as MaxlineWellScanSettings;

            if (tSettings == null)
            {
                return;
            }

            // Adopts the source's plate first so the diameter and supported densities match it.
            // CopySettings then overwrites the pattern, densities and points with copies of the
            // source's values instead of regenerating them.
            UpdateWellScanSettings(settings.Plate);

            CopySettings(tSettings);
        }

        public WellScanPoint GetWellScanPoint(int wellPoint)
        {
            // Indexes straight into the collection, so an index outside 0 to NumberOfScanPoints
            // minus 1 throws ArgumentOutOfRangeException.
            return mScanPoints[wellPoint];            
        }

        public void GetPositionInformationForWellScanPoint(int pointIndex, out int xPosition, out int yPosition)
        {
            // Both outputs start at 0 and stay there for an index at or past the end of the list.
            xPosition = yPosition = 0;
            if (pointIndex >= mScanPoints.Count)
            {
                return;
            }
            
            WellScanPoint p = mScanPoints[pointIndex];
            xPosition = p.XIndex;
            yPosition = p.YIndex;            
        }
        
        /// <summary>
        /// Order matters here. The diameter must be set before UpdateDensities computes spacings,
        /// and the density must settle, including any fallback, before points are generated from
        /// it.
        /// </summary>
        public virtual void UpdateWellScanSettings(PlateDescriptor plateDescriptor)
        {
            mWellDiameter = GetCorrectedDiameter(plateDescriptor);

            UpdateDensities();
            UpdateScanPointsList();           
        }
        
        public virtual void UpdateScanPointsList()
        {
            // A fresh collection is made first, so the fill routines only append. A pattern that
            // matches no case leaves the list empty.
            mScanPoints = new Collection<WellScanPoint>();

            switch (mWellScanPattern)
            {
                case WellScanPattern.HorizontalLine:
                    FillPointArrayIndicesForHorizontalLinePattern();
                    break;
                case WellScanPattern.VerticalLine:
                    FillPointArrayIndicesForVerticalLinePattern();
                    break;
                case WellScanPattern.Cross:
                    FillPointArrayIndicesForCrossPattern();
                    break;
                case WellScanPattern.Fill:
                case WellScanPattern.FillRectangel:
                    FillPointArrayIndicesForFillPattern();
                    break;
            }            
        }

        /// <summary>
        /// Spacing is the usable span divided by the density. For example, a diameter of 9 with
        /// density 3 gives (9 - 5.6) / 3 ≈ 1.13. Density 1 gives 0 because a single point needs no
        /// spacing.
        /// </summary>
        private double GetPointSpacingForDensity(int density)
        {
            double pointSpacing = 0;

            if (density == 1)
            {
                pointSpacing = 0;
            }
            else
            {
                pointSpacing = (mWellDiameter - (WSDefaultBorder * 2)) / density;
            }

            return pointSpacing;
        }

        private static double GetCorrectedDiameter(PlateDescriptor plateDescriptor)
        {
            double correctedDiameter = plateDescriptor.WellDiameter;
            
            // Make sure the scan diameter is between the limits which we know based on lab testing. This allows us
            // to support legacy plate libraries with a 96 or 384 well layout and for those cases when a user
            // deletes the plate library and they are re-generated with incorrect diameter values.
            if (plateDescriptor.NumberOfWells == 96)
            {
                // For example, a 96-well plate reporting 6.9 is scanned as 9, while one reporting
                // 5.0 stays 5.0. Every 384-well plate becomes 4.5 whatever it reports, and other
                // well counts pass through unchanged.
                if (correctedDiameter > 5.5)
                {
                    correctedDiameter = 9;
                }
            }
            else if (plateDescriptor.NumberOfWells == 384)
            {
                correctedDiameter = 4.5;
            }

            return correctedDiameter;
        }

        private void UpdateDensities()
        {
            // Trace for diameter 15: densities 3 to 11 give spacings of 3.13, 1.88, 1.34, 1.04 and
            // 0.85, then density 13 gives 0.72 and stops the loop, so the list is {3, 5, 7, 9,
            // 11}. For diameter 9, density 3 gives 1.13 and density 5 gives 0.68, leaving only
            // {3}.
            mSupportedDensities.Clear();

            int densityCounter = WSMinScanPoints;

            double pointSpacing = GetPointSpacingForDensity(densityCounter);
            
            // Any diameter below 8 spaces density 3 under 0.8 (4.5 even gives a negative spacing),
            // so only density 1 is offered.
            if (pointSpacing < WSMinScanPointSpacing)
            {
                // These wells are too small, add Density 1 as the only supported density
                mSupportedDensities.Add(WSMinScanPointsForSmallWell);
            }
            else
            {
                while (pointSpacing >= WSMinScanPointSpacing)
                {
                    mSupportedDensities.Add(densityCounter);
                    densityCounter += 2;

                    pointSpacing = GetPointSpacingForDensity(densityCounter);
                }
            }

            // A selected density that is no longer offered falls back to the smallest supported
            // one. mSelectedDensityVertical is not changed here.
            if (!IsSelectedDensityInSupportedList())
            {
                mSelectedDensity = mSupportedDensities[0];
            }
        }

        private bool IsSelectedDensityInSupportedList()
        {
            foreach (int density in mSupportedDensities)
            {
                if (mSelectedDensity == density)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Keeps only the grid points whose distance from the center index, scaled by PointSpacing,
        /// lies within the well radius minus the border. The grid is mSelectedDensity points along
        /// each axis.
        /// </summary>
        protected virtual void FillPointArrayIndicesForFillPattern()
        {
            double wellScanRadius = mWellDiameter / 2.0 - WSDefaultBorder;

            int middleScanPoint;
            middleScanPoint = mSelectedDensity / 2;

            for (int j = 0; j < mSelectedDensity; j++)
            {
                for (int i = 0; i < mSelectedDensity; i++)
                {
                    double distanceToMiddle = Math.Pow((middleScanPoint - j) * (PointSpacing), 2) + Math.Pow((middleScanPoint - i) * (PointSpacing), 2);
                    // Squared values are compared, so a negative radius still admits the center
                    // point at distance 0; density 1 on a 4.5 well keeps its single point. For
                    // diameter 9 with density 3, the radius is 1.7 (squared 2.89), and a corner at
                    // 2 × 1.13² ≈ 2.57 passes, so all 9 points are kept.
                    if (distanceToMiddle <= Math.Pow(wellScanRadius, 2))
                    {
                        WellScanPoint wellScanPoint = new WellScanPoint(i, j);
                        mScanPoints.Add(wellScanPoint);
                    }
                }
            }
        }

        protected void FillPointArrayIndicesForCrossPattern()
        {
            // Produces 2 × density − 1 points: the middle column, with the full horizontal row
            // spliced in at the middle row so the center appears once. Density 5 yields 9 points.
            int middleScanPoint = mSelectedDensity / 2;

            for (int j = 0; j < mSelectedDensity; j++)
            {
                if (j == mSelectedDensity / 2)
                {
                    FillPointArrayIndicesForHorizontalLinePattern();
                }
                else
                {
                    WellScanPoint wellScanPoint = new WellScanPoint(middleScanPoint, j);
                    mScanPoints.Add(wellScanPoint);
                }
            }
        }

        protected void FillPointArrayIndicesForVerticalLinePattern()
        {
            // A column of density points at the middle x index. With odd densities that index is
            // the exact center, for example 2 for density 5.
            int middleScanPoint = mSelectedDensity / 2;

            for (int j = 0; j < mSelectedDensity; j++)
            {
                WellScanPoint wellScanPoint = new WellScanPoint(middleScanPoint, j);
                mScanPoints.Add(wellScanPoint);
            }
        }

        protected void FillPointArrayIndicesForHorizontalLinePattern()
        {
            // A row of density points at the middle y index, with x running left to right.
            int middleScanPoint = mSelectedDensity / 2;

            for (int j = 0; j < mSelectedDensity; j++)
            {
                WellScanPoint wellScanPoint = new WellScanPoint(j, middleScanPoint);
                mScanPoints.Add(wellScanPoint);
            }
        }

        /// <summary>
        /// Deep-copies the scan points as new WellScanPoint objects. It does not touch
        /// mWellDiameter or mSupportedDensities, which callers set separately.
        /// </summary>
        private void CopySettings(MaxlineWellScanSettings originalObject)
        {
            mWellScanPattern = originalObject.mWellScanPattern;
            mSelectedDensity = originalObject.mSelectedDensity;
            mSelectedDensityVertical = originalObject.mSelectedDensityVertical;
            mScanPoints = new Collection<WellScanPoint>();
            foreach (var scanPoint in originalObject.mScanPoints)
            {
                WellScanPoint wellScanPoint = new WellScanPoint(scanPoint.XIndex, scanPoint.YIndex);
                mScanPoints.Add(wellScanPoint);
            }

            mApproximateReadTime = originalObject.mApproximateReadTime;
        }

        private void CopySupportedDensities(MaxlineWellScanSettings originalObject)
        {
            // The list is replaced rather than cleared, so the copy never shares the source's
            // collection.
            mSupportedDensities = new Collection<int>();
            foreach (var density in originalObject.mSupportedDensities)
            {
                mSupportedDensities.Add(density);
            }
        }
        #endregion

        #region Overrides of object

        public override bool Equals(object obj)
        {
            // Check to see if the base parts match. The base elements are not accurate, but are important that they match.
            if (!base.Equals(obj))
            {
                return false;
            }

            MaxlineWellScanSettings ws = obj as MaxlineWellScanSettings;
            if (ws == null)
            {
                return false;
            }

            // Scalar fields are compared by value, but the two collections only by count, and
            // mSelectedDensityVertical takes no part.
            if (mWellDiameter != ws.mWellDiameter ||
                mWellScanPattern != ws.mWellScanPattern ||
                mSelectedDensity != ws.mSelectedDensity ||
                mApproximateReadTime != ws.mApproximateReadTime)
            {
                return false;
            }

            if (mSupportedDensities.Count != ws.mSupportedDensities.Count)
            {
                return false;
            }

            if (mScanPoints.Count != ws.mScanPoints.Count)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Built from fields that Equals also checks, so equal objects hash alike. The XOR of
            // ints is scaled by the diameter and truncated to int, which gives 0 whenever the
            // diameter is 0.
            return (int)((mSelectedDensity ^ (int)mWellScanPattern ^ mSupportedDensities.Count ^ mScanPoints.Count) * mWellDiameter);
        }
        #endregion

        #region IDisplayableSetting Members

        public override IParameterBase ParameterSummary
        {
            get
            {
                ParameterSuite parameter = new ParameterSuite(Resources.ReadTypeTitle);
                parameter.DisplayName = ReadType.WellScan.ToString();

                parameter.AddParameter(new ValueParameter(null, Resources.Pattern, Resources.Pattern, SelectedPattern.ToString(), ""));
                parameter.AddParameter(new ValueParameter(null, Resources.Density, Resources.Density, SelectedDensity.ToString(CultureInfo.CurrentCulture), ""));
                // Spacing is shown with one decimal in the current culture, followed by the
                // millimeter text.
                parameter.AddParameter(new ValueParameter(null, Resources.Spacing, Resources.Spacing, PointSpacing.ToString("0.0", CultureInfo.CurrentCulture) + Resources.MillimeterString, ""));
                parameter.AddParameter(new ValueParameter(null, Resources.TotalPoints, Resources.TotalPoints, NumberOfScanPoints.ToString(CultureInfo.CurrentCulture), ""));
                return parameter;
            }
        }

        public override string DisplayName
        {
            get
            {
                return Resources.WellScanSettings;
            }
        }
        #endregion

        #region IWriteXML Members

        public override XElement XElement
        {
            get
            {
                XElement xelem = new XElement("WellScanSettings");
                xelem.Add(new XElement("Pattern", SelectedPattern));
                xelem.Add(new XElement("Density", SelectedDensity));
                // ToString without a culture argument also uses the current culture, so the
                // decimal separator follows the user's locale.
                xelem.Add(new XElement("Spacing", PointSpacing.ToString("0.0")));
                xelem.Add(new XElement("TotalPoints", NumberOfScanPoints));
                return xelem;
            }
        }
        #endregion

        #region ISerializable Members

        public override void Serialize(ISectionWriter sectionWriter)
        {
            // The write order must mirror Deserialize: pattern, density, supported densities, read
            // time, then the vertical density last.
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, SelectedPattern, "SelectedPattern");
            SerializableObjectUtilities.WriteItem(sectionWriter, SelectedDensity, "SelectedDensity");
            SerializableObjectUtilities.WriteList(sectionWriter, SupportedDensities, "SupportedDensities");
            SerializableObjectUtilities.WriteItem(sectionWriter, ApproximateReadTime, "ApproximateReadTime");
            SerializableObjectUtilities.WriteItem(sectionWriter, SelectedDensityVertical, "SelectedDensityVertical");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            bool success = true;
            IElement element;

            // This class's first element comes from GetNext when the base read succeeded and from
            // GetFirst otherwise.
            if (base.Deserialize(sectionReader))
            {
                element = sectionReader.GetNext();
            }
            else
            {
                element = sectionReader.GetFirst();
            }

            // Assigned through the properties, so points are regenerated after each of the first
            // two reads using whatever diameter the object holds. The supported list is then
            // replaced by the stored one without regeneration.
            SelectedPattern = SerializableObjectUtilities.ReadItem<WellScanPattern>(element);
            SelectedDensity = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            SupportedDensities = SerializableObjectUtilities.ReadList<Collection<int>, int>(sectionReader.GetNext()) as Collection<int>;
            ApproximateReadTime = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());

            // The vertical density is read only for sections whose version exceeds this value;
            // otherwise it keeps what the SelectedDensity setter left. It is assigned to the field
            // directly, so the points are not rebuilt.
            if (sectionReader.GetSectionObject().Version > 60309)
            {
                mSelectedDensityVertical = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            }

            return success;
        }
        #endregion 
    }
}
