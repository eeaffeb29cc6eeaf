/*
 * Supplies the 96-well default site pattern from application settings and replaces SitesError, or
 * any pattern outside the 96-well list, with that default.
 */
namespace SoftMaxPro.LMBPlugIn.Settings.WellSites
{
    internal class WellSiteConfig96 : IWellSiteConfig
    {
        public Sites GetDefaultSitesPerWell()
        {
            return (Sites)LMBPlugInSettings.Default.Default96PlateSitesPerWell;
        }

        public Sites Validate(Sites site)
        {
            if (site == Sites.SitesError || (!SitesHelper.Is96WellPlateSupported(site)))
            {
                return GetDefaultSitesPerWell();
            }

            return site;
        }
    }
}
