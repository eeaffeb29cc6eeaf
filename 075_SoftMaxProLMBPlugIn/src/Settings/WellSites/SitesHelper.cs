/*
 * Lists which site patterns each plate format allows and maps each pattern to its tiling chart.
 * 96-well plates accept all five patterns, while 384-well plates accept only one, two or four
 * sites. The well site configs call the Is...Supported extension methods to check a chosen
 * pattern.
 */
using System.Collections.Generic;
using System.Linq;

namespace SoftMaxPro.LMBPlugIn.Settings.WellSites
{
    public static class SitesHelper
    {
        public const double WELL_96_DIAMETER = 6.6;
        public const double WELL_384_DIAMETER = 3.2;
        public const double TILED_WIDTH = 2.4;
        public const double TILED_HEIGHT = 1.8;

        static readonly IEnumerable<Sites> s_96PlateSites = new List<Sites>()
        {
            Sites.OneSite,
            Sites.TwoSites,
            Sites.FourSites,
            Sites.NineSites,
            Sites.TwelveSites,
        };

        static readonly IEnumerable<Sites> s_384PlateSites = new List<Sites>()
        {
            Sites.OneSite,
            Sites.TwoSites,
            Sites.FourSites,
        };

        /// <summary>
        /// The X counts here match the column counts in SiteMap and the Y counts match its row
        /// counts, e.g. NineSites is 3 by 3 in both.
        /// </summary>
        static readonly Dictionary<Sites, SitesChart> s_SitesChart = new Dictionary<Sites, SitesChart>()
        {
            { Sites.OneSite, new SitesChart(1,1) },
            { Sites.TwoSites, new SitesChart(2,1) },
            { Sites.FourSites, new SitesChart(2,2) },
            { Sites.NineSites, new SitesChart(3,3) },
            { Sites.TwelveSites, new SitesChart(3,4) },
        };

        /// <summary>
        /// Returns the shared static list itself, so every caller sees the same instance.
        /// </summary>
        public static IEnumerable<Sites> Get96PlateSites()
        {
            return s_96PlateSites;
        }

        public static IEnumerable<Sites> Get384PlateSites()
        {
            return s_384PlateSites;
        }

        public static bool Is96WellPlateSupported(this Sites site)
        {
            return s_96PlateSites.Any(it => it == site);
        }

        public static bool Is384WellPlateSupported(this Sites site)
        {
            return s_384PlateSites.Any(it => it == site);
        }

        public static SitesChart GetSitesChart(Sites sites)
        {
            // A value outside the table, such as SitesError, gives null, so callers must check the
            // result before reading the tile counts.
            if (!s_SitesChart.ContainsKey(sites))
            {
                return null;
            }
            return s_SitesChart[sites];
        }
    }
}
