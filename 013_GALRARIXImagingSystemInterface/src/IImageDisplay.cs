/*
 * Display contract: both experiment queries return an ImagingCommandState and deliver their
 * boolean answer through an out parameter.
 */
namespace GALRARIX.ImagingSystemInterface
{
    public interface IImageDisplay
    {
        ImagingCommandState DoesExperimentExist(ImagingDeviceInterface.NewExperimentParams experimentParamsarams, out bool returnVal);
        ImagingCommandState OpenExperiment(ImagingDeviceInterface.NewExperimentParams experimentParamsarams, out bool returnVal);
    }
}
