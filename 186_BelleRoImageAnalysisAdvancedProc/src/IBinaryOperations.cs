namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
	/// <summary>
	/// Binary (mask) operations on pixel buffers: grow, shrink, marker selection and logical
	/// combination. Each method returns true when the operation succeeded.
	/// </summary>
	public interface IBinaryOperations
	{
		unsafe bool BinaryGrow(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int distance, bool ultimate, bool shouldAllowTouching);

		unsafe bool BinaryShrink(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int distance);

		unsafe bool KeepOrRemoveMarkerObjects(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* markerPixels, int markerWidth, int markerHeight, int markerDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, bool keep);

		unsafe bool BinaryLogicalOperation(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* src2Pixels, int src2Width, int src2Height, int src2Depth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int binaryOperator);
	}

} // End namespace
