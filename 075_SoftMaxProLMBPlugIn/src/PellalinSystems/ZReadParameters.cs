/*
 * Collects, in one read-parameter object, the plate geometry, the site layout within a well, the
 * wells to read and the per-channel acquisition parameters. Each of the three constructors fills
 * the same properties from a different source. The first uses a single capture request. The second
 * uses an array of requests, where the first entry supplies the sites and the well. The third uses
 * full reader settings, converting imaging wavelength settings to parameters and taking the
 * selected wells. Property setters are private, but the parameter list is exposed as a mutable
 * IList.
 */
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.Settings.WellSites;
using SoftMaxPro.Readers.SettingsModel;
using System;
using System.Collections.Generic;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal class ZReadParameters : IZReadParameters
    {
        /// <summary>
        /// Starts empty. In the settings-only constructor it stays empty when the wavelength
        /// settings are not the imaging kind.
        /// </summary>
        private readonly IList<IImageAcquisitionParameters> _imageAcquisitionParametersList = new List<IImageAcquisitionParameters>();

        internal ZReadParameters(IMiniMaxSettings miniMaxSettings, IImageCaptureRequestParams imageCaptureRequestParams)
        {
            // A missing plate, microplate or specification leaves BottomThickness at 0 instead of
            // failing.
            if (miniMaxSettings.Plate != null && miniMaxSettings.Plate.Microplate != null && miniMaxSettings.Plate.Microplate.PlateSpecification!=null)
            {
                // The cast drops the fraction of the bottom thickness.
                BottomThickness = (int)miniMaxSettings.Plate.Microplate.PlateSpecification.WellBottomThickness;
            }

            // A single request contributes one parameter entry, built from its channel name, fine
            // focus, exposure and wavelength pair.
            _imageAcquisitionParametersList.Add(ImageAcquisitionParameters.Create(imageCaptureRequestParams.ChannelName, imageCaptureRequestParams.FineFocusUM, imageCaptureRequestParams.ExposureMS, imageCaptureRequestParams.ExcitationEmissionWavelengthPair));

            if (miniMaxSettings.Plate != null)
            {
                PlateRowsCount = miniMaxSettings.Plate.NumberOfRows;
                PlateColumnCount = miniMaxSettings.Plate.NumberOfCols;
            }

            // Site rows and columns come from the map built for the requested sites. SiteSize is
            // the numeric value of the sites setting itself.
            ISiteMap siteMap = SiteMap.CreateSiteMap(imageCaptureRequestParams.WellSites);
            SiteRows = siteMap.GetRowCount();
            SiteColumns = siteMap.GetColumnCount();
            SiteSize = (int)imageCaptureRequestParams.WellSites;

            // Only the request's own well is read.
            List<RowColumnBase> wellsToRead = new List<RowColumnBase> { imageCaptureRequestParams.Well.GetWell() };
            WellsToRead = wellsToRead;
        }

        internal ZReadParameters(IMiniMaxSettings miniMaxSettings, IImageCaptureRequestParams[] imageCaptureRequestParams)
        {
            // Null input, plate or microplate is rejected before anything is built.
            if (imageCaptureRequestParams == null || miniMaxSettings == null || miniMaxSettings.Plate==null || miniMaxSettings.Plate.Microplate==null)
            {
                throw new ArgumentNullException(Resources.ExceptionArgumentNull);
            }

            // An empty array is rejected, because the first element supplies the sites and the
            // well below.
            if (imageCaptureRequestParams.Length<1)
            {
                throw new ArgumentException(Resources.ExceptionArgumentOutOfRange);
            }

            BottomThickness = (int) miniMaxSettings.Plate.Microplate.PlateSpecification.WellBottomThickness;

            for (int i = 0; i < imageCaptureRequestParams.Length; i++)
            {
                // Requests are stored as they are, one entry per request, in array order.
                _imageAcquisitionParametersList.Add(imageCaptureRequestParams[i]);   
            }

            if (miniMaxSettings.Plate != null)
            {
                PlateRowsCount = miniMaxSettings.Plate.NumberOfRows;
                PlateColumnCount = miniMaxSettings.Plate.NumberOfCols;
            }

            // Sites and well come only from the first request; these values in later requests are
            // ignored.
            ISiteMap siteMap = SiteMap.CreateSiteMap(imageCaptureRequestParams[0].WellSites);
            SiteRows = siteMap.GetRowCount();
            SiteColumns = siteMap.GetColumnCount();
            SiteSize = (int)imageCaptureRequestParams[0].WellSites;

            List<RowColumnBase> wellsToRead = new List<RowColumnBase> { imageCaptureRequestParams[0].Well.GetWell() };
            WellsToRead = wellsToRead;
        }

        internal ZReadParameters(IMiniMaxSettings miniMaxSettings)
        {
            if (miniMaxSettings.Plate != null && miniMaxSettings.Plate.Microplate != null && miniMaxSettings.Plate.Microplate.PlateSpecification!=null)
            {
                BottomThickness = (int)miniMaxSettings.Plate.Microplate.PlateSpecification.WellBottomThickness;
            }

            // The as-cast yields null for any other wavelength settings type, which keeps the
            // empty list.
            var imagingWavelengthSettings = miniMaxSettings.WavelengthSettings as ParadigmImagingWavelengthSettings;
            if (imagingWavelengthSettings != null)
            {
                // Replaces the empty list with the list produced by the converter.
                _imageAcquisitionParametersList = LMBSettingToParamsConverter.ToImageAcquisitionParameters(miniMaxSettings,imagingWavelengthSettings);
            }

            if (miniMaxSettings.Plate != null)
            {
                PlateRowsCount = miniMaxSettings.Plate.NumberOfRows;
                PlateColumnCount = miniMaxSettings.Plate.NumberOfCols;
            }

            ISiteMap siteMap = SiteMap.CreateSiteMap(miniMaxSettings.ImagingWellAreaSettings.Sites);
            SiteRows = siteMap.GetRowCount();
            SiteColumns = siteMap.GetColumnCount();
            SiteSize = (int)miniMaxSettings.ImagingWellAreaSettings.Sites;

            // The selected wells are taken from the read area settings as given, without
            // filtering.
            WellsToRead = miniMaxSettings.ReadAreaSettings.SelectedRowColumns;
        }

        public IList<IImageAcquisitionParameters> ImageAcquisitionParametersList
        {
            get { return _imageAcquisitionParametersList; }
        }

        public int BottomThickness { get; private set; }
        public int PlateRowsCount { get; private set; }
        public int PlateColumnCount { get; private set; }
        public int SiteRows { get; private set; }
        public int SiteColumns { get; private set; }
        public int SiteSize { get; private set; }
        public IEnumerable<RowColumnBase> WellsToRead { get; private set; }
    }
}
