/*
 * Records one auto-exposure attempt for ExposureCalculator's next-exposure calculation.
 */
namespace BelleRo.Acquisition
{
	public class ExposureInfo
	{
		public double Exposure { get; set; }

		public double RankIntensity { get; set; }

		public bool Saturated { get; set; }
	}
}
