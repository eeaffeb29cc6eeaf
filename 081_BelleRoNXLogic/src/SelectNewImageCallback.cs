using BelleRo.Utilities;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Asks the user interface to pick a new source image for a custom analysis, starting from the
    /// template dataset (which may be null) at the given time, stage and Z step.
    /// </summary>
    public delegate void SelectNewImageCallback(CustomAnalysis customAnalysis, IDataset templateDataset, int timeStep, int stageStep, int zStep);
}
