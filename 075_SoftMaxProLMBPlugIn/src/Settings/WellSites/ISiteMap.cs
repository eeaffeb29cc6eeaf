namespace SoftMaxPro.LMBPlugIn.Settings.WellSites
{
    /// <summary>
    /// Row and column counts of the site layout inside one well.
    /// </summary>
    internal interface ISiteMap
    {
        int GetRowCount();
        int GetColumnCount();
    }

    internal interface IWellSiteConfig
    {
        /// <summary>
        /// The number of sites used when nothing has been chosen.
        /// </summary>
        Sites GetDefaultSitesPerWell();

        /// <summary>
        /// Returns a site count that this configuration accepts, which may differ from the one
        /// passed in.
        /// </summary>
        Sites Validate(Sites site);
    }

    /// <summary>
    /// When auto find is used, this determines how
    /// many sites to autofind auto AF and image.
    /// One site with one AF and all other sites with one AF.
    /// 2 sites would be the first site and last site using one AF each.
    /// 4 sites is first four well sites using one AF each.
    /// 9 sites is nine well sites using one AF each.
    /// 12 sites is twelve sites where the four center sites use one AF each.
    /// </summary>
    public enum Sites
    {
        /// <summary>
        /// Each value equals its site count, so a cast to int gives the number of sites.
        /// </summary>
        OneSite = 1,
        TwoSites = 2,
        FourSites = 4,
        NineSites = 9,
        TwelveSites = 12,
        // No site configuration: a count of no sites.
        SitesError = 0
    }
}
