/*
 * Holds how many tiles a site pattern spans in X and Y; SitesHelper keeps one per Sites value,
 * e.g. 3 by 4 for twelve sites.
 */
namespace SoftMaxPro.LMBPlugIn.Settings.WellSites
{
    public class SitesChart
    {
        public SitesChart(int tiledInXDirection, int tiledInYDirection)
        {
            TiledInXDirection = tiledInXDirection;
            TiledInYDirection = tiledInYDirection;
        }
        public int TiledInXDirection { get; set; }
        public int TiledInYDirection { get; set; }
    }
}
