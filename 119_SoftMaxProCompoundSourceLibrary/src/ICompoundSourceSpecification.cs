/*
 * Declares the plate geometry a compound source specification carries: first-well centre, well
 * spacing, cross-section, depths, plate size, row, column and well counts, and the 96/384-well
 * flags. All of these are settable, and CopyFrom takes them from another instance.
 */
namespace SoftMaxPro.CompoundSourceLibrary
{
  public interface ICompoundSourceSpecification
  {
    double CenterOfFirstWellX { get; set; }
    double DistanceBetweenWellsX { get; set; }
    double XSection { get; set; }
    double WellDepth { get; set; }
    double PlateHeight { get; set; }
    double WellVolume { get; set; }
    double PlateLengthX { get; set; }
    double CenterOfFirstWellY { get; set; }
    double DistanceBetweenWellsY { get; set; }
    double PlateLengthY { get; set; }
    int NumberOfColumns { get; set; }
    int NumberOfRows { get; set; }
    int NumberOfWells { get; set; }
    bool Supports96Wells { get; set; }
    bool Supports384Wells { get; set; }
    void CopyFrom(ICompoundSourceSpecification specifications);
  }
}
