/*
 * Exposes Z-read parameters as plate read settings, passing most values straight through and
 * deriving the rest. The site count is sites per well times the number of wells to read. Images
 * per site is the length of the acquisition parameter list, and the well map marks which wells in
 * the plate grid are read. Derived values come from protected virtual methods, and plate size and
 * map are virtual properties, so the single-site and single-well variants override just those.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.LMBPlugIn.Settings;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal class ZPlateReadSettings : IZPlateReadSettings
    {
        protected readonly IZReadParameters _zreadParams;

        public ZPlateReadSettings(IZReadParameters readParams)
        {
            _zreadParams = readParams;
        }

        protected virtual int CalculateWellBottomThickness()
        {
            return _zreadParams.BottomThickness;
        }

        protected virtual int CalculateSiteCount()
        {
            // Example: SiteSize 4 with 10 wells to read gives 40 sites; the well enumeration is
            // counted again on each call.
            return _zreadParams.SiteSize * _zreadParams.WellsToRead.Count();
        }

        #region IZReadSettings interface

        public IList<IImageAcquisitionParameters> ImageAcquisitionParametersList
        {
            get { return _zreadParams.ImageAcquisitionParametersList; }
        }

        public int NumberOfImagesPerSite
        {
            get { return _zreadParams.ImageAcquisitionParametersList.Count; }
        }

        public int WellBottomThickness_um
        {
            get { return CalculateWellBottomThickness(); }
        }

        public int SitesCount
        {
            get { return CalculateSiteCount(); }
        }

        #endregion

        #region IPlateReadSettings interface

        public virtual IEnumerable<bool> WellPlateMap
        {
            get { return ReadOrder.CreateVisitedWellMap(_zreadParams.WellsToRead, _zreadParams.PlateRowsCount, _zreadParams.PlateColumnCount); }
        }

        public int SiteRowCount
        {
            get { return _zreadParams.SiteRows; }
        }

        public int SiteColumnCount
        {
            get { return _zreadParams.SiteColumns; }
        }

        public virtual int PlateRowCount
        {
            get { return _zreadParams.PlateRowsCount; }
        }

        public virtual int PlateColumnCount
        {
            get { return _zreadParams.PlateColumnCount; }
        }
        #endregion
    }
}
