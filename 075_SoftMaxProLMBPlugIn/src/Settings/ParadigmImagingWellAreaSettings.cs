using System;
using System.Linq;
using GALRARIX.Utilities;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.ImagingDeviceInterface;
using SoftMaxPro.LMBPlugIn.Settings.WellSites;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using Sites = SoftMaxPro.LMBPlugIn.Settings.WellSites.Sites;
using SoftMaxPro.Readers.SettingsModel;
using System.Collections.Generic;
using System.Globalization;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    /// <summary>
    /// Settings for the image well area.
    /// </summary>
    public class ParadigmImagingWellAreaSettings : IDisplayableSetting, ISettingsCompatibility, ICloneable
    {
        /// <summary>
        /// Create well area settings.
        /// </summary>
        /// <param name="wellsCount"></param>
        /// <returns></returns>
        public static ParadigmImagingWellAreaSettings CreateWellAreaSettings(int wellsCount)
        {
            // Any count up to and including 96 gets the 96-well defaults; every larger count, 384
            // included, gets the 384-well defaults.
            return new ParadigmImagingWellAreaSettings(WellSiteConfigFactory.CreateWellSiteConfig(wellsCount));
        }

        /// <summary>
        /// Private constructor that sets the default sites for a plate type.
        /// </summary>
        /// <param name="wellSiteConfig"></param>
        private ParadigmImagingWellAreaSettings(IWellSiteConfig wellSiteConfig)
        {
            // Set the default settings
            Sites = wellSiteConfig.GetDefaultSitesPerWell();
        }

        /// <summary>
        /// Basic constructor.
        /// </summary>
        public ParadigmImagingWellAreaSettings()
        {
        }
        
        /// <summary>
        /// Clone constructor.
        /// </summary>
        /// <param name="readAreaSettings"></param>
        public ParadigmImagingWellAreaSettings(ParadigmImagingWellAreaSettings readAreaSettings)
        {
            // Sites is an enum, so the clone holds its own value and later changes to either
            // object do not affect the other.
            Sites = readAreaSettings.Sites;
        }

        #region Public properties

        /// <summary>
        /// Sites per well
        /// </summary>
        public Sites Sites { get; set; }

        #endregion

        #region IDisplayableSetting Members

        /// <summary>
        /// Name to display for this setting.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return Properties.Resources.WellAreaHeader;
            }
        }

        /// <summary>
        /// This function returns the Class Type of the associated UI.
        /// </summary>
        /// <returns></returns>
        public override Type GetUIClassType()
        {
            return typeof(ParadigmImagingWellAreaSettingsUI);
        }

        /// <summary>
        /// This property returns the parameter list that will be displayed in Protocol section's Protocol Settings Summary Report.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                var setting = new ParameterSuite(Properties.Resources.WellAreaHeader);
                setting.DisplayName = Properties.Resources.WellAreaHeader;

                var sites = Properties.Resources.ReadSites;
                // The suffix is fixed English text under the invariant culture; only the site
                // wording comes from resources.
                var sitesValue = string.Format(CultureInfo.InvariantCulture, "{0} per well", SitesString);

                setting.AddParameter(new ValueParameter(null, sites, sitesValue, string.Empty, string.Empty));

                return setting;
            }
        }

        #endregion

        #region ISettingsCompatibility Members

        /// <summary>
        /// Only the runtime type is checked, so settings of any derived type also count as
        /// compatible.
        /// </summary>
        public bool IsCompatibleWith(object inSettings)
        {
            return inSettings is ParadigmImagingWellAreaSettings;
        }

        public void CopyFrom(object inSettings)
        {
            // This cast yields null for a type that IsCompatibleWith rejects, so callers are
            // expected to check compatibility first.
            var wellAreaSettings = inSettings as ParadigmImagingWellAreaSettings;

            Sites = wellAreaSettings.Sites;
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Activator picks the copy constructor through the runtime type, so a derived class
            // needs its own constructor that takes this type.
            return Activator.CreateInstance(GetType(), new object[] { this });
        }

        #endregion

        #region Overrides

        public override bool Equals(object obj)
        {
            var compare = obj as ParadigmImagingWellAreaSettings;
            
            if (compare == null)
                return false;

            // Sites is the only compared state, so two instances with the same site count are
            // equal; GetHashCode below uses the same field.
            if (Sites != compare.Sites)
                return false;
            
            return true;
        }

        #endregion

        #region Helper functions

        /// <summary>
        /// Returns a string indicating the sites per well.
        /// </summary>
        private string SitesString
        {
            get
            {
                switch (Sites)
                {
                    case(Sites.OneSite):
                        return Properties.Resources.OneSite;
                    case(Sites.TwoSites):
                        return Properties.Resources.TwoSites;
                    case(Sites.FourSites):
                        return Properties.Resources.FourSites;
                    case(Sites.NineSites):
                        return Properties.Resources.NineSites;
                    case(Sites.TwelveSites):
                        return Properties.Resources.TwelveSites;
                    // Values without a resource string, such as SitesError, show as empty text in
                    // the summary.
                    default:
                        return string.Empty;
                }
            }
        }


        #endregion

        #region Serialization/Deserialization functions

        /// <summary>
        /// Overrides serialize function to add more data to be Serialized.
        /// </summary>
        /// <param name="sectionWriter">Section Writer.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // First call the base class serialize function.
            base.Serialize(sectionWriter);

            // Sites is written as its underlying integer, so renumbering the enum would change how
            // saved settings read back.
            int site = (int)Sites;
            SerializableObjectUtilities.WriteItem(sectionWriter, site, "Sites");
        }

        /// <summary>
        /// Overrides deserialize function to add more data to be Deserialized.
        /// </summary>
        /// <param name="sectionReader">Section Reader.</param>
        /// <returns>Indicates whether the object was successfully deserialized.</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // First call the base class de-serialize function.
            IElement reader = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            // The integer is cast back without a range check, so an unknown stored value becomes
            // an undefined Sites value.
            int site = SerializableObjectUtilities.ReadItem<int>(reader);
            Sites = (Sites)site;
            return true;
        }

        #endregion

        public override int GetHashCode()
        {
            // This hashes only Sites, matching Equals; the constant does not change which values
            // collide.
            return 1 ^ Sites.GetHashCode();
        }

    }

    static class ReadOrder
    {
        /// <summary>
        /// Reads row by row: for each plate row, every site row is read across all wells in that
        /// row before moving to the next site row. Example: two wells in row 0 with FourSites (2x2)
        /// give the order well 1 sites (0,0),(1,0), well 2 sites (0,0),(1,0), then row 1 of each.
        /// </summary>
        internal static List<WellSite> GenerateRowReadOrder(Sites site, IEnumerable<GALRARIX.CommonComponents.PlateUtility.RowColumnBase> wells)
        {
            IEnumerable<IGrouping<int, GALRARIX.CommonComponents.PlateUtility.RowColumnBase>> wellGroups = CreateWellGroups(wells);
            ISiteMap map = SiteMap.CreateSiteMap(site);
            int siteColCount = map.GetColumnCount();
            // This is only a capacity hint; the list grows as needed and is never padded.
            List<WellSite> wellSites = new List<WellSite>(wells.Count() * siteColCount * map.GetRowCount());
            foreach (IGrouping<int, GALRARIX.CommonComponents.PlateUtility.RowColumnBase> wellGroup in wellGroups)
            {
                // The site-row loop sits outside the well loop, so the stage sweeps across the
                // whole well row once per site row.
                for (int rowIndex = 0; rowIndex < map.GetRowCount(); rowIndex++)
                {
                    foreach (var well in wellGroup)
                    {
                        for (int colIndex = 0; colIndex < siteColCount; colIndex++)
                        {
                            var wellSite = GenerateWellSite(well, rowIndex, colIndex, siteColCount, false);
                            wellSites.Add(wellSite);   
                        }
                    }
                }
            }
            return wellSites;
        }

        /// <summary>
        /// Returns true when the combined index (wellRow * siteRowCount + siteRow) is odd, so the
        /// direction alternates on each pass. Example: with 2 site rows, well row 1 and site row 0
        /// give 2, which is even, so that pass is not reversed.
        /// </summary>
        private static bool IsReverse(int wellRow, int siteRow, int siteRowCount)
        {
            if (((wellRow * siteRowCount) + siteRow) % 2 == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Serpentine order: the direction of each pass alternates between ascending and descending
        /// well columns to shorten stage travel. Here the outer site loop steps over site rows
        /// and passes them as the row argument of GenerateWellSite.
        /// </summary>
        internal static List<WellSite> GenerateRowReverseReadOrder(Sites site, IEnumerable<GALRARIX.CommonComponents.PlateUtility.RowColumnBase> wells)
        {
            var map = SiteMap.CreateSiteMap(site);
            var wellGroups = CreateWellGroups(wells);
            var siteColCount = map.GetColumnCount();
            List<WellSite> wellSites = new List<WellSite>(wells.Count() * siteColCount * map.GetRowCount());
            foreach (var wellGroup in wellGroups)
            {
                // Every well in a group shares RowIndex, so the first well gives the plate row.
                // Groups produced by GroupBy are never empty.
                var wellItem = wellGroup.FirstOrDefault();// for the wellRow.
                for (int siteRowIndex = 0; siteRowIndex < map.GetRowCount(); siteRowIndex++)
                {
                    // The site-row index is used as the pass number, and the count passed is
                    // the site-row count. Both set the alternation only, so keep them consistent
                    // if this changes.
                    var reverse = IsReverse(wellItem.RowIndex, siteRowIndex, map.GetRowCount());
                    foreach (var well in GetWellSites(wellGroup, reverse))
                    {
                        for (int siteColIndex = 0; siteColIndex < siteColCount; siteColIndex++)
                        {
                            // Arguments are passed in row-then-column order into the
                            // rowIndex/colIndex parameters; with reverse set, SiteX is mirrored
                            // against siteColCount.
                            var wellSite = GenerateWellSite(well, siteRowIndex, siteColIndex, siteColCount, reverse);
                            wellSites.Add(wellSite);
                        }
                    }
                }
            }
            return wellSites;
        }

        internal static IEnumerable<IGrouping<int, GALRARIX.CommonComponents.PlateUtility.RowColumnBase>> CreateWellGroups(IEnumerable<GALRARIX.CommonComponents.PlateUtility.RowColumnBase> wells)
        {
            // Groups come out in ascending plate-row order; wells within a group keep their input
            // order until GetWellSites sorts them.
            return wells.GroupBy(well => well.RowIndex).OrderBy(g => g.Key);
        }

        private static IEnumerable<GALRARIX.CommonComponents.PlateUtility.RowColumnBase> GetWellSites(IEnumerable<GALRARIX.CommonComponents.PlateUtility.RowColumnBase> wellGroup, bool isReverse)
        {
            if (!isReverse)
            {
                return wellGroup.OrderBy(x => x.ColumnIndex);
            }
            else
            {
                return wellGroup.OrderByDescending(x => x.ColumnIndex);
            }
        }

        private static WellSite GenerateWellSite(GALRARIX.CommonComponents.PlateUtility.RowColumnBase well, int rowIndex, int colIndex, int colCount, bool reverse)
        {
            var readSite = new WellSite { WellX = well.ColumnIndex, WellY = well.RowIndex, SiteY = rowIndex };
            if (reverse)
            {
               // Mirrors the index, so for 3 site columns 0, 1 and 2 become 2, 1 and 0.
               readSite. SiteX = colCount - 1 - colIndex;
            }
            else
            {
                readSite.SiteX = colIndex;
            }
            return readSite;
        }

        private static void AddEmptyRows(ref List<bool> map, int rowsToAdd, int columns)
        {
            for (int rowIndex = 0; rowIndex < rowsToAdd; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < columns; columnIndex++)
                {
                    map.Add(false);
                }
            }
        }

        /// <summary>
        /// Returns a flat row-major array of plateRows * plateColumns flags. A well with index
        /// RowIndex * plateColumns + ColumnIndex that falls outside that range throws. Example: in
        /// an 8x12 plate, the well at row 1, column 2 sets entry 14.
        /// </summary>
        internal static IEnumerable<bool> CreateVisitedWellMap(IEnumerable<GALRARIX.CommonComponents.PlateUtility.RowColumnBase> rowColumnBase, int plateRows, int plateColumns)
        {
            List<bool> map = new List<bool>(plateRows * plateColumns);
            // The list must first be filled with false, because indexing a list that only has
            // capacity would throw.
            AddEmptyRows(ref map, plateRows, plateColumns);
            foreach (var well in rowColumnBase)
            {
                var arrayIndex = (well.RowIndex * plateColumns) + well.ColumnIndex;
                map[arrayIndex] = true;
            }
            return map;
        }
    }
}
