/*
 * Exposes to the application shell which panels are shown and which commands are enabled. Changes
 * are reported through its two events.
 */
using System;
using System.ComponentModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxPro.ViewController
{
    public interface IAppCommandController
    {
        bool IsDocumentTreeVisible { get; set; }
        /// <summary>
        /// Read-only here, unlike the tree and chat visibility, which callers may set.
        /// </summary>
        bool IsAutomationModeEnabled { get; }
        bool IsChatPanelVisible { get; set; }
        SoftMaxPro.ViewController.ViewModel.VisibleTabsRibbonViewModel VisibleTabsRibbonViewModel { get; }
        bool IsEditLayoutPossible { get; }
        bool IsAutoExportButtonEnabled { get; }
        bool IsZoomInOrOutEnabled { get; }
        bool IsPrintEnabled { get; }
        bool IsPrintSelectedEnabled { get; }
        bool IsPrintMenuEnabled { get; }
        bool IsPrintLockEnabled { get; }
        bool IsProtocolFolderLocationEnabled { get; }
        /// <summary>
        /// Licensing is checked per import option, passed as an integer code.
        /// </summary>
        bool IsImportLicensed(int importOption);
        event PropertyChangedEventHandler PropertyChanged;
        event EventHandler MenuUpdated;
    }
}
