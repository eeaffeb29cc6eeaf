/*
 * Describes a plate's geometry and compares two such descriptions. Equals checks the layout fields
 * used for matching, and its WellDepth and PlateHeight checks depend on the argument's values,
 * while GetChanges lists differences across a wider set of fields as readable lines.
 * Microplate.Equals, Microplate.GetHashCode and Microplate.GetChanges delegate here, and
 * Microplate.CopyFrom uses CopyFrom so that each plate owns its own instance.
 */
using System;
using System.Globalization;

namespace Gimli.JsonObjects.Labware
{
    [Serializable]
    public class MicroplateSpecification
    {
        /// <summary>
        /// Lid allowance added to PlateHeight when no explicit lid height is set, in the same units
        /// as PlateHeight.
        /// </summary>
        static readonly double DefaulteLidHeight =3000*1.0;

        /// <summary>
        /// Zero or less means not set, in which case the getter derives the value.
        /// </summary>
        private double mPlateHeightWithLid;
        /// <summary>
        /// When set on the argument passed to Equals, PlateHeight is left out of the comparison.
        /// </summary>
        private bool mMaskPlateHeight = false;

        /// <summary>
        /// DateOptimized starts at the creation time, and CopyFrom overwrites it.
        /// </summary>
        public MicroplateSpecification()
        {
            DateOptimized = DateTime.Now;
        }

        public int NumberOfWells { get; set; }

        public int NumberOfColumns { get; set; }

        public int NumberOfRows { get; set; }

        public double CenterOfFirstWellX { get; set; }

        public double CenterOfFirstWellY { get; set; }

        public double DistanceBetweenWellsX { get; set; }

        public double DistanceBetweenWellsY { get; set; }

        public double WellDiameter { get; set; }

        public double WellDepth { get; set; }

        public double PlateHeight { get; set; }

        public double WellVolume { get; set; }

        public double WellBottomThickness { get; set; }

        public bool IsClearBottom { get; set; }

        public double PlateLength_X { get; set; }

        public double PlateLength_Y { get; set; }

        public double ReadingHeight { get; set; }

        public double PlateHeightWithLid
        {
            get
            {
                // For example, with PlateHeight 14350 and nothing set the result is 17350, while
                // after setting 16000 the getter returns 16000 whatever PlateHeight is.
                double lidHeight = mPlateHeightWithLid > 0 ? mPlateHeightWithLid : PlateHeight + DefaulteLidHeight;
                return lidHeight;
            }
            set
            {
                mPlateHeightWithLid = value;
            }
        }
        public string WellShape { get; set; }

        public string WellBottomShape { get; set; }

        public string Label { get; set; }

        public double WellLength { get; set; }

        public double WellWidth { get; set; }

        public int OptimizationTechnique { get; set; }

        public int PlateOrientation { get; set; }

        public bool MaskPlateHeight { get { return mMaskPlateHeight; } set { mMaskPlateHeight = value; } }

        public DateTime DateOptimized { get; set; }

        /// <summary>
        /// Copies the values of another specification.
        /// </summary>
        /// <param name="specifications"></param>
        public void CopyFrom(MicroplateSpecification specifications)
        {
            // MaskPlateHeight is not copied, so the copy keeps its own value, which is false on a
            // new instance.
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
            // The getter's result is stored, so a derived lid height becomes explicit on the copy
            // and later PlateHeight changes there no longer move it.
            PlateHeightWithLid = specifications.PlateHeightWithLid;
            WellShape = specifications.WellShape;
            WellBottomShape = specifications.WellBottomShape;
            Label = specifications.Label;
            WellLength = specifications.WellLength;
            WellWidth = specifications.WellWidth;
            OptimizationTechnique = specifications.OptimizationTechnique;
            PlateOrientation = specifications.PlateOrientation;
            DateOptimized = specifications.DateOptimized;
        }


