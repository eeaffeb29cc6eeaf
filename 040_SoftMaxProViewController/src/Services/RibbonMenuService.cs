/*
 * Collects root menu items as ribbon tabs and forwards tab-selection requests to a single
 * assignable callback.
 */
using System;
using System.Collections.Generic;
using SoftMaxPro.Services.ApplicationMenu;

namespace SoftMaxPro.ViewController.Services
{
    class RibbonMenuService : IRibbonMenuService, IApplicationMenuService
    {
        private readonly List<IRootMenuItem> _ribbonTabs; 

        public RibbonMenuService()
        {
            _ribbonTabs = new List<IRootMenuItem>();
        }

        public void AddRootMenu(IRootMenuItem rootMenuItem)
        {
            // The list keeps insertion order and accepts the same item more than once.
            _ribbonTabs.Add(rootMenuItem);
        }

        public IEnumerable<IRootMenuItem> GetExtendedRootMenuItems()
        {
            // The live list itself is returned, so tabs added later show up to existing holders.
            return _ribbonTabs;
        }

        public void MakeCurrentMenu(IRootMenuItem rootMenuItem)
        {
            // Does nothing until a handler is assigned, and assigning one replaces the previous
            // handler.
            OnSelectRibbonTab?.Invoke(rootMenuItem);
        }

        public Action<IRootMenuItem> OnSelectRibbonTab { get; set; }
    }
}
