/*
 * Registers the two ABS reader models with the plugin framework. A static list pairs each model's
 * description, all under one family name, with a lambda that builds a new model instance, and the
 * factory method hands that list to a ReaderModelPlugin.
 */
namespace SoftMaxPro.Readers
{
    using System.Collections.Generic;
    using System.Linq;

    using GALRARIX.CommonComponents.PluginFramework;
    using GALRARIX.DeviceInterface;

    [Plugin(Category = "SoftMaxPro.ReaderModelPlugin")]
    public static class ReaderAbsPluginFactory
    {
        private const string FamilyName = "ReaderAbs";

        private static readonly List<DescriptorBuilder> AllSpectras = new[]
            {
                new DescriptorBuilder(
                    descriptor: new InstrumentDescription(
                        name: SpectraMaxAbsPlusModel.GetModelName(),
                        displayName: SpectraMaxAbsPlusModel.GetDisplayName(),
                        familyName: FamilyName),
                    build: () => new SpectraMaxAbsPlusModel()),

                new DescriptorBuilder(
                    descriptor: new InstrumentDescription(
                        name: SpectraMaxAbsModel.GetModelName(),
                        displayName: SpectraMaxAbsModel.GetDisplayName(),
                        familyName: FamilyName),
                    build: () => new SpectraMaxAbsModel())
            }.ToList();

        [PluginFactory(Metadata = "SoftMaxProPlugin")]
        public static IReaderModelPlugin Activator()
        {
            // Every call passes the same static list, so all returned plugins share one set of
            // descriptor builders.
            return new ReaderModelPlugin(aspects: AllSpectras);
        }
    }
}
