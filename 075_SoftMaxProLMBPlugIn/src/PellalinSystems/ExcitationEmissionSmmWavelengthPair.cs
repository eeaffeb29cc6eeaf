/*
 * Immutable pairing of an excitation wavelength with an emission wavelength. The private
 * parameterless constructor leaves both null and cannot be called from outside the class.
 */
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	class ExcitationEmissionSmmWavelengthPair
	{
		public ExcitationEmissionSmmWavelengthPair(ISmmWavelength exWavelength, ISmmWavelength emWavelength)
		{
			ExcitationWavelength = exWavelength;
			EmissionWavelength = emWavelength;
		}

		private ExcitationEmissionSmmWavelengthPair()
		{
		}

		public ISmmWavelength ExcitationWavelength { get; private set;}

		public ISmmWavelength EmissionWavelength { get; private set; }
	}
}
