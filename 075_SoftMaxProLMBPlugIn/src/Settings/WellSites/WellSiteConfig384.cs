/*
 * Supplies the 384-well default site pattern from application settings and replaces SitesError, or
 * any pattern a 384 plate does not allow such as NineSites, with that default.
 */
namespace SoftMaxPro.LMBPlugIn.Settings.WellSites
{
    internal class WellSiteConfig384 : IWellSiteConfig
    {
        public Sites GetDefaultSitesPerWell()
        {
            return (Sites)LMBPlugInSettings.Default.Default384PlateSitesPerWell;
        }

        public Sites Validate(Sites site)
        {
            if (site == Sites.SitesError || (!SitesHelper.Is384WellPlateSupported(site)))
            {
                return GetDefaultSitesPerWell();
            }

            return site;
        }
    }
}
