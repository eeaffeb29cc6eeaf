namespace BelleRo.Utilities
{
	/// <summary>
	/// Loading state of the image or result pixels of a grid item.
	/// </summary>
	public enum DVGridItemPixelsState
	{
		Empty,
		Uninitiated,
		Pending,
		NotLoaded,
		Loaded,
		NoData,
		LoadingError,
		InsufficientMemory
	}

	/// <summary>
	/// Loading state of the segmentation pixels of a grid item.
	/// </summary>
	public enum DVGridItemSegmentationState
	{
		DoesNotExist,
		NotAvailable,
		NotLoaded,
		Set,
		NoData,
		LoadingError,
		InsufficientMemory
	}

	/// <summary>
	/// Loading state of the threshold pixels of a grid item.
	/// </summary>
	public enum DVGridItemThresholdPixelsState
	{
		Empty,
		Uninitiated,
		NotLoaded,
		Loaded,
		NoData,
		LoadingError,
		InsufficientMemory
	}
}
