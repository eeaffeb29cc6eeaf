/*
 * Registers the Series1 reader family with the plugin framework: a fixed list of two descriptors,
 * VMax and Emax, is handed to a ReaderModelPlugin whenever Activator is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.DeviceInterface;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.Logger;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;
using SoftMaxPro.Readers.Properties;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers
{
[Plugin(Category = "SoftMaxPro.ReaderModelPlugin")]
public static class Series1ModelPluginFactory
{
/// <summary>
/// Each entry pairs a model's name, display name and Series1 family label with a lambda that
/// creates a new model instance.
/// </summary>
private static readonly List<DescriptorBuilder> AllSpectras =
new[]
{
new DescriptorBuilder(new InstrumentDescription(VMaxModel.GetModelName(), VMaxModel.GetDisplayName(), Series1Resources.Series1),
() => new VMaxModel()),
new DescriptorBuilder(new InstrumentDescription(EMaxModel.GetModelName(), EMaxModel.GetDisplayName(), Series1Resources.Series1),
() => new EMaxModel()),
}.ToList();

[PluginFactory(Metadata = "SoftMaxProPlugin")]
public static IReaderModelPlugin Activator() => new ReaderModelPlugin(AllSpectras);
}
}
