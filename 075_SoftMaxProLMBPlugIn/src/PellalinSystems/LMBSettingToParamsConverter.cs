/*
 * Translates the plug-in's imaging settings and capture requests into the parameter objects of the
 * imaging device interface. ToRequestImageParams turns a batch of per-channel requests for one
 * well into one image description per site and channel, following the read order of the first
 * request's well. The other converters either delegate to experiment and dataset parameter
 * builders or build per-channel acquisition parameters from the stored channel settings. For
 * those, the selected excitation and emission wavelength pairs are matched against the calibrated
 * wavelengths, with a fallback for transmitted light.
 */
using GALRARIX.CommonComponents.Logging;
using GALRARIX.ImagingDeviceInterface;
using SoftMaxPro.LMBPlugIn.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using ExcitationEmissionWavelengthPair = SoftMaxPro.LMBPlugIn.Settings.ExcitationEmissionWavelengthPair;
using MDWellSite = GALRARIX.ImagingDeviceInterface.WellSite;
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;
    using SoftMaxPro.LMBPlugIn.Settings;
    using SoftMaxPro.ReaderInterface;
    using GALRARIX.CommonComponents.PlateUtility;
    using SMMPW = SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData.SmmCalibrationFactory;
    using WellSites = SoftMaxPro.LMBPlugIn.Settings.WellSites;
    using ChannelInfo = GALRARIX.ImagingDeviceInterface.ChannelInfo;
    using RequestImageParams = GALRARIX.ImagingDeviceInterface.RequestImageParams;
    using ImageDescription = GALRARIX.ImagingDeviceInterface.ImageDescription;
    using MiniMaxSettings = SoftMaxPro.LMBPlugIn.Settings.MiniMaxImagingChannelAcquisitionSettings;
