namespace GALRARIX.Import.Interfaces.Utility
{
  /// <summary>
  /// A zero-based grid position: a read well (row, column) or a well-scan point. Equal when both
  /// coordinates match, so positions can be compared and made distinct. X and Y are public
  /// read/write so the settings serializer stores and restores them by name.
  /// </summary>
  public class XYPair
  {
    public XYPair(int x, int y)
    {
      X = x;
      Y = y;
    }

    public int X { get; set; }

    public int Y { get; set; }

    public override bool Equals(object obj)
    {
      var other = obj as XYPair;
      return other != null && X == other.X && Y == other.Y;
    }

    public override int GetHashCode()
    {
      return (X * 397) ^ Y;
    }
  }
}
