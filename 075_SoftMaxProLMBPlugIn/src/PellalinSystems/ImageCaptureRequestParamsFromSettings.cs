/*
 * Turns imaging settings into capture request objects for one well. A factory builds either a
 * single request for one excitation and emission pair or one request per channel that the settings
 * converter yields. The getters then stamp the chosen well and a site layout onto the stored
 * requests and return those same objects. That layout is either one site or the settings'
 * well-area sites. Because the requests are reused rather than copied, each getter call overwrites
 * the well and sites seen by anyone still holding an earlier result.
 */
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn;
using WellSites = SoftMaxPro.LMBPlugIn.Settings.WellSites;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal class ImageCaptureRequestParamsFromSettings
    {
        /// <summary>
        /// Both arguments are required; null for either raises ArgumentNullException before any
        /// conversion runs.
        /// </summary>
        internal static ImageCaptureRequestParamsFromSettings CreateImageCaptureRequestParams(IMiniMaxSettings miniMaxSettings, ExcitationEmissionWavelengthPair wavelengthPair)
        {
            if (miniMaxSettings == null)
                throw new System.ArgumentNullException("miniMaxSettings");
            if (wavelengthPair == null)
                throw new System.ArgumentNullException("wavelengthPair");

            ImageCaptureRequestParams imageCaptureRequestParams = new ImageCaptureRequestParams(miniMaxSettings, wavelengthPair);
            return new ImageCaptureRequestParamsFromSettings(miniMaxSettings, imageCaptureRequestParams);
        }

        internal static ImageCaptureRequestParamsFromSettings CreateAllChannelImageCaptureRequestParams(IMiniMaxSettings miniMaxSettings)
        {
            // Passes null settings through; the request list then comes back empty and the
            // single-request getters throw on First.
            return new ImageCaptureRequestParamsFromSettings(miniMaxSettings);
        }

        #region Private Implementation

        private readonly IMiniMaxSettings _paradigmSettings;
        private readonly List<ImageCaptureRequestParams> _imageCaptureRequestParams;

        private ImageCaptureRequestParamsFromSettings(IMiniMaxSettings miniMaxSettings)
        {
            _paradigmSettings = miniMaxSettings;
            _imageCaptureRequestParams = ImageCaptureRequestParams.CreateAllSingleSite(miniMaxSettings);
        }

        private ImageCaptureRequestParamsFromSettings(IMiniMaxSettings paradigmSettings, ImageCaptureRequestParams imageCaptureRequestParams)
        {
            _paradigmSettings = paradigmSettings;
            _imageCaptureRequestParams = new List<ImageCaptureRequestParams> { imageCaptureRequestParams };
        }

        #endregion


        /// <summary>
        /// Uses only the first request, so on an all-channel instance the other channels keep
        /// whatever well and sites an earlier call gave them.
        /// </summary>
        internal IImageCaptureRequestParams GetSingleSiteImageRequestParams(IGetWell selectedWell)
        {
            _imageCaptureRequestParams.First().Well = selectedWell;
            _imageCaptureRequestParams.First().WellSites = SoftMaxPro.LMBPlugIn.Settings.WellSites.Sites.OneSite; 
            return _imageCaptureRequestParams.First();
        }

        /// <summary>
        /// Differs from GetAllChannelImageRequestParams only in forcing one site per well instead
        /// of the configured well area.
        /// </summary>
        internal IEnumerable<IImageCaptureRequestParams> GetSingleSiteAllChannelImageRequestParams(IGetWell selectedWell)
        {
            foreach (ImageCaptureRequestParams imageCaptureRequestParams in _imageCaptureRequestParams)
            {
                imageCaptureRequestParams.Well = selectedWell;
                imageCaptureRequestParams.WellSites = SoftMaxPro.LMBPlugIn.Settings.WellSites.Sites.OneSite;
            }
            return _imageCaptureRequestParams;
        }

        internal IEnumerable<IImageCaptureRequestParams> GetAllChannelImageRequestParams(IGetWell selectedWell)
        {
            foreach (ImageCaptureRequestParams imageCaptureRequestParams in _imageCaptureRequestParams)
            {
                imageCaptureRequestParams.Well = selectedWell;
                // Reads the well-area settings once per request; with an empty list, as built from
                // null settings, the loop does not run and the settings are never touched.
                imageCaptureRequestParams.WellSites = _paradigmSettings.ImagingWellAreaSettings.Sites;
            }
            return _imageCaptureRequestParams;
        }

        internal IImageCaptureRequestParams GetWellImageRequestParams(IGetWell selectedWell)
        {
            _imageCaptureRequestParams.First().Well = selectedWell;
            _imageCaptureRequestParams.First().WellSites = _paradigmSettings.ImagingWellAreaSettings.Sites; 
            return _imageCaptureRequestParams.First();
        }

        #region Nested type: ImageCaptureRequestParams

        /// <summary>
        /// Serves as both the capture request and its acquisition parameters; channel values are
        /// fixed once built, while Well and WellSites stay writable for the outer getters.
        /// </summary>
        private class ImageCaptureRequestParams : IImageCaptureRequestParams, IImageAcquisitionParameters
        {
            internal static List<ImageCaptureRequestParams> CreateAllSingleSite(IMiniMaxSettings miniMaxSettings)
            {
                List<ImageCaptureRequestParams> imageCaptureRequestParamsList = new List<ImageCaptureRequestParams>();
                // Null settings yield an empty list rather than an exception.
                if (miniMaxSettings == null)
                    return imageCaptureRequestParamsList;

                // The as cast gives null when the wavelength settings are of another type, and
                // that null is handed to the converter as it is.
                ParadigmImagingWavelengthSettings paradigmImagingWavelengthSettings = miniMaxSettings.WavelengthSettings as ParadigmImagingWavelengthSettings;
                var paramsList = LMBSettingToParamsConverter.ToImageAcquisitionParameters(miniMaxSettings, paradigmImagingWavelengthSettings);
                foreach (var ip in paramsList)
                {
                    // Copies the four channel values from each converter result; Well and
                    // WellSites stay unset until a getter assigns them.
                    ImageCaptureRequestParams imageCaptureRequestParams = new ImageCaptureRequestParams
                        {
                            ChannelName = ip.ChannelName,
                            ExposureMS = ip.ExposureMS,
                            FineFocusUM = ip.FineFocusUM,
                            ExcitationEmissionWavelengthPair = ip.ExcitationEmissionWavelengthPair
                        };
                    imageCaptureRequestParamsList.Add(imageCaptureRequestParams);
                }
                return imageCaptureRequestParamsList;
            }

            private ImageCaptureRequestParams()
            {
                ChannelName = string.Empty;
                ExposureMS = 0;
                FineFocusUM = 0;
                ExcitationEmissionWavelengthPair = null;
            }
            
            public ImageCaptureRequestParams(IMiniMaxSettings miniMaxSettings, ExcitationEmissionWavelengthPair wavelengthPair)
                : this()
            {
                // Converts the single wavelength pair, then copies the same four channel values
                // that the all-channel factory copies.
                var ipp = LMBSettingToParamsConverter.ToImageAcquisitionParameters(miniMaxSettings, wavelengthPair);
                ExcitationEmissionWavelengthPair = ipp.ExcitationEmissionWavelengthPair;
                FineFocusUM = ipp.FineFocusUM;
                ExposureMS = ipp.ExposureMS;
                ChannelName = ipp.ChannelName;
            }

            #region IImageCaptureRequestParams Members
            public string ChannelName { get; private set; }
            public int ExposureMS { get; private set; }
            public int FineFocusUM { get; private set; }
            public ExcitationEmissionSmmWavelengthPair ExcitationEmissionWavelengthPair { get; private set; }
            public IGetWell Well { get; set; }
            public WellSites.Sites WellSites { get; set; }
            #endregion
        }

        #endregion
    }
}
