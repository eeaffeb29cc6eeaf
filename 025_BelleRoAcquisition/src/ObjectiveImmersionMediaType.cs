namespace BelleRo.Acquisition
{
	/// <summary>
	/// Represents possible media types.
	/// </summary>
	public enum ObjectiveImmersionMediaType
	{
		/// <summary>
		/// Immersion media type of air.
		/// </summary>
		Air = 0,

		/// <summary>
		/// Immersion media type of water.
		/// </summary>
		Water,

		/// <summary>
		/// Immersion media type of oil.
		/// </summary>
		Oil,
	}
}
