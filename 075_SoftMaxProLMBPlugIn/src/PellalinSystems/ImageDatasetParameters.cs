/*
 * Turns a list of per-channel capture requests and experiment info into a ProcessDatasetParams for
 * the imaging device. One of two factory methods builds the object and attaches a well-site
 * generator. That generator either follows the first request's read order or picks a single
 * centered site. CreateImageParams then pairs every site from that generator with every request to
 * list the images to take. The generator must be set before CreateImageParams runs, and both
 * factories set it before returning.
 */
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.LMBPlugIn.Settings.WellSites;
using ExperimentInfo = GALRARIX.ImagingDeviceInterface.ExperimentInfo;
using ImageAcquisitionParams = GALRARIX.ImagingDeviceInterface.ImageAcquisitionParams;
using ProcessDatasetParams = GALRARIX.ImagingDeviceInterface.ProcessDatasetParams;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal class ImageDatasetParameters : IImageDatasetParameters
    {
        /// <summary>
        /// Own copy of the requests, filled once in the constructor; the generator is given this
        /// list, so later changes to the caller's collection don't reach it.
        /// </summary>
        readonly List<IImageCaptureRequestParams> _imageCaptureRequestParams = new List<IImageCaptureRequestParams>();
        private readonly IExperimentInfo _experimentInfo;
        private IWellSitesGenerator _wellSiteGenerator;

        /// <summary>
        /// Null when the request list is empty.
        /// </summary>
        protected IImageCaptureRequestParams FirstImageCaptureRequestParams
        {
            get { return _imageCaptureRequestParams.FirstOrDefault(); }
        }

        internal static IImageDatasetParameters Generate(
            IEnumerable<IImageCaptureRequestParams> imageCaptureRequestParams, IExperimentInfo experimentInfo)
        {
            var imageDatasetParameters = new ImageDatasetParameters(imageCaptureRequestParams, experimentInfo);

            // Assigned after construction because the generator needs the copied list, which
            // exists only once the constructor has run.
            imageDatasetParameters._wellSiteGenerator = WellSitesGenerator.Create(imageDatasetParameters._imageCaptureRequestParams);

            return imageDatasetParameters;
        }

        internal static IImageDatasetParameters GenerateForCenteredSite(
            IEnumerable<IImageCaptureRequestParams> imageCaptureRequestParams, IExperimentInfo experimentInfo, Sites siteConfiguration)
        {
            var imageDatasetParameters = new ImageDatasetParameters(imageCaptureRequestParams, experimentInfo);

            imageDatasetParameters._wellSiteGenerator = CenteredWellSitesGenerator.Create(imageDatasetParameters._imageCaptureRequestParams, siteConfiguration);

            return imageDatasetParameters;            
        }

        private ImageDatasetParameters(
            IEnumerable<IImageCaptureRequestParams> imageCaptureRequestParams, IExperimentInfo experimentInfo)
        {
            _imageCaptureRequestParams.AddRange(imageCaptureRequestParams);
            _experimentInfo = experimentInfo;
        }

        /// <summary>
        /// Names and directories come straight from the experiment info; the image list is built
        /// from the generator's sites crossed with the requests.
        /// </summary>
        public ProcessDatasetParams CreateImageParams()
        {
            var imageDatasetParams = new ProcessDatasetParams
                                         {
                                             ExperimentInfo =
                                                 new ExperimentInfo
                                                     {
                                                         Name = _experimentInfo.ResultSetName,
                                                         BaseDirectory = _experimentInfo.ResultSetPath,
                                                         ImagesDirectoryRelative =
                                                             _experimentInfo.RelativeToResultSetImagesPath
                                                     }
                                         };

            var acquisitionParams = new ImageAcquisitionParams();

            var channelInfoList = new List<GALRARIX.ImagingDeviceInterface.ChannelInfo>();
            var imageDescriptionList = new List<GALRARIX.ImagingDeviceInterface.ImageDescription>();

            // Sites form the outer loop, so images are grouped by site: with two sites and three
            // requests the list holds six descriptions, the three channels for the first site
            // followed by the three for the second.
            foreach (GALRARIX.ImagingDeviceInterface.WellSite wellSite in _wellSiteGenerator.GetWellSites())
            {
                foreach (IImageCaptureRequestParams parameters in _imageCaptureRequestParams)
                {
                    var channelInfo = new GALRARIX.ImagingDeviceInterface.ChannelInfo
                        {
                            EmissionWavelength = parameters.ExcitationEmissionWavelengthPair.EmissionWavelength.CenterWavelengthNM,
                            ExcitationWavelength = parameters.ExcitationEmissionWavelengthPair.ExcitationWavelength.CenterWavelengthNM,
                            ChannelName = parameters.ChannelName,
                            IsTransmittedLight = Settings.ExcitationEmissionWavelengthPair.IsWavelengthPairForTL(parameters.ExcitationEmissionWavelengthPair)};
                    // A channel entry is added per image, not per distinct channel, so Channels
                    // repeats each request's channel once for every site.
                    channelInfoList.Add(channelInfo);

                    var imageDescription = new GALRARIX.ImagingDeviceInterface.ImageDescription
                                               {
                                                   Channel = channelInfo,
                                                   ExposureTime = parameters.ExposureMS,
                                                   PositionZ = parameters.FineFocusUM,
                                                   SiteInfo = wellSite
                                               };

                    imageDescriptionList.Add(imageDescription);
                }
            }

            acquisitionParams.Channels = channelInfoList;
            acquisitionParams.ImageDescriptionList = imageDescriptionList;
            imageDatasetParams.AcquisitionInfo = acquisitionParams;

            return imageDatasetParams;
        }
    }
}