        /// <summary>
        /// Hashes only fields that Equals always compares, so equal specifications hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = 1;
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
        /// Each double must match within double.Epsilon, which for ordinary values means exactly.
        /// WellVolume, the plate lengths, ReadingHeight, the lid height, the shapes, Label,
        /// WellLength, WellWidth, OptimizationTechnique, PlateOrientation and DateOptimized are not
        /// compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            var specification = obj as MicroplateSpecification;
            if (specification == null)
            {
                return false;
            }
            // WellDepth is compared only when the argument's depth is positive, and PlateHeight
            // only when the argument's mask is off, so swapping the operands can change the
            // result: a depth of 10000 checked against an argument with depth 0 passes, while the
            // reverse fails. An IsClearBottom mismatch always fails.
            if (!(NumberOfWells == specification.NumberOfWells && NumberOfColumns == specification.NumberOfColumns
                  && NumberOfRows == specification.NumberOfRows
                  && !(Math.Abs(CenterOfFirstWellX - specification.CenterOfFirstWellX) > double.Epsilon)
                  && !(Math.Abs(CenterOfFirstWellY - specification.CenterOfFirstWellY) > double.Epsilon)
                  && !(Math.Abs(DistanceBetweenWellsX - specification.DistanceBetweenWellsX) > double.Epsilon)
                  && !(Math.Abs(DistanceBetweenWellsY - specification.DistanceBetweenWellsY) > double.Epsilon)
                  && !(Math.Abs(WellDiameter - specification.WellDiameter) > double.Epsilon)
                  && (!(specification.WellDepth > 0) || !(Math.Abs(WellDepth - specification.WellDepth) > double.Epsilon))
                  && (specification.mMaskPlateHeight || !(Math.Abs(PlateHeight - specification.PlateHeight) > double.Epsilon))
                  && !(Math.Abs(WellBottomThickness - specification.WellBottomThickness) > double.Epsilon))
                 || IsClearBottom != specification.IsClearBottom)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Boxed values are compared with their own Equals, so doubles must match exactly here; a
        /// null on either side, which only the string fields can produce, yields no line.
        /// </summary>
        private static string GetChangeMessage(string name, object a, object b)
        {
            if(a == null || b == null)
                return string.Empty;

            if(a.Equals(b))
                return string.Empty;

            // Formats in the current culture with this instance's value first, for example
            // "NumberOfWells changed from 96 to 384" followed by CRLF.
            return string.Format(CultureInfo.CurrentCulture, "{0} changed from {1} to {2}\r\n", name, a, b);
        }
        
        /// <summary>
        /// compObj must be non-null. DateOptimized and MaskPlateHeight are never reported, so an
        /// empty result means that none of the listed fields differ.
        /// </summary>
        public string GetChanges(MicroplateSpecification compObj)
        {
            string changeMessage = GetChangeMessage("NumberOfWells", NumberOfWells, compObj.NumberOfWells);
            changeMessage += GetChangeMessage("NumberOfColumns", NumberOfColumns, compObj.NumberOfColumns);
            changeMessage += GetChangeMessage("NumberOfRows", NumberOfRows, compObj.NumberOfRows);
            changeMessage += GetChangeMessage("CenterOfFirstWellX", CenterOfFirstWellX, compObj.CenterOfFirstWellX);
            changeMessage += GetChangeMessage("CenterOfFirstWellY", CenterOfFirstWellY, compObj.CenterOfFirstWellY);
            changeMessage += GetChangeMessage("DistanceBetweenWellsX", DistanceBetweenWellsX, compObj.DistanceBetweenWellsX);
            changeMessage += GetChangeMessage("DistanceBetweenWellsY", DistanceBetweenWellsY, compObj.DistanceBetweenWellsY);
            changeMessage += GetChangeMessage("WellDiameter", WellDiameter, compObj.WellDiameter);
            changeMessage += GetChangeMessage("WellDepth", WellDepth, compObj.WellDepth);
            changeMessage += GetChangeMessage("PlateHeight", PlateHeight, compObj.PlateHeight);
            changeMessage += GetChangeMessage("WellVolume", WellVolume, compObj.WellVolume);
            changeMessage += GetChangeMessage("WellBottomThickness", WellBottomThickness, compObj.WellBottomThickness);
            changeMessage += GetChangeMessage("PlateLength_X", PlateLength_X, compObj.PlateLength_X);
            changeMessage += GetChangeMessage("PlateLength_Y", PlateLength_Y, compObj.PlateLength_Y);
            changeMessage += GetChangeMessage("ReadingHeight", ReadingHeight, compObj.ReadingHeight);
            changeMessage += GetChangeMessage("PlateHeightWithLid", PlateHeightWithLid, compObj.PlateHeightWithLid);
            changeMessage += GetChangeMessage("WellShape", WellShape, compObj.WellShape);
            changeMessage += GetChangeMessage("WellBottomShape", WellBottomShape, compObj.WellBottomShape);
            changeMessage += GetChangeMessage("Label", Label, compObj.Label);
            changeMessage += GetChangeMessage("WellLength", WellLength, compObj.WellLength);
            changeMessage += GetChangeMessage("WellWidth", WellWidth, compObj.WellWidth);
            changeMessage += GetChangeMessage("OptimizationTechnique", OptimizationTechnique, compObj.OptimizationTechnique);
            changeMessage += GetChangeMessage("PlateOrientation", PlateOrientation, compObj.PlateOrientation);
            changeMessage += GetChangeMessage("IsClearBottom", IsClearBottom, compObj.IsClearBottom);
            return changeMessage;
        }

    }
}
