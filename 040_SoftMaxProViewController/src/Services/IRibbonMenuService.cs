using System;
using System.Collections.Generic;
using SoftMaxPro.Services.ApplicationMenu;

namespace SoftMaxPro.ViewController.Services
{
    /// <summary>
    /// Common set of members supported by all ribbon menu services
    /// </summary>
    public interface IRibbonMenuService : IApplicationMenuService
    {
        /// <summary>
        /// Root menu items added beyond those from IApplicationMenuService.
        /// </summary>
        IEnumerable<IRootMenuItem> GetExtendedRootMenuItems();

        /// <summary>
        /// Callback invoked with the root item of the ribbon tab that was selected.
        /// </summary>
        Action<IRootMenuItem> OnSelectRibbonTab { get; set; }
    }
}
