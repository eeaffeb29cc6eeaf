/*
 * Intensities for mask and seed images, plus an edge width. Masks use edge 3, cell 2, background 1
 * and undefined 0; seeds use cell 1 and edge 2.
 */
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Globals
{
    [Scriptable]
    public static class MachineLearningDrawingMaskConstant
    {
        public const int EdgeWidth = 3;
        public const int EdgeMaskIntensity = 3;
        public const int CellMaskIntensity = 2;
        public const int BackgroundMaskIntensity = 1;
        public const int UndefinedMaskIntensity = 0;
        public const int CellSeedIntensity = 1;
        public const int EdgeSeedIntensity = 2;
    }
}
