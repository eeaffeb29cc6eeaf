// Stands in for the native image-processing library's image buffer list (MBufferList), which the
// managed wrappers in BelleRo.ImageAnalysis.AdvancedProcessing.Primitives build over the caller's
// pixel memory. It sits in the wrappers' namespace (as their module's native types did) so that it
// cannot clash with another mixed module's native layer.
using System;

namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
    public struct MBufferList
    {
        public IntPtr Pixels;
        public int Width;
        public int Height;
        public int Depth;
    }
}
