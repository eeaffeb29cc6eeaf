/*
 * Satisfies IRegionCommands without a drawing surface, so controls bound to region commands still
 * find real parameters. Every command runs a handler that ignores its argument and does nothing,
 * key presses are reported as unhandled, and the pen-size parameter and state access are plain
 * stand-alone parameters.
 */
using System.Windows.Input;

using BelleRo.NX.DataVisualizationControls;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// An implementation of the IRegionCommands to make the user interface controls happy
    /// even when the wizard is using the headless engine directly (i.e no user interface)           
    /// </summary>
    public class DummyRegionSource : IRegionCommands
    {
        private readonly CommandParameter _startRegionAction;
        private readonly CommandParameter _clearAllRegions;
        private readonly CommandParameter _deleteRegion;
                
        private readonly FixedEnumParameter<PenSize> _regionPenSize;

        /// <summary>
        /// Each parameter is created with a null first argument and a "Dummy"-prefixed name, all
        /// pointing at the same empty handler.
        /// </summary>
        public DummyRegionSource()
        {
            _startRegionAction = CommandParameter.Create(null,
                                                         "DummyStartRegionDrawing",
                                                         UserStrings.RegionSourceStartRegionDrawingName,
                                                         UserStrings.RegionSourceStartRegionDrawingDescription,
                                                         _DoNothing);

            _clearAllRegions = CommandParameter.Create(null,
                                                       "DummyClearAllRegions",
                                                       UserStrings.RegionSourceClearAllRegionsName,
                                                       UserStrings.RegionSourceClearAllRegionsDescription,
                                                       _DoNothing);

            _deleteRegion = CommandParameter.Create(null,
                                                    "DummyDeleteRegion",
                                                    UserStrings.RegionSourceDeleteRegionName,
                                                    UserStrings.RegionSourceDeleteRegionDescription,
                                                    _DoNothing);
            // The pen size starts at the enum value 0.
            _regionPenSize = FixedEnumParameter<PenSize>.Create(null,
                                                                "DummyRegionPenSize",
                                                                UserStrings.RegionSourceRegionPenSizeName,
                                                                UserStrings.RegionSourceRegionPenSizeDescription, 0);

            // Created with no dependencies added, so nothing here ever changes it.
            RegionsSupportedStateAccess = StateAccessParameter.Create(null, "RegionsSupportedStateAccess");
        }

        /// <summary>
        /// Shared by all three commands; the command argument is ignored.
        /// </summary>
        private static void _DoNothing(object o)
        {
        }

        // IRegionCommands members

        public CommandParameter StartRegionAction
        {
            get { return _startRegionAction; }
        }

        public CommandParameter ClearAllRegions
        {
            get { return _clearAllRegions; }
        }

        public CommandParameter DeleteRegion
        {
            get { return _deleteRegion; }
        }
        
        public StateAccessParameter RegionsSupportedStateAccess
        {
            get;
            private set;
        }

        public FixedEnumParameter<PenSize> RegionPenSize
        {
            get { return _regionPenSize; }
        }
        
        /// <summary>
        /// Returning false tells the caller the key was not handled, so it can process the key
        /// elsewhere.
        /// </summary>
        public bool HandleKeyDown(KeyEventArgs eventArgs)
        {
            return false;
        }
    }
}
