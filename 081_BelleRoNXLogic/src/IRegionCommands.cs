/*
 * Region-editing controls: commands to start a region action, clear all regions or delete one, a
 * supported-state parameter, a pen-size choice, and a key-down handler returning a bool.
 */
using System.Windows.Input;
using BelleRo.NX.DataVisualizationControls;
using BelleRo.Utilities.Parameters;
using CommandParameter       = BelleRo.Utilities.Parameters.Windows.CommandParameter;

namespace BelleRo.NX.Logic
{
    public interface IRegionCommands
    {
        CommandParameter StartRegionAction { get; }
        CommandParameter ClearAllRegions { get; }
        CommandParameter DeleteRegion { get; }
        StateAccessParameter RegionsSupportedStateAccess { get; }
        FixedEnumParameter<PenSize> RegionPenSize { get; }
        bool HandleKeyDown( KeyEventArgs eventArgs );
    }
}
