/*
 * Ten marker shapes (filled, hollow or line) plus SymbolCount, whose value 10 equals the number of
 * shapes before it, and three marker sizes.
 */
namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public enum ChartSymbol
    {
        FullCircle = 0,
        FullSquare = 1,
        FullTriangle = 2,
        FullDiamond = 3,
        EmptyCircle = 4,
        EmptySquare = 5,
        EmptyTriangle = 6,
        EmptyDiamond = 7,
        VerticalLine = 8,
        HorizontalLine = 9,
        SymbolCount = 10
    }

    public enum ChartSymbolSize
    {
        Small = 5,
        Medium = 8,
        Large = 10
    }
}
