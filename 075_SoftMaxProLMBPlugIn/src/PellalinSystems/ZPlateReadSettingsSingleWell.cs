/*
 * Variant that presents the read as a single well on a 1-by-1 plate. Plate dimensions are fixed at
 * 1, the well map is built from well (0, 0) alone, and the site count is just the sites per well,
 * ignoring the wells-to-read list.
 */
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.PlateUtility;
using System.Collections.Generic;
using SoftMaxPro.LMBPlugIn.Settings;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    class ZPlateReadSettingsSingleWell : ZPlateReadSettings
    {
        public ZPlateReadSettingsSingleWell(IZReadParameters zReadParameters) :
            base (zReadParameters) {}

        protected override int CalculateSiteCount()
        {
            // Example: SiteSize 9 gives 9 sites whatever WellsToRead contains.
            return _zreadParams.SiteSize;
        }

        public override int PlateRowCount
        {
            get { return 1; }
        }

        public override int PlateColumnCount
        {
            get { return 1; }
        }

        public override IEnumerable<bool> WellPlateMap
        {
            get
            {
                return ReadOrder.CreateVisitedWellMap(new System.Collections.ObjectModel.Collection<RowColumnBase>() { new RowColumn(0, 0) },
                                                      1 /* plate row count */,
                                                      1 /* plate col count */);
            }
        }
    }
}
