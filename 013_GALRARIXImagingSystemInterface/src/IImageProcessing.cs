/*
 * Declares the processing contract: four events carry acquisition settings, image results, dataset
 * results and experiment completion to subscribers, while five commands each report an
 * ImagingCommandState.
 */
using System;


namespace GALRARIX.ImagingSystemInterface
{
    public interface IImageProcessing
    {
        event EventHandler<AcquireImageArgs> ProcessExperimentSettings;
        event EventHandler<ImageResultsArgs> ImageResults;
        event EventHandler<DatasetProcessingResultsEventArgs> EventDatasetResults;
        event EventHandler<ExperimentDoneEventArgs> EventExperimentDone;
        ImagingCommandState StopExperiment();
        /// <summary>
        /// The created experiment comes back through the out parameter; the return value only
        /// reports the command's state.
        /// </summary>
        ImagingCommandState CreateExperiement(ImagingDeviceInterface.CreateExperimentParams createDataSetParams, out ImagingDeviceInterface.NewExperimentParams experiment);
        ImagingCommandState ProcessDataset(ImagingDeviceInterface.ProcessDatasetParams processDataset);
        ImagingCommandState RequestImages(ImagingDeviceInterface.RequestImageParams processDataset);
        ImagingCommandState RequestDatasetImages(ImagingDeviceInterface.ProcessDatasetParams datasetImageParams);
    }
}
