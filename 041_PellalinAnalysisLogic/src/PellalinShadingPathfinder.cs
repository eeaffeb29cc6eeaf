/*
 * Finds the shading-correction file for an excitation wavelength by asking the shading-correction
 * object from the SmmCalibrationFactory instance.
 */
using System.Diagnostics.CodeAnalysis;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;

namespace Pellalin.Analysis.Logic
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class PellalinShadingPathfinder : IShadingCorrectionPathfinder
    {
        public string GetShadingPath(double excitationWavelength)
        {
            // The wavelength is passed on unchanged. ShadingCorrectionProcessor never calls this
            // with 0.0.
            return SmmCalibrationFactory.Instance.GetShadingCorrection().GetShadingCorrectionFilePath(excitationWavelength);
        }
    }
}
