namespace SoftMaxPro.Readers
{
    using System.Collections.Generic;
    using System.Linq;

    using GALRARIX.CommonComponents.PluginFramework;
    using GALRARIX.DeviceInterface;

    /// <summary>
    /// Registers this static class as a reader-model plug-in. The host finds it by category and
    /// builds it through the factory method marked below.
    /// </summary>
    [Plugin(Category = "SoftMaxPro.ReaderModelPlugin")]
    public static class ReaderAbsPluginFactory
    {
        private const string FamilyName = "ReaderAbs";

        /// <summary>
        /// One descriptor per supported model. Both share the "ReaderAbs" device family, and each
        /// factory lambda creates a fresh model instance for every reader that is created.
        /// </summary>
        private static readonly List<DescriptorBuilder> AllSpectras = new[]
            {
                new DescriptorBuilder(
                    descriptor: new InstrumentDescription(
                        instrumentFamily: SpectraMaxAbsPlusModel.GetModelName(),
                        displayName: SpectraMaxAbsPlusModel.GetDisplayName(),
                        deviceFamily: FamilyName),
                    readerFactory: () => new SpectraMaxAbsPlusModel()),

                new DescriptorBuilder(
                    descriptor: new InstrumentDescription(
                        instrumentFamily: SpectraMaxAbsModel.GetModelName(),
                        displayName: SpectraMaxAbsModel.GetDisplayName(),
                        deviceFamily: FamilyName),
                    readerFactory: () => new SpectraMaxAbsModel())
            }.ToList();

        [PluginFactory(Metadata = "SoftMaxProPlugin")]
        public static IReaderModelPlugin Activator()
        {
            // Each call returns a new plug-in object, but all of them share the same static
            // descriptor list.
            return new ReaderModelPlugin(descriptorBuilders: AllSpectras);
        }
    }
}
