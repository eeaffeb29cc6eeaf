/*
 * Describes the Emax reader as a VMax variant: it swaps in its own names, simulator port, settings
 * type and filter file, builds its toolbar commands, and converts legacy 5.x settings. Toolbar
 * creation adds the filter button, a separator and the drawer toggle, then applies the current
 * status to them.
 */
using System;
using System.Collections.Generic;
using GALRARIX.DeviceInterface;
using SoftMaxPro.Logger;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersCommon.Properties;
using SoftMaxPro.Readers.Properties;
using SoftMaxPro.Readers.SettingsModel;
using Resources = SoftMaxPro.ReadersCommon.Properties.Resources;

namespace SoftMaxPro.Readers
{
public class EMaxModel : VMaxModel
{
#region VMax

public override string GetName()
{
return GetModelName();
}

protected override SimulatedComPort NewSimulatedComPort()
{
return new SimulatedEMaxComPort();
}

public static string GetDisplayName()
{
return Series1Resources.Emax;
}

public override string DisplayName()
{
return Series1Resources.Emax;
}

public static string GetModelName()
{
return "Emax";
}

/// <summary>
/// Keeps every factory from VMaxModel and appends one for EmaxSettings.
/// </summary>
public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
{
return new List<IReaderSettingsFactory>(base.GetSettingsFactories())
{
new BasicReaderSettingsFactory<EmaxSettings>(),
};
}

/// <summary>
/// Only plate settings exist for this model; any other type throws NotSupportedException.
/// </summary>
public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
{
switch (settingsType)
{
case SettingsType.Plate:
// The new settings start with the model's current filter configuration.
return new EmaxSettings {CurrentFilterConfiguration = CurrentFilterConfiguration};
default:
throw new NotSupportedException();
}
}

#endregion VMax

#region ReaderModel

internal override string GetFilterConfigurationFileName()
{
return "EmaxFilters.cfg";
}
protected override void CreateInternalCommandsList()
{
// Add commands
var filterConfigCommand = CreateNewReaderCommand(
"FilterConfig",
Series1Resources.Filters,
ButtonSize.Large,
new CommandExecutor
{
Execute = InvokeFilterConfiguration
},
null,
null,
1,
0.0,
@"/SoftMaxPro.ReadersSeries1;component/Resources/filter32.png",
@"/SoftMaxPro.ReadersSeries1;component/Resources/filter32.png");
filterConfigCommand.IsEnabled = true;
filterConfigCommand.SuppressSetAllIsEnabled = true;

filterConfigCommand.ToolTip =
new CommandToolTip(Series1Resources.Filters, Series1Resources.FiltersToolTipContent);

InternalReaderCommandsList.AddInternalCommand(filterConfigCommand);

// The separator sits at position 0 of the Instrument group, the same group the drawer command
// joins.
var groupSeparator = new InternalReaderSeparator("Separator1")
{
CommandPosition = 0,
Group = CommandGroup.Instrument
};
InternalReaderCommandsList.AddInternalCommand(groupSeparator);

var openCloseDrawer = CreateNewReaderCommand(
"InternalDrawer",
Resources.DrawerOpen,
ButtonSize.Small,
new CommandExecutor
{
Execute = OpenOrCloseDrawer
},
null,
null,
0,
90.0,
@"/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png",
@"/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png");

openCloseDrawer.Group = CommandGroup.Instrument;

openCloseDrawer.ToolTip =
new CommandToolTip(Resources.DrawerOpen, Resources.OpenCloseDrawerToolTipContent);

InternalReaderCommandsList.AddInternalCommand(openCloseDrawer);

// Runs after all commands are added so their state matches the current status.
SetCommandsState(mStatus);
}

/// <summary>
/// Returns null for cuvette reads and when the legacy values cannot be converted; otherwise returns
/// populated EmaxSettings.
/// </summary>
public override ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
{
if (settings5X.IsForCuvetteRead())
{
return null;
}

var settings = new ReaderSettings5XConverter.Legacy5XReaderSettings(settings5X);
MaxlineSettings mLineSettings = new EmaxSettings();
if (!mLineSettings.ConvertFrom5XReaderSettings(settings))
{
return null;
}
return mLineSettings;
}
#endregion ReaderModel

}
}