#region Interface LMBSettingToParamsConverter
    internal static class LMBSettingToParamsConverter
    {
        #region internal methods
#region Internal Static
        /// <summary>
        /// Converts to request image parameters.
        /// </summary>
        /// <param name="imageCaptureRequestParamsArray">The image capture request parameters array.</param>
        /// <returns></returns>
        internal static RequestImageParams ToRequestImageParams(IImageCaptureRequestParams[] imageCaptureRequestParamsArray)
        {
            var requestImageParams = new RequestImageParams();
            var imageAcquisitionParams = new ImageAcquisitionParams
                                            {
                                                Channels = new List<ChannelInfo>()
                                            };
            var imageDescriptionList = new List<GALRARIX.ImagingDeviceInterface.ImageDescription>();
            var exposureAndPositionZTupleList = new List<Tuple<int, int>>();
            
            // One channel and one (exposure, fine focus) pair are added per request in the same
            // order, so index i in both lists refers to the same request.
            foreach (var imageCaptureRequestParams in imageCaptureRequestParamsArray)
            {
                var chanInfo = new ChannelInfo
                {
                    ExcitationWavelength =
                        imageCaptureRequestParams.ExcitationEmissionWavelengthPair.ExcitationWavelength.CenterWavelengthNM,
                    EmissionWavelength = imageCaptureRequestParams.ExcitationEmissionWavelengthPair.EmissionWavelength.CenterWavelengthNM,
                    ChannelName = imageCaptureRequestParams.ChannelName,
                    IsTransmittedLight = Settings.ExcitationEmissionWavelengthPair.IsWavelengthPairForTL(imageCaptureRequestParams.ExcitationEmissionWavelengthPair),
                };

                exposureAndPositionZTupleList.Add(Tuple.Create(imageCaptureRequestParams.ExposureMS, imageCaptureRequestParams.FineFocusUM));
                
                imageAcquisitionParams.Channels.Add(chanInfo);
            }
            // Only the first request's well and site setting are used. Callers must pass a
            // non-empty array whose requests all share them; RequestImages checks that it is
            // non-empty and Acquire checks that the requests match.
            var imageCaptureReqParam = imageCaptureRequestParamsArray.FirstOrDefault();
            var wellSites = imageCaptureReqParam.WellSites;
            var wells = new List<RowColumnBase>();
            wells.Add(imageCaptureReqParam.Well.GetWell());
            // The read order yields one site entry for each imaged site of this single well, and
            // the outer loop below walks them in that order.
            var readItersUM = ReadOrder.GenerateRowReadOrder(wellSites,wells);

            foreach (var item in readItersUM)//This is Site 1, 2 etc
            {
                // Images are ordered site by site, with the channels inside each site. With 2
                // channels and 3 sites the list runs site 1 channel 1, site 1 channel 2, site 2
                // channel 1 and so on, 6 descriptions in all.
                for (var imageCaptureRequestParamIndex = 0;
                imageCaptureRequestParamIndex < imageAcquisitionParams.Channels.Count;imageCaptureRequestParamIndex++ )
                {
                    // Both lists have one entry per request, so the index is always in range and
                    // the default tuple is never used.
                    var exposurePositionZ = exposureAndPositionZTupleList.ElementAtOrDefault(imageCaptureRequestParamIndex);
                    var imageDescription = new ImageDescription
                    {
                        Channel = imageAcquisitionParams.Channels.ElementAt(imageCaptureRequestParamIndex),
                        ExposureTime = exposurePositionZ.Item1,
                        PositionZ = exposurePositionZ.Item2,
                        SiteInfo = item
                    };

                    imageDescriptionList.Add(imageDescription);
                }

            }
            imageAcquisitionParams.ImageDescriptionList = imageDescriptionList;
            requestImageParams.AcquisitionInfo = imageAcquisitionParams;
            return requestImageParams;
        }
        /// <summary>
        /// Converts to process dataset parameters.
        /// </summary>
        /// <param name="imageCaptureRequestParams">The image capture request parameters.</param>
        /// <param name="experimentInfo">The experiment information.</param>
        /// <returns></returns>
        internal static ProcessDatasetParams ToProcessDatasetParams(this IEnumerable<IImageCaptureRequestParams> imageCaptureRequestParams, IExperimentInfo experimentInfo)
        {
            // ImageDatasetParameters builds the dataset parameters from all the requests plus the
            // experiment info.
            return ImageDatasetParameters.Generate(imageCaptureRequestParams, experimentInfo).CreateImageParams();
        }

		/// <summary>
		/// Converts to central site process dataset parameters.
		/// </summary>
		/// <param name="imageCaptureRequestParams">The image capture request parameters.</param>
		/// <param name="experimentInfo">The experiment information.</param>
		/// <param name="siteConfiguration">The site configuration.</param>
		/// <returns></returns>
		internal static ProcessDatasetParams ToCentralSiteProcessDatasetParams(this IEnumerable<IImageCaptureRequestParams> imageCaptureRequestParams, IExperimentInfo experimentInfo, WellSites.Sites siteConfiguration)
		{
			// This works like ToProcessDatasetParams but goes through the centered-site generator,
			// which also receives the site configuration.
			return ImageDatasetParameters.GenerateForCenteredSite(imageCaptureRequestParams, experimentInfo, siteConfiguration).CreateImageParams();
		}

        /// <summary>
        /// Converts to experiment params.
        /// </summary>
        /// <param name="paradigmSettings">The paradigm settings.</param>
        /// <param name="readArgs">The read arguments.</param>
        /// <returns></returns>
		internal static IExperimentParams ToExperimentParams(this IMiniMaxSettings paradigmSettings, IReadArgsBase readArgs)
        {
            // This creates new experiment parameters, whereas the ToProcessDatasetParams overload
            // below reuses the existing ones for the same read arguments.
            return ExperimentParams.GetNewExperimentParams(readArgs, paradigmSettings);
        }
        /// <summary>
        /// Converts to process dataset parameters.
        /// </summary>
        /// <param name="paradigmSettings">The paradigm settings.</param>
        /// <param name="readArgs">The read arguments.</param>
        /// <returns></returns>
		internal static ProcessDatasetParams ToProcessDatasetParams(this IMiniMaxSettings paradigmSettings, IReadArgsBase readArgs)
        {
            // Only the acquisition, analysis and experiment info are copied from the existing
            // experiment data into a new ProcessDatasetParams; any other fields keep their
            // defaults.
            var experimentParameter = ExperimentParams.GetExistingExperimentParams(readArgs, paradigmSettings);
            var result = new ProcessDatasetParams();
            var experimentData = experimentParameter.GetExistingExperimentParams();
            result.AcquisitionInfo = experimentData.AcquisitionInfo;
            result.AnalysisInfo = experimentData.AnalysisInfo;
            result.ExperimentInfo = experimentData.ExperimentInfo;
            return result;
        }
        /// <summary>
        /// Converts to list of image acquisition parameters.
        /// </summary>
        /// <param name="miniMaxSettings">The mini max settings.</param>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        internal static IList<IImageAcquisitionParameters> ToImageAcquisitionParameters(IMiniMaxSettings miniMaxSettings, IParadigmImagingWavelengthSettings settings)
        {
            IList<IImageAcquisitionParameters> iList = new List<IImageAcquisitionParameters>();

            // A null settings object gives an empty list rather than null, so callers can iterate
            // the result without a check.
            if(null == settings)
            {
                return iList; 
            }
            foreach (ExcitationEmissionWavelengthPair pair in settings.SelectedWavelengthPairs)
            {
                // Null pairs, and pairs that can't be matched to calibrated wavelengths, are
                // skipped. The result can therefore be shorter than SelectedWavelengthPairs, while
                // the remaining pairs keep their order.
                if (null != pair)
                {
                   IImageAcquisitionParameters param = GetImageAcquisitionParameters(miniMaxSettings, pair);
                    if(null != param)
                    {
                        iList.Add(param); 
                    }
                }
            }
            return iList;
        }

        /// <summary>
        /// Converts the specified wavelength pair.
        /// </summary>
        /// <param name="miniMaxSettings">The mini max settings.</param>
        /// <param name="wavelengthPair">The wavelength pair.</param>
        /// <returns></returns>
        internal static IImageAcquisitionParameters ToImageAcquisitionParameters(IMiniMaxSettings miniMaxSettings, ExcitationEmissionWavelengthPair wavelengthPair)
        {
            // This overload reads the selected pairs from the settings' own WavelengthSettings,
            // which must be ParadigmImagingWavelengthSettings; any other type gives null.
            var paradigmSettings = miniMaxSettings.WavelengthSettings as ParadigmImagingWavelengthSettings;
            if (paradigmSettings == null)
            {
                return null;
            }
            if (wavelengthPair == null)
            {
                return null;
            }

            // The pair is converted only when it equals one of the selected pairs, and the first
            // equal one is used. An unselected pair returns null even if it is calibrated.
            foreach (ExcitationEmissionWavelengthPair pair in paradigmSettings.SelectedWavelengthPairs)
            {
                if (pair != null && pair.Equals(wavelengthPair))
                {
                    return GetImageAcquisitionParameters(miniMaxSettings, pair);
                }
            }
            return null;
        }
        #endregion
        private static IImageAcquisitionParameters GetImageAcquisitionParameters(IMiniMaxSettings miniMaxSettings, ExcitationEmissionWavelengthPair selectedWavelengthPair)
        {
            // Excitation and emission are matched separately against the calibration lists, and
            // either one can be null when no calibrated wavelength is equivalent.
            ISmmWavelength excitationSmmWavelength = FindSmmExitatonWavelength(selectedWavelengthPair.ExcitationWavelength);
            ISmmWavelength emissionSmmWavelength = FindSmmEmissionWavelength(selectedWavelengthPair.EmissionWavelength);

            // MMAX-1837: Handling TL for old plans we might not set the values correctly.. This kinda establishes the values they showed in the UI. Caller will eventually call the LMBDevice to set the right filters.

            if (null == excitationSmmWavelength && Math.Abs(selectedWavelengthPair.ExcitationWavelength - 0d) < double.Epsilon)
            {
                // The pair counts as transmitted light only when no calibrated excitation matches
                // and the excitation wavelength is zero. In that case the calibrated TL excitation
                // and the default strategy's TL emission replace both lookups, even if an emission
                // match was found.
                excitationSmmWavelength = SmmCalibrationFactory.Instance.GetWavelengths().ExcitationWavelengthTL;
                emissionSmmWavelength = TLEmissionFilterSelectionStrategyFactory.CreateDefault().GetEmissionWavelengthForTL();    // We need to provide a valid filter.. Caller will override it to not use it..
            }

            // Without both wavelengths no parameters can be named or built, so the pair is dropped
            // by returning null.
            if (null == excitationSmmWavelength || null == emissionSmmWavelength)
            {
                return null;
            }

            // Focus and exposure come from the stored channel settings for this pair; with no
            // stored entry both stay at 0.
            MiniMaxSettings miniMaxImagingChannelSettings = miniMaxSettings.ImageSetupSettings.ChannelAcquisitionSettings.Find(selectedWavelengthPair);
            int fineFocusUmLocal = 0;
            int exposureMsLocal = 0;

            if (null != miniMaxImagingChannelSettings)
            {
                fineFocusUmLocal = miniMaxImagingChannelSettings.ChannelAcquisitionInfo.FineFocusUm;
                exposureMsLocal = miniMaxImagingChannelSettings.ChannelAcquisitionInfo.ExposureMs;
            }

            // The channel name comes from the two calibrated center wavelengths rather than the
            // requested ones, so equivalent but slightly different inputs give the same name.
            IImageAcquisitionParameters param = ImageAcquisitionParameters.Create(SettingsHelper.GetChannelName(excitationSmmWavelength.CenterWavelengthNM, emissionSmmWavelength.CenterWavelengthNM),
                fineFocusUmLocal, exposureMsLocal, new ExcitationEmissionSmmWavelengthPair(excitationSmmWavelength, emissionSmmWavelength));
            return param;
        }

        private static ISmmWavelength FindSmmExitatonWavelength(double wavelengthNM)
        {
            // The calibration's excitation list is read on every call, and the first wavelength
            // that WavelengthCalculator deems equivalent wins. List order therefore decides
            // between close candidates, and no match gives null.
            IList<ISmmWavelength> smmExWavelength = SmmCalibrationFactory.Instance.GetWavelengths().ExcitationWavelengths.ToList();
            foreach (ISmmWavelength smmWavelength in smmExWavelength)
            {
                if (WavelengthCalculator.AreWavelengthsEquivalent(wavelengthNM, smmWavelength.CenterWavelengthNM))
                {
                    return smmWavelength;
                }
            }
            return null;
        }

        private static ISmmWavelength FindSmmEmissionWavelength(double wavelengthNM)
        {
            // This is the same first-match search as FindSmmExitatonWavelength, run over the
            // emission list.
            IList<ISmmWavelength> smmEmWavelength = SmmCalibrationFactory.Instance.GetWavelengths().EmissionWavelengths.ToList();
            foreach (ISmmWavelength smmWavelength in smmEmWavelength)
            {
                if (WavelengthCalculator.AreWavelengthsEquivalent(wavelengthNM, smmWavelength.CenterWavelengthNM))
                {
                    return smmWavelength;
                }
            }
            return null;
        }
        #endregion
    }
#endregion
}
