/*
 * Lets a user edit a Microplate's stored specification. It copies the stored values into
 * view-model properties divided by 1000, exposes each number both as a double and as
 * current-culture text, and writes them back multiplied by 1000 in SaveSettings. Text setters
 * parse input into the matching double, while the string-valued Maximum and Minimum properties
 * recompute bounds from the current doubles on every read. Setters for plate height, clear bottom,
 * well shape and save state raise notifications for dependent bounds and images. Images are
 * bitmaps loaded from component resource paths built from a name and the well shape.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SoftMaxPro.PlateLibrary.MicroplateEditorUI
{
    /// <summary>
    /// MicroplateEditor ViewModel
    /// </summary>
    public class MicroplateEditorViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Reference to the Microplate being edited
        /// </summary>
        private readonly Microplate mMicroplate;

        /// <summary>
        /// internal multiplier for unit conversion of stored plate dimensions
        /// </summary>
        private const double ConstMultiplier = 1000;

        /// <summary>
        /// Indicates whether the well shape is square or not
        /// </summary>
        private bool mIsWellShapeSquare;

        /// <summary>
        /// Backing store for PlateHeight; the property setter adds change notifications for the
        /// values shown alongside it.
        /// </summary>
        private double mPlateHeight;

        /// <summary>
        /// Backing store for IsClearBottom, whose setter refreshes the well-bottom image.
        /// </summary>
        private bool mIsClearBottom;

        /// <summary>
        /// allowed difference between plate height and well depth
        /// </summary>
        private const double AllowedDifference = 0.3;

        /// <summary>
        /// Initializes a new instance of the MicroplateEditorViewModel class.
        /// </summary>
        /// <param name="plate"></param>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison")]
        public MicroplateEditorViewModel(Microplate plate)
        {
            // The plate is kept and edited in place: SaveSettings writes straight into its
            // PlateSpecification, and the lid-height rule below already changes it during
            // construction.
            mMicroplate = plate;

            MicroplateName = mMicroplate.MicroplateName;

            // Appends a single asterisk, so the edited plate starts under a different name, for
            // example "Plate A" becomes "Plate A*". A name already ending in "*" is left alone,
            // and a null stored name would throw here. SaveSettings only trims whitespace, so the
            // asterisk stays unless the user removes it.
            if (!MicroplateName.EndsWith("*"))
            {
                MicroplateName += "*";
            }                      

            // Stored dimensions are divided by ConstMultiplier for editing, so a stored 14380
            // becomes 14.38 here and returns to 14380 in SaveSettings. Of the measured values,
            // WellVolume alone is copied unscaled; rows and columns are counts.
            Left = mMicroplate.PlateSpecification.CenterOfFirstWellX / ConstMultiplier;
            Top = mMicroplate.PlateSpecification.CenterOfFirstWellY/ConstMultiplier;
            DistanceBetweenWellsX = mMicroplate.PlateSpecification.DistanceBetweenWellsX / ConstMultiplier;
            DistanceBetweenWellsY = mMicroplate.PlateSpecification.DistanceBetweenWellsY / ConstMultiplier;
            WellVolume = mMicroplate.PlateSpecification.WellVolume;
            WellDiameter = mMicroplate.PlateSpecification.WellDiameter / ConstMultiplier;
            // Goes through the PlateHeight setter, so its dependent notifications already fire
            // during construction.
            PlateHeight = mMicroplate.PlateSpecification.PlateHeight / ConstMultiplier;
            IsClearBottom = mMicroplate.PlateSpecification.IsClearBottom;

            // Hardcoded range of microplate height.
            MaximumPlateHeight = 26.0;
            // These defaults are overwritten by the three-argument constructor, which runs this
            // body first.
            MinimumPlateHeight = 0.0;

            // Only the exact, case-sensitive text "Square" selects square wells. Any other stored
            // shape is treated as round and is saved back as "Round".
            IsWellShapeSquare = mMicroplate.PlateSpecification.WellShape == "Square";
            // Visibility flags start false and are not changed elsewhere in this class. They
            // decide which labels and well-bottom images are chosen.
            IsWellShapeSelectionVisible = false;

            WellBottomThickness = mMicroplate.PlateSpecification.WellBottomThickness / ConstMultiplier;
            IsWellBottomThicknessVisible = false;
                        
            // A stored length or width of zero or less falls back to 85.7 by 127.7 instead of
            // becoming 0 after division.
            PlateLength = mMicroplate.PlateSpecification.PlateLength_Y > 0 ? mMicroplate.PlateSpecification.PlateLength_Y / ConstMultiplier : 85.7;
            PlateWidth = mMicroplate.PlateSpecification.PlateLength_X > 0 ? mMicroplate.PlateSpecification.PlateLength_X / ConstMultiplier : 127.7;

            Rows = mMicroplate.PlateSpecification.NumberOfRows;
            Columns = mMicroplate.PlateSpecification.NumberOfColumns;

            // for maintaining the backward compatibility, in case of plate is not supporting lid, lid height will be plate height + 3mm
            if (mMicroplate.PlateSpecification.PlateHeightWithLid < ConstMultiplier)
            {
                // A stored lid height below ConstMultiplier (under 1 after scaling) is replaced by
                // the plate height plus 3 scaled units. For example, a stored height of 14220
                // gives 17220, shown as 17.22. This write lands in the plate itself, before
                // SaveSettings is ever called.
                mMicroplate.PlateSpecification.PlateHeightWithLid = mMicroplate.PlateSpecification.PlateHeight + 3 * ConstMultiplier;
            }

            // Read after the fallback above, so the displayed lid height includes it.
            PlateHeightWithLid = mMicroplate.PlateSpecification.PlateHeightWithLid / ConstMultiplier;
            IsWellDepthVisible = false;

            // Initialize well depth to 0 when the stored value is not positive
            WellDepth = mMicroplate.PlateSpecification.WellDepth > 0 ? mMicroplate.PlateSpecification.WellDepth / ConstMultiplier : 0; 
        }

        /// <summary>
        /// Performs the same initialisation as the single-argument constructor, then applies
        /// caller-supplied limits in place of the 26 and 0 plate-height range.
        /// </summary>
        public MicroplateEditorViewModel(Microplate plate, double maximumPlateHeight, double minimumPlateHeight)
            : this(plate)
        {
            // Runs after this(plate) has finished, so these values win over the defaults set
            // there.
            MaximumPlateHeight = maximumPlateHeight;
            MinimumPlateHeight = minimumPlateHeight;
        }

        /// <summary>
        /// Saves modified microplate settings.
        /// </summary>
        public void SaveSettings()
        {
            // Writes the edited values back into the plate, multiplying scaled values by
            // ConstMultiplier so 14.38 is stored as 14380. The name is trimmed of leading and
            // trailing whitespace.
            mMicroplate.MicroplateName = MicroplateName.Trim();
            mMicroplate.PlateSpecification.CenterOfFirstWellX = Left * ConstMultiplier;
            mMicroplate.PlateSpecification.CenterOfFirstWellY = Top * ConstMultiplier;
            mMicroplate.PlateSpecification.DistanceBetweenWellsX = DistanceBetweenWellsX * ConstMultiplier;
            mMicroplate.PlateSpecification.DistanceBetweenWellsY = DistanceBetweenWellsY * ConstMultiplier;
            mMicroplate.PlateSpecification.WellDiameter = WellDiameter * ConstMultiplier;
            mMicroplate.PlateSpecification.WellVolume = WellVolume;
            // Plate height, length and width are written only when their edit flags are true.
            // Those flags default to false and are not set in this class; while they stay false,
            // the stored values remain as loaded.
            if (IsEditPlateHeightEnabled)
            {
                mMicroplate.PlateSpecification.PlateHeight = PlateHeight * ConstMultiplier;
            }
            if (IsEditPlateLengthEnabled)
            {
                mMicroplate.PlateSpecification.PlateLength_Y = PlateLength * ConstMultiplier;
            }
            if (IsEditPlateWidthEnabled)
            {
                mMicroplate.PlateSpecification.PlateLength_X = PlateWidth * ConstMultiplier;
            }
            mMicroplate.PlateSpecification.IsClearBottom = IsClearBottom;
            mMicroplate.PlateSpecification.WellBottomThickness = WellBottomThickness * ConstMultiplier;
            // Reads the backing field directly; the shape is saved as one of the two words
            // "Square" or "Round".
            mMicroplate.PlateSpecification.WellShape = mIsWellShapeSquare ? "Square" : "Round";
            // Lid height and well depth are saved unconditionally, including a lid value the
            // constructor derived from plate height.
            mMicroplate.PlateSpecification.PlateHeightWithLid = PlateHeightWithLid * ConstMultiplier;
            mMicroplate.PlateSpecification.WellDepth = WellDepth * ConstMultiplier;
        }

        /// <summary>
        /// Maximum Settable Well_Depth for a microplate
        /// </summary>
        public string MaximumWellDepth
        {
            // Upper bound for well depth, just under plate height: PlateHeight 14.22 gives
            // "14.21". The value is rounded to three decimals and formatted for the current
            // culture, as text the view can show directly.
            get { return string.Format(CultureInfo.CurrentCulture, "{0}", Math.Round(PlateHeight - 0.01, 3)); }
        }

        /// <summary>
        /// Mimimum Settable Plate_Height_With_Lid for a microplate
        /// </summary>
        public string MinimumPlateHeightWithLid
        {
            // Lower bound for lid height, just above plate height: PlateHeight 14.22 gives
            // "14.23".
            get { return string.Format(CultureInfo.CurrentCulture, "{0}", Math.Round(PlateHeight + 0.01, 3)); }
        }

        /// <summary>
        /// Maximum Settable Distance_Between_Wells_X for a microplate
        /// </summary>
        public string MaximumDistanceBetweenWellsX
        {
            get
            {
                string distance;
                // With two or more columns, the columns after the first must fit between Left and
                // the plate width, with AllowedDifference as slack. Width 127.7, Left 14.38 and 12
                // columns give (113.32 / 11) + 0.3 = 10.6018..., shown as "10.602". One column, or
                // a zero or negative count, takes the other branch and returns the plate width
                // unrounded, with no division.
                if (Columns > 1)
                {
                    distance = string.Format(CultureInfo.CurrentCulture, "{0}", Math.Round(((PlateWidth - Left) / (Columns - 1)) + AllowedDifference, 3));
                }
                else
                {
                    distance = string.Format(CultureInfo.CurrentCulture, "{0}", PlateWidth);
                }
                return distance;
            }
        }

        /// <summary>
        /// Maximum Settable Distance_Between_Wells_Y for a microplate
        /// </summary>
        public string MaximumDistanceBetweenWellsY
        {
            get
            {
                string distance;
                // Same rule along Y, using PlateLength, Top and Rows; a single row returns the
                // plate length.
                if (Rows > 1)
                {
                    distance = string.Format(CultureInfo.CurrentCulture, "{0}", Math.Round(((PlateLength - Top) / (Rows - 1)) + AllowedDifference, 3));
                }
                else
                {
                    distance = string.Format(CultureInfo.CurrentCulture, "{0}", PlateLength);
                }
                return distance;
            }
        }

        /// <summary>
        /// Maximum Settable Left for a microplate
        /// </summary>
        public string MaximumLeft
        {
            get
            {
                // Room left for the first well's X offset once the other columns' spacing is taken
                // from the plate width. Width 127.7, spacing 9 and 12 columns give 127.7 - 99 +
                // 0.3 = 29.0, shown as "29". With Columns at 0, the product turns negative and the
                // bound grows by one spacing.
                return string.Format(CultureInfo.CurrentCulture, "{0}", Math.Round(PlateWidth - (DistanceBetweenWellsX * (Columns - 1)) + AllowedDifference, 3));
            }
        }

        /// <summary>
        /// Maximum Settable Top for a microplate
        /// </summary>
        public string MaximumTop
        {
            get
            {
                // Same bound for the first well's Y offset, using PlateLength, row spacing and
                // Rows.
                return string.Format(CultureInfo.CurrentCulture, "{0}", Math.Round(PlateLength - (DistanceBetweenWellsY * (Rows - 1)) + AllowedDifference, 3));
            }
        }

        /// <summary>
        /// Maximum Settable Diameter for a microplate
        /// </summary>
        public string MaximumDiameter
        {
            get
            {
                // Takes the smaller of the two well spacings less 0.001. Spacings 9 and 8.5 give
                // 8.499, plus 0.3 slack, shown as "8.799".
                double distance = DistanceBetweenWellsX - 0.001 < DistanceBetweenWellsY - 0.001 ? DistanceBetweenWellsX - 0.001 : DistanceBetweenWellsY - 0.001;
                return string.Format(CultureInfo.CurrentCulture, "{0}", Math.Round(distance + AllowedDifference, 3));
            }
        }

        /// <summary>
        /// Maximum  Volume for a microplate
        /// </summary>
        public string MaximumVolume
        {
            get
            {
                // One unit of depth is subtracted before computing capacity, and depths under 1
                // give a bound of 0.
                double _WellDepth = WellDepth >= 1.0 ? WellDepth - 1.0 : 0;

                if (mIsWellShapeSquare)
                {
                    // Square wells use side squared times depth. Diameter 6.96 and depth 10.9 give
                    // 48.4416 × 9.9 = 479.57, shown as "480". Math.Round without a mode rounds
                    // exact halves to even.
                    return string.Format(CultureInfo.CurrentCulture, "{0}", Math.Round(((WellDiameter * WellDiameter) * _WellDepth), 0));
                }
                else
                {
                    // Round wells use the circle area πd²/4. The same numbers give 38.046 × 9.9 ≈
                    // 376.65, shown as "377".
                    return string.Format(CultureInfo.CurrentCulture, "{0}", Math.Round(((Math.PI * WellDiameter * WellDiameter) / 4) * _WellDepth, 0));
                }
            }
        }

        /// <summary>
        /// MicroPlateGroup for a microplate
        /// </summary>
        public string MicroPlateGroup
        {
            get
            {
                // Read through to the plate rather than copied, and used with the name to look the
                // plate up in the library.
                return mMicroplate.MicroplateGroup;
            }
        }

        /// <summary>
        /// Microplate's name.
        /// </summary>
        public string MicroplateName { get; set; }

        /// <summary>
        /// Text cache behind LeftString; each of the string-valued numeric properties below uses
        /// the same pattern.
        /// </summary>
        private string mLeftString;

        /// <summary>
        /// Left offset from plate's left edge to the first well.
        /// </summary>
        public string LeftString
        {
            get
            {
                // Formats Left with the current culture the first time the text is read. Once
                // filled, the cache is not rebuilt from Left, so later direct assignments to Left
                // do not show here until the text is set again.
                if (string.IsNullOrEmpty(mLeftString))
                {
                    mLeftString = Left.ToString(CultureInfo.CurrentCulture);
                }

                return mLeftString;
            }
            set
            {
                // Keeps local strings in sync
                double result;
                // NumberStyles.Float accepts surrounding whitespace, a leading sign, a decimal
                // separator and an exponent, but no group separators. Under en-US, "1.5e1" parses
                // to 15 but "1,000" fails.
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                {
                    // On a failed parse, both the cache and Left keep their previous values; the
                    // notification below is raised either way.
                    mLeftString = value;
                    Left = result;
                }
                OnPropertyChanged("LeftString");
            }
        }

        /// <summary>
        /// Left.
        /// </summary>
        public double Left { get; set; }

        /// <summary>
        /// Text cache for TopString, handled like LeftString and parsed into Top.
        /// </summary>
        private string mTopString;

        /// <summary>
        /// Top offset from plate's top edge to the first well.
        /// </summary>
        public string TopString
        {
            get
            {
                if (string.IsNullOrEmpty(mTopString))
                {
                    mTopString = Top.ToString(CultureInfo.CurrentCulture);
                }

                return mTopString;
            }
            set
            {
                // Keeps local strings in sync
                double result;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                {
                    mTopString = value;
                    Top = result;
                }
                OnPropertyChanged("TopString");
            }
        }

        /// <summary>
        /// Top.
        /// </summary>
        public double Top { get; set; }

        /// <summary>
        /// Text cache for the X spacing, which feeds MaximumLeft and MaximumDiameter.
        /// </summary>
        private string mDistanceBetweenWellsXString;

        /// <summary>
        /// Distance between wells on X axis.
        /// </summary>
        public string DistanceBetweenWellsXString
        {
            get
            {
                if (string.IsNullOrEmpty(mDistanceBetweenWellsXString))
                {
                    mDistanceBetweenWellsXString = DistanceBetweenWellsX.ToString(CultureInfo.CurrentCulture);
                }

                return mDistanceBetweenWellsXString;
            }
            set
            {
                // Keeps local strings in sync
                double result;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                {
                    mDistanceBetweenWellsXString = value;
                    DistanceBetweenWellsX = result;
                }
                OnPropertyChanged("DistanceBetweenWellsXString");
            }
        }

        /// <summary>
        /// Distance Between Wells X.
        /// </summary>
        public double DistanceBetweenWellsX { get; set; }

        /// <summary>
        /// Text cache for the Y spacing, which feeds MaximumTop and MaximumDiameter.
        /// </summary>
        private string mDistanceBetweenWellsYString;

        /// <summary>
        /// Distance between wells on Y axis.
        /// </summary>
        public string DistanceBetweenWellsYString
        {
            get
            {
                if (string.IsNullOrEmpty(mDistanceBetweenWellsYString))
                {
                    mDistanceBetweenWellsYString = DistanceBetweenWellsY.ToString(CultureInfo.CurrentCulture);
                }

                return mDistanceBetweenWellsYString;
            }
            set
            {
                // Keeps local strings in sync
                double result;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                {
                    mDistanceBetweenWellsYString = value;
                    DistanceBetweenWellsY = result;
                }
                OnPropertyChanged("DistanceBetweenWellsYString");
            }
        }

        /// <summary>
        /// Distance Between Wells Y.
        /// </summary>
        public double DistanceBetweenWellsY { get; set; }

        /// <summary>
        /// Text cache for WellVolume; unlike the measurements, the parsed value is stored without
        /// scaling.
        /// </summary>
        private string mWellVolumeString;

        /// <summary>
        /// Volume of the well in microliters.
        /// </summary>
        public string WellVolumeString
        {
            get
            {
                if (string.IsNullOrEmpty(mWellVolumeString))
                {
                    mWellVolumeString = WellVolume.ToString(CultureInfo.CurrentCulture);
                }

                return mWellVolumeString;
            }
            set
            {
                // Keeps local strings in sync
                double result;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                {
                    mWellVolumeString = value;
                    WellVolume = result;
                }
                OnPropertyChanged("WellVolumeString");
                // Also raises MaximumVolume, so the view re-reads the volume bound together with
                // the entered volume.
                OnPropertyChanged("MaximumVolume");
            }
        }

        /// <summary>
        /// WellVolume.
        /// </summary>
        public double WellVolume { get; set; }

        /// <summary>
        /// Text cache for WellDiameter, the side or diameter used by MaximumVolume.
        /// </summary>
        private string mWellDiameterString;

        /// <summary>
        /// Diameter of the well.
        /// </summary>
        public string WellDiameterString
        {
            get
            {
                if (string.IsNullOrEmpty(mWellDiameterString))
                {
                    mWellDiameterString = WellDiameter.ToString(CultureInfo.CurrentCulture);
                }

                return mWellDiameterString;
            }
            set
            {
                // Keeps local strings in sync
                double result;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                {
                    mWellDiameterString = value;
                    WellDiameter = result;
                }
                OnPropertyChanged("WellDiameterString");
            }
        }

        /// <summary>
        /// WellDiameter.
        /// </summary>
        public double WellDiameter { get; set; }

        /// <summary>
        /// Text cache for plate height; a valid entry reaches the PlateHeight setter and its
        /// notifications.
        /// </summary>
        private string mPlateHeightString;

        /// <summary>
        /// Height of a plate.
        /// </summary>
        public string PlateHeightString
        {
            get
            {
                if (string.IsNullOrEmpty(mPlateHeightString))
                {
                    mPlateHeightString = PlateHeight.ToString(CultureInfo.CurrentCulture);
                }

                return mPlateHeightString;
            }
            set
            {
                // Keeps local strings in sync
                double result;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                {
                    mPlateHeightString = value;
                    // Goes through the PlateHeight setter, so a valid entry also refreshes lid
                    // height, depth and the two bounds derived from height.
                    PlateHeight = result;
                }
                OnPropertyChanged("PlateHeightString");
            }
        }

        /// <summary>
        /// Plate height.
        /// </summary>
        public double PlateHeight
        {
            get => mPlateHeight;
            set
            {
                // No notification is raised for PlateHeight itself. The four names below are
                // re-read by the view, and the two bounds among them are recomputed from the new
                // height on each read.
                mPlateHeight = value;
                //whenever plateHeight changes, lid height changes accordingly
                OnPropertyChanged("PlateHeightWithLid");
                //whenever plateHeight changes, well depth changes accordingly
                OnPropertyChanged("WellDepth");
                //whenever plateHeight changes, maximum well depth changes accordingly
                OnPropertyChanged("MaximumWellDepth");
                //whenever plateHeight changes, minimum plate height with lid changes accordingly
                OnPropertyChanged("MinimumPlateHeightWithLid");
            }
        }

        /// <summary>
        /// Text cache for lid height; the parsed value is not compared with
        /// MinimumPlateHeightWithLid here.
        /// </summary>
        private string mPlateHeightWithLidString;

        /// <summary>
        /// Height of a plate with a lid.
        /// </summary>
        public string PlateHeightWithLidString
        {
            get
            {
                if (string.IsNullOrEmpty(mPlateHeightWithLidString))
                {
                    mPlateHeightWithLidString = PlateHeightWithLid.ToString(CultureInfo.CurrentCulture);
                }

                return mPlateHeightWithLidString;
            }
            set
            {
                // Keeps local strings in sync
                double result;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                {
                    mPlateHeightWithLidString = value;
                    PlateHeightWithLid = result;
                }
                OnPropertyChanged("PlateHeightWithLidString");
            }
        }

        /// <summary>
        /// Height of Plate with lid.
        /// </summary>
        public double PlateHeightWithLid { get; set; }

        /// <summary>
        /// Determines whether the plate is clear or not.
        /// </summary>
        public bool IsClearBottom
        {
            get => mIsClearBottom;
            set
            {
                mIsClearBottom = value;
                // The well-bottom picture depends on this flag, so it is refreshed whenever the
                // flag is set.
                OnPropertyChanged("WellBottomThicknessImage");
            }
        }

        /// <summary>
        /// Text cache for well-bottom thickness, scaled like the other measurements on save.
        /// </summary>
        private string mWellBottomThicknessString;

        /// <summary>
        /// Well bottom thickness.
        /// </summary>
        public string WellBottomThicknessString
        {
            get
            {
                if (string.IsNullOrEmpty(mWellBottomThicknessString))
                {
                    mWellBottomThicknessString = WellBottomThickness.ToString(CultureInfo.CurrentCulture);
                }

                return mWellBottomThicknessString;
            }
            set
            {
                // Keeps local strings in sync
                double result;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                {
                    mWellBottomThicknessString = value;
                    WellBottomThickness = result;
                }
                OnPropertyChanged("WellBottomThicknessString");
            }
        }

        /// <summary>
        /// Well bottom thickness.
        /// </summary>
        public double WellBottomThickness { get; set; }

        /// <summary>
        /// Text cache for WellDepth, the depth used by MaximumVolume.
        /// </summary>
        private string mWellDepthString;

        /// <summary>
        /// Well Depth.
        /// </summary>
        public string WellDepthString
        {
            get
            {
                if (string.IsNullOrEmpty(mWellDepthString))
                {
                    mWellDepthString = WellDepth.ToString(CultureInfo.CurrentCulture);
                }

                return mWellDepthString;
            }
            set
            {
                // Keeps local strings in sync
                double result;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                {
                    mWellDepthString = value;
                    WellDepth = result;
                }
                OnPropertyChanged("WellDepthString");
            }
        }

        /// <summary>
        /// Well Depth.
        /// </summary>
        public double WellDepth { get; set; }
        /// <summary>
        /// Display and edit switches that this class only stores; the three edit flags gate which
        /// plate dimensions SaveSettings writes back.
        /// </summary>
        public bool IsWellDepthVisible { get; set; }
        public bool IsEditPlateHeightEnabled { get; set; }
        public bool IsEditPlateWidthEnabled { get; set; }
        public bool IsEditPlateLengthEnabled { get; set; }
        /// <summary>
        /// Plate-height range, 26 to 0 by default or supplied through the three-argument
        /// constructor.
        /// </summary>
        public double MaximumPlateHeight { get; set; }
        public double MinimumPlateHeight { get; set; }

        /// <summary>
        /// Text cache for PlateLength, which bounds MaximumDistanceBetweenWellsY and MaximumTop.
        /// </summary>
        private string mPlateLengthString;

        /// <summary>
        /// Plate length .
        /// </summary>
        public string PlateLengthString
        {
            get
            {
                if (string.IsNullOrEmpty(mPlateLengthString))
                {
                    mPlateLengthString = PlateLength.ToString(CultureInfo.CurrentCulture);
                }

                return mPlateLengthString;
            }
            set
            {
                // Keeps local strings in sync
                double result;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                {
                    mPlateLengthString = value;
                    PlateLength = result;
                }
                OnPropertyChanged("PlateLengthString");
                mPlateLengthString = value;
            }
        }

        /// <summary>
        /// Gets or sets Plate Length.
        /// </summary>
        public double PlateLength { get; set; }

        /// <summary>
        /// Text cache for PlateWidth, which bounds MaximumDistanceBetweenWellsX and MaximumLeft.
        /// </summary>
        private string mPlateWidthString;

        /// <summary>
        /// Plate width .
        /// </summary>
        public string PlateWidthString
        {
            get
            {
                if (string.IsNullOrEmpty(mPlateWidthString))
                {
                    mPlateWidthString = PlateWidth.ToString(CultureInfo.CurrentCulture);
                }

                return mPlateWidthString;
            }
            set
            {
                // Keeps local strings in sync
                double result;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                {
                    mPlateWidthString = value;
                    PlateWidth = result;
                }
                OnPropertyChanged("PlateWidthString");
                mPlateWidthString = value;
            }
        }

        /// <summary>
        /// Gets or sets Plate Width.
        /// </summary>
        public double PlateWidth { get; set; }

        /// <summary>
        /// Gets or sets the rows.
        /// </summary>
        public int Rows { get; set; }

        /// <summary>
        /// Gets or sets the Columns.
        /// </summary>
        public int Columns { get; set; }

        /// <summary>
        /// Gets or sets IsWellShapeSquare.
        /// </summary>
        public bool IsWellShapeSquare
        {
            get => mIsWellShapeSquare;
            set
            {
                // Raises the five shape-dependent images, so they reload with or without the
                // _Square suffix, plus WellVolumeString.
                mIsWellShapeSquare = value;
                OnPropertyChanged("WellDiameterImage");
                OnPropertyChanged("CenterToCenterImage");
                OnPropertyChanged("VerticalCenterToCenterImage");
                OnPropertyChanged("LeftEdgeImage");
                OnPropertyChanged("TopEdgeToTopLeftImage");
                OnPropertyChanged("WellVolumeString");
            }
        }

        public bool IsWellShapeSelectionVisible { get; set; }

        public bool IsWellBottomThicknessVisible { get; set; }

        /// <summary>
        /// The label text is chosen by the matching visibility flag at the moment it is read; these
        /// flags raise no notifications of their own.
        /// </summary>
        public string GetLabelForWellBottomSection => IsWellBottomThicknessVisible ? Properties.Resources.MicroplateLabelWellBottomThicknessType : Properties.Resources.MicroplateLabelWellBottomType;

        public string GetLabelForWellShapeSection => IsWellShapeSelectionVisible ? Properties.Resources.MicroplateWellDiameterAndShape : Properties.Resources.MicroplateLabelDiameter;

        /// <summary>
        /// Starts true, so save is enabled until the view turns it off.
        /// </summary>
        private bool mIsSaveButtonEnabled = true;

        /// <summary>
        /// Gets or sets a value indicating whether save button is enabled.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public bool IsSaveButtonEnabled
        {
            get => mIsSaveButtonEnabled;
            set 
            { 
                mIsSaveButtonEnabled = value;
                OnPropertyChanged("IsSaveButtonEnabled");
                // Delete visibility depends on the library lookup, so it is re-evaluated whenever
                // the save state changes.
                OnPropertyChanged("IsDeleteButtonVisibility");
            }
        }

        /// <summary>
        /// Each access builds a new serializer and loads the whole library again; nothing is cached
        /// between calls.
        /// </summary>
        private static MicroplateLibrary PlateLibrary => new PlateLibrarySerializer().LoadPlateLibrary();
        public bool PlateAlreadyExistsInLibrary()
        {
            // True when the library holds a plate with the current edited name, including any
            // asterisk, in the same group. A rename is reflected on the next call.
            return PlateLibrary.GetOptimizedMicroplate(MicroplateName, MicroPlateGroup) != null;
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public bool IsDeleteButtonVisible { get; set; }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public Visibility IsDeleteButtonVisibility
        {
            get
            {
                // Visible only when the flag is on and the plate is found in the library.
                // Otherwise it is Hidden, never Collapsed, so the button keeps its layout space.
                return IsDeleteButtonVisible && PlateAlreadyExistsInLibrary() ? Visibility.Visible : Visibility.Hidden;
            }
            set
            {
                // Any value other than Hidden, including Collapsed, turns the flag on.
                IsDeleteButtonVisible = value != Visibility.Hidden;
            }
        }
        /// <summary>
        /// Images that do not depend on well shape; each access constructs a new BitmapImage.
        /// </summary>
        public static ImageSource PlateLengthImage => GetWellImage("Plate_Length", false);

        public static ImageSource PlateWidthImage => GetWellImage("Plate_Width", false);

        public static ImageSource PlateHeightImage => GetWellImage("Plate_Height", false);

        public static ImageSource PlateHeightWithLidImage => GetWellImage("Plate_Heigth_With_Lid", false);       

        public static ImageSource WellDepthImage => GetWellImage("Well_Depth", false);

        public ImageSource WellBottomThicknessImage
        {
            get
            {
                // Picks one of four pictures: the clear or non-clear thickness image when the
                // thickness field is visible, otherwise the plain clear or non-clear bottom image.
                if (IsWellBottomThicknessVisible)
                {
                    return IsClearBottom ? GetWellImage("Well_Clear_Bottom_Thickness", false) : GetWellImage("Well_Non_Clear_Bottom_Thickness", false);
                }
                return IsClearBottom ? GetWellImage("Well_Clear_Bottom", false) : GetWellImage("Well_Non_Clear_Bottom", false);
            }
        }

        /// <summary>
        /// Shape-dependent images; IsWellShapeSquare selects the _Square variant of each.
        /// </summary>
        public ImageSource WellDiameterImage => GetWellImage("Well_diameter", IsWellShapeSquare);

        public ImageSource CenterToCenterImage => GetWellImage("Center_To_Center", IsWellShapeSquare);

        public ImageSource VerticalCenterToCenterImage => GetWellImage("Vertical_Center_To_Center", IsWellShapeSquare);

        public ImageSource LeftEdgeImage => GetWellImage("Left_Edge", IsWellShapeSquare);

        public ImageSource TopEdgeToTopLeftImage => GetWellImage("Top_Edge_To_Top_Left", IsWellShapeSquare);

        private static BitmapImage GetWellImage(string name, bool isWellShapeSquare)
        {
            // Builds a pack URI into the Resources folder of the SoftMaxPro.PlateLibrary assembly.
            // For example, "Left_Edge" with square wells loads
            // "/SoftMaxPro.PlateLibrary;component/Resources/Left_Edge_Square.png".
            string path = name;
            if (isWellShapeSquare)
            {
                path += "_Square";
            }
            return new BitmapImage(new Uri("/SoftMaxPro.PlateLibrary;component/Resources/" + path + ".png", UriKind.RelativeOrAbsolute));
        }
    }
}
