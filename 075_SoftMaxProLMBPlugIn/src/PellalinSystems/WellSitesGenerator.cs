/*
 * Chooses the sites imaged in a well, in two ways, both using only the first capture request's
 * well. CenteredWellSitesGenerator returns one site at the middle of the site grid described by a
 * Sites setting. WellSitesGenerator returns the read order of the first request's own well-site
 * setting for that one well. Both keep the request sequence and read it each time GetWellSites is
 * called.
 */
using System.Collections.Generic;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.ImagingDeviceInterface;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.Settings.WellSites;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Generates well sites before each image capture
    /// </summary>
    internal class CenteredWellSitesGenerator : IWellSitesGenerator
    {
        private IEnumerable<IImageCaptureRequestParams> _imageCaptureRequestParams;
        private Sites _site;

        internal static IWellSitesGenerator Create(
            IEnumerable<IImageCaptureRequestParams> parameters,
            Sites site)
        {
            return new CenteredWellSitesGenerator
                       {
                           _imageCaptureRequestParams = parameters,
                           _site = site
                       };
        }

        /// <summary>
        /// Zero-based middle, rounding toward the lower index for even counts: 5 gives (5-1)/2 = 2,
        /// 4 gives 3/2 = 1, and 0 gives 0 instead of a negative index.
        /// </summary>
        private static int GetMidIndex(int value)
        {
            value--;
            if (value < 0)
                return 0;
            return value/2;
        }

        private static IEnumerable<WellSite> GenerateWellSites(Sites siteConfig, RowColumnBase well)
        {
            ISiteMap siteMap = SiteMap.CreateSiteMap(siteConfig);
            int midColumn = GetMidIndex(siteMap.GetColumnCount());
            int midRow = GetMidIndex(siteMap.GetRowCount());
            return new List<WellSite>
                       {
                           new WellSite
                               {
                                   // Site coordinates come from the site grid, well coordinates
                                   // from the well's column and row indexes.
                                   SiteX = midColumn,
                                   SiteY = midRow,
                                   WellX = well.ColumnIndex,
                                   WellY = well.RowIndex
                               }
                       };
        }

        public IEnumerable<WellSite> GetWellSites()
        {
            IImageCaptureRequestParams firstImageCaptureRequestParams = _imageCaptureRequestParams.FirstOrDefault();
            // No requests gives an empty list here.
            if (firstImageCaptureRequestParams == null)
                return new List<WellSite>();
            var rc = firstImageCaptureRequestParams.Well.GetWell();

            return GenerateWellSites(_site, rc);
        }
    }
    
    /// <summary>
    /// Generates well sites before each image capture
    /// </summary>
    internal class WellSitesGenerator : IWellSitesGenerator
    {
        IEnumerable<IImageCaptureRequestParams> _imageCaptureRequestParams;

        private WellSitesGenerator()
        {
        }

        internal static IWellSitesGenerator Create(IEnumerable<IImageCaptureRequestParams> parameters)
        {
            return new WellSitesGenerator {_imageCaptureRequestParams = parameters};
        }

        public IEnumerable<WellSite> GetWellSites()
        {
            IImageCaptureRequestParams firstImageCaptureRequestParams = _imageCaptureRequestParams.FirstOrDefault();
            // Unlike the centered generator, an empty request list gives null rather than an empty
            // list.
            if (firstImageCaptureRequestParams == null)
                return null;
            var firstWell = firstImageCaptureRequestParams.Well.GetWell();

            // Only the first request's WellSites setting and well are used; other requests'
            // settings don't affect the sites.
            return Settings.ReadOrder.GenerateRowReadOrder(
                firstImageCaptureRequestParams.WellSites, new List<RowColumnBase> {firstWell});
        }
    }
}
