/*
 * Tracks datasets created against those expected and reports completion through IsDone.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IExperimentStates
    {
        bool IsDone();

        void SetDatasetCreated();

        int DatasetsCreated();

        int DatasetsExpected();
    }
}
