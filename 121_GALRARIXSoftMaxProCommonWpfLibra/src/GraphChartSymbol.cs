/*
 * Eight filled and hollow marker shapes with the same values as ChartSymbol's first eight.
 */
namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public enum GraphChartSymbol
    {
        FullCircle = 0,
        FullSquare = 1,
        FullTriangle = 2,
        FullDiamond = 3,
        EmptyCircle = 4,
        EmptySquare = 5,
        EmptyTriangle = 6,
        EmptyDiamond = 7
    }
}
