/*
 * Chooses between reusing the existing experiment and forcing a new one.
 */
namespace BelleRo.NX.Logic
{
    public enum ExperimentCreateMode
    {
        UseExistingExperiment,
        ForceCreateNewExperiment
    }
}
