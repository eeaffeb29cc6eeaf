/*
 * Builds the ProcessDatasetParams that describe an image dataset for processing.
 */
#region Using Directives

using GALRARIX.ImagingDeviceInterface;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IImageDatasetParameters
    {
        ProcessDatasetParams CreateImageParams();
    }
}
