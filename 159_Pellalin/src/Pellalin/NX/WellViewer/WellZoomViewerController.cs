/*
 * Builds a multi-well dataset view model from configuration text with an empty well list. On
 * close, it drops that view model and removes all cache items.
 */
using System.Collections.Generic;
using Pellalin.NX.ViewModels;
using GALRARIX.CommonComponents.PlateUtility;
using BelleRo.CacheManager;

namespace Pellalin.NX.WellViewer
{
    internal class WellZoomViewerController
    {
        public MultiWellDatasetDisplayViewModel MultiWellDatasetViewModel { get; private set; }

        public WellZoomViewerController(string configurationText)
        {
            MultiWellDatasetViewModel = new MultiWellDatasetDisplayViewModel();
            MultiWellDatasetViewModel.SetWellData(configurationText, string.Empty, new List<RowColumnBase>(), 1, 1);
        }

        public void Close()
        {
            // Callers needing the view model must read it before Close, since it is null
            // afterwards.
            MultiWellDatasetViewModel = null;
            Cache.RemoveAllCacheItems();
        }
    }
}
