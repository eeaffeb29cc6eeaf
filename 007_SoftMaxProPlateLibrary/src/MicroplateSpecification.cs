using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;

namespace SoftMaxPro.PlateLibrary
{
    /// <summary>
    /// Class to describe microplate specifications
    /// </summary>
    public class MicroplateSpecification : ISerializableObject
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public MicroplateSpecification()
        {
            // Any new specification is stamped with the current time. CopyFrom does not copy
            // DateOptimized, so a copy keeps its own creation time.
            DateOptimized = DateTime.Now;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the number of wells
        /// </summary>
        public int NumberOfWells { get; set; }

        /// <summary>
        /// Gets or sets the number of columns
        /// </summary>
        public int NumberOfColumns { get; set; }

        /// <summary>
        /// Gets or sets the number of rows
        /// </summary>
        public int NumberOfRows { get; set; }

        /// <summary>
        /// Gets or sets the Center of first well X
        /// </summary>
        public double CenterOfFirstWellX { get; set; }

        /// <summary>
        /// Gets or sets the Center of first well Y
        /// </summary>
        public double CenterOfFirstWellY { get; set; }

        /// <summary>
        /// Gets or sets the distance between wells X
        /// </summary>
        public double DistanceBetweenWellsX { get; set; }

        /// <summary>
        /// Gets or sets the distance between wells Y
        /// </summary>
        public double DistanceBetweenWellsY { get; set; }

        /// <summary>
        /// Gets or sets the well diameter
        /// </summary>
        public double WellDiameter { get; set; }

        /// <summary>
        /// Gets or sets well depth
        /// </summary>
        public double WellDepth { get; set; }

        /// <summary>
        /// Gets or sets plate height
        /// </summary>
        public double PlateHeight { get; set; }

        /// <summary>
        /// Gets or sets the well volume
        /// </summary>
        public double WellVolume { get; set; }

        /// <summary>
        /// Gets or sets the thickness of bottom of well
        /// </summary>
        public double WellBottomThickness { get; set; }

        /// <summary>
        /// Gets or sets whether the plate is clear bottom
        /// </summary>
        public bool IsClearBottom { get; set; }

        /// <summary>
        /// Gets or sets plate length X
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        public double PlateLength_X { get; set; }

        /// <summary>
        /// Gets or sets plate length Y
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        public double PlateLength_Y { get; set; }

        /// <summary>
        /// Gets or sets ReadingHeight
        /// </summary>
        public double ReadingHeight { get; set; }

        /// <summary>
        /// Gets or sets PlateHeightWithLid
        /// </summary>
        public double PlateHeightWithLid { get; set; }

        /// <summary>
        /// Gets or sets the well shape flag - square or round
        /// </summary>
        public string WellShape { get; set; }

        /// <summary>
        /// Gets or sets the well bottom shape flag - 'v' or 'f' shape
        /// </summary>
        public string WellBottomShape { get; set; }

        /// <summary>
        /// Gets or sets the Label flag
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets well length
        /// </summary>
        public double WellLength { get; set; }

        /// <summary>
        /// Gets or sets well width
        /// </summary>
        public double WellWidth { get; set; }

        /// <summary>
        /// Gets or sets the algorithm that will be used in optimization
        /// </summary>
        public int OptimizationTechnique { get; set; }

        /// <summary>
        /// Gets or sets plate orientation
        /// </summary>
        public int PlateOrientation { get; set; }

        /// <summary>
        /// Gets or sets the date of the last optimization
        /// </summary>
        public DateTime DateOptimized { get; set; }

        #endregion

        #region Public get-only properties

        /// <summary>
        /// Get version number.
        /// </summary>
        public int Version
        {
            get { return SerializationUtilities.VersionNumber(GetType().Assembly); }
        }

        /// <summary>
        /// Whether or not to mask the plate height
        /// </summary>
        private bool mMaskPlateHeight;
        /// <summary>
        /// MaskPlateHeight is not serialized, copied or hashed. It only matters in Equals, and only
        /// when it is set on the argument.
        /// </summary>
        public bool MaskPlateHeight
        {
            get { return mMaskPlateHeight; }
            set { mMaskPlateHeight = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Copy from the existing instance
        /// </summary>
        /// <param name="specifications">Plate specifications to be copied from</param>
        public void CopyFrom(MicroplateSpecification specifications)
        {
            // DateOptimized and MaskPlateHeight are left unchanged by this copy. The source must
            // not be null.
            NumberOfWells = specifications.NumberOfWells;
            NumberOfColumns = specifications.NumberOfColumns;
            NumberOfRows = specifications.NumberOfRows;
            CenterOfFirstWellX = specifications.CenterOfFirstWellX;
            CenterOfFirstWellY = specifications.CenterOfFirstWellY;
            DistanceBetweenWellsX = specifications.DistanceBetweenWellsX;
            DistanceBetweenWellsY = specifications.DistanceBetweenWellsY;
            WellDiameter = specifications.WellDiameter;
            WellDepth = specifications.WellDepth;
            PlateHeight = specifications.PlateHeight;
            WellVolume = specifications.WellVolume;
            WellBottomThickness = specifications.WellBottomThickness;
            IsClearBottom = specifications.IsClearBottom;
            PlateLength_X = specifications.PlateLength_X;
            PlateLength_Y = specifications.PlateLength_Y;
            ReadingHeight = specifications.ReadingHeight;
            PlateHeightWithLid = specifications.PlateHeightWithLid;
            WellShape = specifications.WellShape;
            WellBottomShape = specifications.WellBottomShape;
            Label = specifications.Label;
            WellLength = specifications.WellLength;
            WellWidth = specifications.WellWidth;
            OptimizationTechnique = specifications.OptimizationTechnique;
            PlateOrientation = specifications.PlateOrientation;
        }

        /// <summary>
        /// Get hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            int hash = 1;

            // this hash is deterministic since we key off the contents
            hash ^= NumberOfWells;
            hash ^= NumberOfColumns;
            hash ^= NumberOfRows;
            hash ^= CenterOfFirstWellX.GetHashCode();
            hash ^= CenterOfFirstWellY.GetHashCode();
            hash ^= DistanceBetweenWellsX.GetHashCode();
            hash ^= DistanceBetweenWellsY.GetHashCode();
            hash ^= WellDiameter.GetHashCode();
            hash ^= WellBottomThickness.GetHashCode();
            hash ^= IsClearBottom.GetHashCode();
            return hash;
        }

        /// <summary>
        /// Compare this MicroplateSpecification to another
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>True if equal, false otherwise</returns>
        public override bool Equals(object obj)
        {
            MicroplateSpecification aspecs = obj as MicroplateSpecification;
            if (null == aspecs)
            {
                return false;
            }
            // The Double.Epsilon tolerance is the smallest positive double, so in practice the
            // values must match exactly. Well volume, the shape strings, label, plate lengths and
            // orientation are ignored here.
            if (NumberOfWells != aspecs.NumberOfWells
                || NumberOfColumns != aspecs.NumberOfColumns
                || NumberOfRows != aspecs.NumberOfRows
                || Math.Abs(CenterOfFirstWellX - aspecs.CenterOfFirstWellX) > Double.Epsilon
                || Math.Abs(CenterOfFirstWellY - aspecs.CenterOfFirstWellY) > Double.Epsilon
                || Math.Abs(DistanceBetweenWellsX - aspecs.DistanceBetweenWellsX) > Double.Epsilon
                || Math.Abs(DistanceBetweenWellsY - aspecs.DistanceBetweenWellsY) > Double.Epsilon
                || Math.Abs(WellDiameter - aspecs.WellDiameter) > Double.Epsilon
                || (aspecs.WellDepth > 0 && Math.Abs(WellDepth - aspecs.WellDepth) > Double.Epsilon)
                || (!aspecs.mMaskPlateHeight && Math.Abs(PlateHeight - aspecs.PlateHeight) > Double.Epsilon)
                || Math.Abs(WellBottomThickness - aspecs.WellBottomThickness) > Double.Epsilon
                || this.IsClearBottom != aspecs.IsClearBottom)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region ISerializableObject Members

        /// <summary>
        /// Method that the object will use to serialize itself into the stream
        /// </summary>
        /// <param name="sectionWriter">Section to use to serialize the object</param>
        public void Serialize(ISectionWriter sectionWriter)
        {
            SerializableObjectUtilities.WriteItem(sectionWriter, NumberOfWells, "NumberOfWells");
            SerializableObjectUtilities.WriteItem(sectionWriter, NumberOfColumns, "NumberOfColumns");
            SerializableObjectUtilities.WriteItem(sectionWriter, NumberOfRows, "NumberOfRows");
            SerializableObjectUtilities.WriteItem(sectionWriter, CenterOfFirstWellX, "CenterOfFirstWellX");
            SerializableObjectUtilities.WriteItem(sectionWriter, CenterOfFirstWellY, "CenterOfFirstWellY");
            SerializableObjectUtilities.WriteItem(sectionWriter, DistanceBetweenWellsX, "DistanceBetweenWellsX");
            SerializableObjectUtilities.WriteItem(sectionWriter, DistanceBetweenWellsY, "DistanceBetweenWellsY");
            SerializableObjectUtilities.WriteItem(sectionWriter, WellDiameter, "WellDiameter");
            SerializableObjectUtilities.WriteItem(sectionWriter, WellDepth, "WellDepth");
            SerializableObjectUtilities.WriteItem(sectionWriter, PlateHeight, "PlateHeight");
            SerializableObjectUtilities.WriteItem(sectionWriter, WellVolume, "WellVolume");
            SerializableObjectUtilities.WriteItem(sectionWriter, IsClearBottom, "IsClearBottom");
            SerializableObjectUtilities.WriteItem(sectionWriter, PlateLength_X, "PlateLength_X");
            SerializableObjectUtilities.WriteItem(sectionWriter, PlateLength_Y, "PlateLength_Y");
            SerializableObjectUtilities.WriteItem(sectionWriter, ReadingHeight, "ReadingHeight");
            SerializableObjectUtilities.WriteItem(sectionWriter, PlateHeightWithLid, "PlateHeightWithLid");
            SerializableObjectUtilities.WriteItem(sectionWriter, WellShape, "WellShape");
            SerializableObjectUtilities.WriteItem(sectionWriter, WellBottomShape, "WellBottomShape");
            SerializableObjectUtilities.WriteItem(sectionWriter, Label, "Label");
            SerializableObjectUtilities.WriteItem(sectionWriter, WellLength, "WellLength");
            SerializableObjectUtilities.WriteItem(sectionWriter, WellWidth, "WellWidth");
            SerializableObjectUtilities.WriteItem(sectionWriter, OptimizationTechnique, "OptimizationTechnique");
            SerializableObjectUtilities.WriteItem(sectionWriter, PlateOrientation, "PlateOrientation");
            // The date is stored as a file time, a long, and is turned back into local time when
            // read.
            SerializableObjectUtilities.WriteItem(sectionWriter, DateOptimized.ToFileTime(), "DateOptimized");
            // This field is written last because it was added later. Older stream versions end
            // before it, and the reader only reads it when the section version is at least 60200.
            SerializableObjectUtilities.WriteItem(sectionWriter, WellBottomThickness, "WellBottomThickness");
        }

        /// <summary>
        /// Returns a change message for a property
        /// </summary>
        /// <param name="name">Name of the variable. Typically the name of the property</param>
        /// <param name="a">The current value of the property</param>
        /// <param name="b">The new value of the property</param>
        /// <returns>A string that defines the change that should be logged. String.empty if nothing to do.</returns>
        static string GetChangeMessage(string name, Object a, Object b)
        {
            // When either value is null, no message is produced, so a change to or from a null
            // string is never reported.
            if (null == a || null == b)
            {
                return string.Empty;
            }
            // Values are compared with boxed Equals, so 1.0 against 1.0 is equal, but even the
            // smallest change in a double is reported. The values are shown in the current
            // culture, so 1.5 may appear as "1,5".
            if (a.Equals(b))
            {
                return string.Empty;
            }
            return string.Format(CultureInfo.CurrentCulture, "{0} changed from {1} to {2}\r\n", name, a, b);
        }

        /// <summary>
        /// Get change messages if there are any
        /// </summary>
        /// <param name="compObj">Object to be compared</param>
        /// <returns>A string containing all change messages</returns>
        public string GetChanges(MicroplateSpecification compObj)
        {
            // This plate's values are treated as the old ones and compObj's as the new ones, and
            // compObj must not be null. Each message ends in CRLF, so they join into one line per
            // change. DateOptimized and IsClearBottom are never reported.
            return GetChangeMessage("NumberOfWells", NumberOfWells, compObj.NumberOfWells) +
            GetChangeMessage("NumberOfColumns", NumberOfColumns, compObj.NumberOfColumns) +
            GetChangeMessage("NumberOfRows", NumberOfRows, compObj.NumberOfRows) +
            GetChangeMessage("CenterOfFirstWellX", CenterOfFirstWellX, compObj.CenterOfFirstWellX) +
            GetChangeMessage("CenterOfFirstWellY", CenterOfFirstWellY, compObj.CenterOfFirstWellY) +
            GetChangeMessage("DistanceBetweenWellsX", DistanceBetweenWellsX, compObj.DistanceBetweenWellsX) +
            GetChangeMessage("DistanceBetweenWellsY", DistanceBetweenWellsY, compObj.DistanceBetweenWellsY) +
            GetChangeMessage("WellDiameter", WellDiameter, compObj.WellDiameter) +
            GetChangeMessage("WellDepth", WellDepth, compObj.WellDepth) +
            GetChangeMessage("PlateHeight", PlateHeight, compObj.PlateHeight) +
            GetChangeMessage("WellVolume", WellVolume, compObj.WellVolume) +
            GetChangeMessage("WellBottomThickness", WellBottomThickness, compObj.WellBottomThickness) +
            GetChangeMessage("PlateLength_X", PlateLength_X, compObj.PlateLength_X) +
            GetChangeMessage("PlateLength_Y", PlateLength_Y, compObj.PlateLength_Y) +
            GetChangeMessage("ReadingHeight", ReadingHeight, compObj.ReadingHeight) +
            GetChangeMessage("PlateHeightWithLid", PlateHeightWithLid, compObj.PlateHeightWithLid) +
            GetChangeMessage("WellShape", WellShape, compObj.WellShape) +
            GetChangeMessage("WellBottomShape", WellBottomShape, compObj.WellBottomShape) +
            GetChangeMessage("Label", Label, compObj.Label) +
            GetChangeMessage("WellLength", WellLength, compObj.WellLength) +
            GetChangeMessage("WellWidth", WellWidth, compObj.WellWidth) +
            GetChangeMessage("OptimizationTechnique", OptimizationTechnique, compObj.OptimizationTechnique) +
            GetChangeMessage("PlateOrientation", PlateOrientation, compObj.PlateOrientation);
        }

        /// <summary>
        /// Method that the object will use to deserialize itself from the stream
        /// </summary>
        /// <param name="sectionReader">Section to use to deserialize the object</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool Deserialize(ISectionReader sectionReader)
        {
            // The read order must match the write order in Serialize exactly. Items are read by
            // position, not by name.
            NumberOfWells = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetFirst());
            NumberOfColumns = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            NumberOfRows = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            CenterOfFirstWellX = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            CenterOfFirstWellY = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            DistanceBetweenWellsX = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            DistanceBetweenWellsY = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            WellDiameter = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            WellDepth = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            PlateHeight = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            WellVolume = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            IsClearBottom = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            PlateLength_X = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            PlateLength_Y = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            ReadingHeight = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            PlateHeightWithLid = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            WellShape = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            WellBottomShape = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            Label = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            WellLength = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            WellWidth = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            OptimizationTechnique = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            PlateOrientation = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            long lastOptimizeDate = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());
            DateOptimized = DateTime.FromFileTime(lastOptimizeDate);
            // Streams older than 60200 have no bottom-thickness item, so in that case the property
            // keeps its current value.
            if (sectionReader.GetSectionObject().Version >= 60200)
            {
                WellBottomThickness = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            }
            return true;
        }
        #endregion
    }
}
