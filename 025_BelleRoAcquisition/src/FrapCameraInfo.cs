/*
 * Holds a camera's chip offsets in X and Y and its binning, set in the constructor and read-only
 * afterward.
 */
namespace BelleRo.Acquisition
{
	public class FrapCameraInfo
	{
		public int ChipOffsetX
		{
			get; private set;
		}

		public int ChipOffsetY
		{
			get; private set;
		}

		public int Binning
		{
			get; private set;
		}

		public FrapCameraInfo( int chipOffsetX, int chipOffsetY, int binning )
		{
			ChipOffsetX = chipOffsetX;
			ChipOffsetY = chipOffsetY;
			Binning = binning;
		}
	}
}
