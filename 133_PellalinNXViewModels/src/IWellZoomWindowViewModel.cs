/*
 * Contract for a well zoom window controller. It loads wells either from a dataset path with well
 * positions and x/y site counts, or from in-memory datasets with names. It also returns its
 * configuration as a string and closes.
 */
using System;
using System.Collections.Generic;
using Pellalin.Analysis.Logic;
using GALRARIX.CommonComponents.PlateUtility;

namespace Pellalin.NX.ViewModels
{
    public interface IWellZoomWindowViewModel
    {
        void Close();

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        String GetConfigurationString();

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        void SetWellData(String configuration, String datasetPath, IEnumerable<RowColumnBase> wellPositions, int xSiteCount, int ySiteCount);
        void SetWellData(String configuration, IList<WellDataset> wells, IEnumerable<String> wellNames);
    }
}
