/*
 * Holds the physical layout of a compound source plate (first-well centre, well spacing, counts,
 * depths, plate size and the 96/384-well flags) as plain settable values. CopyFrom, Equals and
 * GetHashCode each walk the same fifteen values. Serialize and Deserialize write and read those
 * values as one positional sequence. A value added to the class therefore has to be added to all
 * five methods together, and at the same position in both serialization methods.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;

namespace SoftMaxPro.CompoundSourceLibrary
{
  public class CompoundSourceSpecification : ICompoundSourceSpecification, ISerializableObject
  {
    public CompoundSourceSpecification()
    {
    }

    public double CenterOfFirstWellX { get; set; }
    public double CenterOfFirstWellY { get; set; }
    public int NumberOfColumns { get; set; }
    public int NumberOfRows { get; set; }
    public int NumberOfWells { get; set; }
    public double DistanceBetweenWellsX { get; set; }
    public double DistanceBetweenWellsY { get; set; }
    public double XSection { get; set; }
    public double WellDepth { get; set; }
    public double PlateHeight { get; set; }
    public double WellVolume { get; set; }
    public double PlateLengthX { get; set; }
    public double PlateLengthY { get; set; }
    public bool Supports96Wells { get; set; }
    public bool Supports384Wells { get; set; }
    /// <summary>
    /// Computed from the assembly that defines the runtime type rather than stored, so it is not
    /// copied, compared, hashed or serialized with the other values.
    /// </summary>
    public int Version => SerializationUtilities.VersionNumber(GetType().Assembly);

    /// <summary>
    /// Overwrites every value with the matching one from the given specification, which may be any
    /// ICompoundSourceSpecification implementation; a null argument fails on the first read.
    /// </summary>
    public void CopyFrom(ICompoundSourceSpecification specifications)
    {
      CenterOfFirstWellX = specifications.CenterOfFirstWellX;
      CenterOfFirstWellY = specifications.CenterOfFirstWellY;
      NumberOfColumns = specifications.NumberOfColumns;
      NumberOfRows = specifications.NumberOfRows;
      NumberOfWells = specifications.NumberOfWells;
      DistanceBetweenWellsX = specifications.DistanceBetweenWellsX;
      DistanceBetweenWellsY = specifications.DistanceBetweenWellsY;
      XSection = specifications.XSection;
      WellDepth = specifications.WellDepth;
      PlateHeight = specifications.PlateHeight;
      WellVolume = specifications.WellVolume;
      PlateLengthX = specifications.PlateLengthX;
      PlateLengthY = specifications.PlateLengthY;
      Supports96Wells = specifications.Supports96Wells;
      Supports384Wells = specifications.Supports384Wells;
    }

    /// <summary>
    /// Combines the fifteen value hashes by XOR, seeded with 1, so specifications that are equal
    /// hash alike. Matching values cancel each other: with both support flags true, 1 ^ 1 gives 0,
    /// the same result as both flags false.
    /// </summary>
    public override int GetHashCode()
    {
      return 1 ^ CenterOfFirstWellX.GetHashCode() ^ CenterOfFirstWellY.GetHashCode() ^ NumberOfColumns.GetHashCode() ^
             NumberOfRows.GetHashCode() ^ NumberOfWells.GetHashCode() ^ DistanceBetweenWellsX.GetHashCode() ^
             DistanceBetweenWellsY.GetHashCode() ^ XSection.GetHashCode() ^ WellDepth.GetHashCode() ^
             PlateHeight.GetHashCode() ^ WellVolume.GetHashCode() ^ PlateLengthX.GetHashCode() ^
             PlateLengthY.GetHashCode() ^ Supports96Wells.GetHashCode() ^ Supports384Wells.GetHashCode();
    }

    /// <summary>
    /// Compares value by value against any ICompoundSourceSpecification, not only this class.
    /// Doubles are compared with != and no tolerance, so 0.1 + 0.2 and 0.3 count as different.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "CompareOfFloatsByEqualityOperator")]
    public override bool Equals(object obj)
    {
      // The as cast gives null both for a null argument and for an object that does not implement
      // the interface, and either case returns false.
      ICompoundSourceSpecification a = obj as ICompoundSourceSpecification;

      if (a == null)
        return false;

      if (CenterOfFirstWellX != a.CenterOfFirstWellX || CenterOfFirstWellY != a.CenterOfFirstWellY ||
          NumberOfColumns != a.NumberOfColumns || NumberOfRows != a.NumberOfRows || NumberOfWells != a.NumberOfWells ||
          DistanceBetweenWellsX != a.DistanceBetweenWellsX || DistanceBetweenWellsY != a.DistanceBetweenWellsY ||
          XSection != a.XSection || WellDepth != a.WellDepth || PlateHeight != a.PlateHeight ||
          WellVolume != a.WellVolume || PlateLengthX != a.PlateLengthX || PlateLengthY != a.PlateLengthY ||
          Supports96Wells != a.Supports96Wells || Supports384Wells != a.Supports384Wells)
        return false;

      return true;
    }

    /// <summary>
    /// Writes each value under its own name, in a fixed order that Deserialize depends on.
    /// </summary>
    public void Serialize(ISectionWriter sectionWriter)
    {
      sectionWriter.WriteItem(CenterOfFirstWellX, "CenterOfFirstWellX");
      sectionWriter.WriteItem(CenterOfFirstWellY, "CenterOfFirstWellY");
      sectionWriter.WriteItem(NumberOfColumns, "NumberOfColumns");
      sectionWriter.WriteItem(NumberOfRows, "NumberOfRows");
      sectionWriter.WriteItem(NumberOfWells, "NumberOfWells");
      sectionWriter.WriteItem(DistanceBetweenWellsX, "DistanceBetweenWellsX");
      sectionWriter.WriteItem(DistanceBetweenWellsY, "DistanceBetweenWellsY");
      sectionWriter.WriteItem(XSection, "XSection");
      sectionWriter.WriteItem(WellDepth, "WellDepth");
      sectionWriter.WriteItem(PlateHeight, "PlateHeight");
      sectionWriter.WriteItem(WellVolume, "WellVolume");
      sectionWriter.WriteItem(PlateLengthX, "PlateLengthX");
      sectionWriter.WriteItem(PlateLengthY, "PlateLengthY");
      sectionWriter.WriteItem(Supports96Wells, "Supports96Wells");
      sectionWriter.WriteItem(Supports384Wells, "Supports384Wells");
    }

    /// <summary>
    /// Reads the values back by position with GetNext, in the order Serialize wrote them. The
    /// written names are not checked, so reordering either method misaligns every value after the
    /// change.
    /// </summary>
    public bool Deserialize(ISectionReader sectionReader)
    {
      CenterOfFirstWellX = sectionReader.GetNext().ReadItem<double>();
      CenterOfFirstWellY = sectionReader.GetNext().ReadItem<double>();
      NumberOfColumns = sectionReader.GetNext().ReadItem<int>();
      NumberOfRows = sectionReader.GetNext().ReadItem<int>();
      NumberOfWells = sectionReader.GetNext().ReadItem<int>();
      DistanceBetweenWellsX = sectionReader.GetNext().ReadItem<double>();
      DistanceBetweenWellsY = sectionReader.GetNext().ReadItem<double>();
      XSection = sectionReader.GetNext().ReadItem<double>();
      WellDepth = sectionReader.GetNext().ReadItem<double>();
      PlateHeight = sectionReader.GetNext().ReadItem<double>();
      WellVolume = sectionReader.GetNext().ReadItem<double>();
      PlateLengthX = sectionReader.GetNext().ReadItem<double>();
      PlateLengthY = sectionReader.GetNext().ReadItem<double>();
      Supports96Wells = sectionReader.GetNext().ReadItem<bool>();
      Supports384Wells = sectionReader.GetNext().ReadItem<bool>();
      // Reports success once all fifteen items have been read, whatever values they held.
      return true;
    }
  }
}
