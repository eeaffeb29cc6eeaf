/*
 * Names and paths for an experiment, its result set, images and plate, including an images path
 * relative to the result set. IExperimentParams adds the experiment name, dataset count and
 * existing experiment creation parameters.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IExperimentInfo
    {
        string ResultSetName { get; }

        string ResultSetPath { get; }

        string RelativeToResultSetImagesPath { get; }

        string ExperimentPath { get; }

        string ExperimentName { get; }

        string ImagesPath { get; }
        
        string PlatePath { get; }
    }

    public interface IExperimentParams
    {
        string Name { get; }
        int GetDatasetCount();
        GALRARIX.ImagingDeviceInterface.CreateExperimentParams GetExistingExperimentParams();
    }
}
