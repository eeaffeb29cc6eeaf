/*
 * Creates an SmmWavelength whose ID is "center-passband" at one decimal; for example, 470 and
 * 24.26 give "470-24.3".
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
	public static class SmmWavelengthFactory
	{
		public static ISmmWavelength Create(double centerWavelengthPM, double passbandPM)
		{
			return new SmmWavelength(string.Format("{0:0.#}-{1:0.#}", centerWavelengthPM, passbandPM), centerWavelengthPM, passbandPM);
		}
	}
}
