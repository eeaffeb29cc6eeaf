using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.WellControls.ViewModel;
using System.Collections.Generic;
using System.Linq;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// ZoomControlSettings holds the necessary data for when the user right-clicks
    /// on a well and selects the "Zoom Control" context menu option.
    /// </summary>
    internal class ZoomControlSettings : ReaderInterface.IZoomWellControlSettings
    {
        private readonly List<RowColumnBase> _selectedWells;

        /// <summary>
        /// The constructor requires a list of WellControlViewModels
        /// </summary>
        internal ZoomControlSettings(IEnumerable<WellControlViewModel> wells, string configuration)
        {
            // The configuration string is stored as given, even when null.
            Serializedconfiguration = configuration;
            // A null wells argument leaves WellSelection null, not empty.
            if (wells != null)
            {
                // Only row and column numbers are copied, so later changes to the view models are
                // not reflected.
                _selectedWells = wells.Select(well => (RowColumnBase) new RowColumn(well.RowNumber, well.ColumnNumber)).ToList();
            }
        }

        /// <summary>
        /// The serializedconfiguration property holds a string that represents the information from the "current tab"
        /// indicated in the right-click.
        /// </summary>
        public string Serializedconfiguration { get; private set; }

        /// <summary>
        /// The wellSelection property holds an enumerable representation of each well (if there
        /// are multiple) to be zoomed.
        /// </summary>
        public IEnumerable<RowColumnBase> WellSelection { get { return _selectedWells; } }
    }
}
