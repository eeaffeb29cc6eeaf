/*
 * Mutable 3D rendering figures: triangle count, volume memory and cell counts, and integer
 * rendering progress.
 */
namespace BelleRo.Globals
{
    public class ThreeDStatistics
    {
        public long TriangleCount { get; set; }
        public long VolumeMemoryUsage { get; set; }
        public long VolumeCellCount { get; set; }
        public int RenderingProgress { get; set; }
    }
}
