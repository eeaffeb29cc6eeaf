namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// An experiment run by image acquisition: where it lies and how many of its datasets exist.
    /// </summary>
    internal interface IExperiment : IExperimentInfo, IExperimentStates
    {
    }
}
