/*
 * Supplies an overridable debug-image hook whose base implementation does nothing.
 */
using System;

namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
	public class AdvancedProcessingCallbacks
    {
        public virtual unsafe void SendDebugImage(System.ValueType imageData, int width, int height, int depth, sbyte* name)
        {
        }
    }

} // End namespace
