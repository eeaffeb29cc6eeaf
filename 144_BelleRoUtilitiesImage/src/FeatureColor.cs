/*
 * FeatureColor holds process-wide overlay colors. The static constructor sets their defaults, and
 * SetObjectColors later replaces four of them. EmptyColor is set only once and stays transparent
 * black. MaskColor maps any mask number onto a fixed palette of seven colors by cycling through
 * it.
 */
using System.Windows.Media;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Utilities.Image
{
  /// <summary>
  /// Feature color manager. Manages colors that are used for rasterizing overlay features.
  /// </summary>
  public static class FeatureColor
  {      
    public static Color CellArea { get; private set; }
    public static Color Holes { get; private set; }
    public static Color SelectedObject { get; private set; }
    public static Color SegmentationColor { get; private set; }
    public static Color EmptyColor { get; private set; }

    /// <summary>
    /// EmptyColor is not touched here, so it keeps its value from the static constructor.
    /// </summary>
    public static void SetObjectColors(Color objectColor, Color objectHoleColor, Color selectedObjectColor, Color segmentationColor)
    {
      CellArea = objectColor;
      Holes = objectHoleColor;
      SelectedObject = selectedObjectColor;
      SegmentationColor = segmentationColor;
    }
    
    [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
    static FeatureColor()
    {
      // Cells and holes get the same green by default.
      CellArea = Colors.Green;
      Holes = Colors.Green;
      SelectedObject = Colors.Orange;
      SegmentationColor = Colors.Gray;
      // All channels are zero, including alpha, so this color is fully transparent.
      EmptyColor = new Color()
      {
        A = 0,
        B = 0,
        G = 0,
        R = 0
      };
    }

    static readonly Color[] s_maskColors = new Color[]{Colors.DeepSkyBlue, 
                                                         Colors.Yellow, 
                                                         Colors.Blue, 
                                                         Colors.HotPink, 
                                                         Colors.Ivory, 
                                                         Colors.Indigo, 
                                                         Colors.Red};
    public static Color MaskColor(int maskNumber)
    {      
      // In C#, % keeps the dividend's sign, so -1 % 7 is -1 and would index outside the array;
      // negative numbers get black instead.
      if (maskNumber < 0)
      {
        return Colors.Black;
      }

      // Indices wrap around the seven entries. For example, mask 9 gives 9 % 7 = 2, which is Blue.
      return s_maskColors[maskNumber%s_maskColors.Length];
    }
  }
}
