namespace BelleRo.NX.DataVisualizationControls
{
	/// <summary>
	/// List of NX DataVisualizationControls related error messages
	/// </summary>
	static class ErrorMessageId
	{
		/// <summary>
		/// Failed to load image
		/// </summary>
		public const int FailedToLoadImage = 1500;

		/// <summary>
		/// Failed to render segmentation image
		/// </summary>
		public const int FailedToRenderSegmentationImage = 1501;

		/// <summary>
		/// Failed to render threshold image
		/// </summary>
		public const int FailedToRenderThresholdImage = 1502;

		#region Region Algorithms

		/// <summary>
		/// Region count exceed the limit code.
		/// </summary>
		public const int RegionCountExceedLimitCode = 2200;
		#endregion
	}
}
