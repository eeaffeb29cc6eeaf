namespace BelleRo.Acquisition
{
	/// <summary>
	/// The positions a two-state device (a shutter) is moved to: in (open) is 1 and out (closed)
	/// is 0, as the binary device reads its position.
	/// </summary>
	internal static class Z1PositionValue
	{
		public const int OutPosition = 0;

		public const int InPosition = 1;
	}
}
