/*
 * Picks the shared 96-well config for any well count up to 96 and the 384-well config for anything
 * larger, e.g. 24 gives the 96-well config and 1536 the 384-well one.
 */
namespace SoftMaxPro.LMBPlugIn.Settings.WellSites
{
    static class WellSiteConfigFactory
    {
        static IWellSiteConfig s_wellSiteConfig96 = new WellSiteConfig96();
        static IWellSiteConfig s_wellSiteConfig384 = new WellSiteConfig384();

        internal static IWellSiteConfig CreateWellSiteConfig(int wellCount)
        {
            if (wellCount == 96) return s_wellSiteConfig96;
            if (wellCount <= 96) return s_wellSiteConfig96;
            return s_wellSiteConfig384;
        }
    }
}
