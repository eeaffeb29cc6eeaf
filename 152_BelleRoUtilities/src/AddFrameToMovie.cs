using BelleRo.Utilities.Image;

namespace BelleRo.Utilities
{
	/// <summary>
	/// Adds one rendered frame to the movie being made; false stops the movie.
	/// </summary>
	[System.CLSCompliant(false)]
	public delegate bool AddFrameToMovie(Pixels32 frame);
}
