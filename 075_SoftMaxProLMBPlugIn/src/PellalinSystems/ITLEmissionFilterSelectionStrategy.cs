/*
 * Chooses the emission wavelength to use for TL imaging.
 */
#region Using Directives

using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface ITLEmissionFilterSelectionStrategy
    {
        ISmmWavelength GetEmissionWavelengthForTL();
    }
}
