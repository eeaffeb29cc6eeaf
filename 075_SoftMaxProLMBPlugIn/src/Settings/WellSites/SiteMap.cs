/*
 * Turns a Sites value into a grid of site columns and rows once, at construction, so the
 * read-order code can size its list and walk each well's sites through ISiteMap.
 */
namespace SoftMaxPro.LMBPlugIn.Settings.WellSites
{
    internal class SiteMap : ISiteMap
    {
        readonly Sites _site;
        /// <summary>
        /// Both counts start at zero, and a Sites value with no case below, such as SitesError,
        /// leaves them there, so loops over site rows or columns visit nothing.
        /// </summary>
        int _rowcount = 0;
        int _columncount = 0;

        internal static ISiteMap CreateSiteMap(Sites site)
        {
            return new SiteMap(site);
        }

        private SiteMap(Sites site)
        {
            _site = site;
            CreateSiteMap();
        }

        public int GetRowCount()
        {
            return _rowcount;
        }

        public int GetColumnCount()
        {
            return _columncount;
        }

        private void CreateSiteMap()
        {
            switch (_site)
            {
                case Sites.OneSite:
                    _columncount = 1;
                    _rowcount = 1;
                    return;
                case Sites.TwoSites:
                    _columncount = 2;
                    _rowcount = 1;
                    return;
                case Sites.FourSites:
                    _columncount = 2;
                    _rowcount = 2;
                    return;
                case Sites.NineSites:
                    _columncount = 3;
                    _rowcount = 3;
                    return;
                // Twelve sites form 3 columns by 4 rows, so GetColumnCount returns 3 and
                // GetRowCount returns 4.
                case Sites.TwelveSites:
                    _columncount = 3;
                    _rowcount = 4;
                    return;
                default:
                    return;
            }
        }
    }
}
