/*
 * Makes the SPECTRAmax M3, M4, M5 and M5e reader models available to the plugin framework. Each
 * Activator call wraps one static list of four descriptor builders in a new ReaderModelPlugin.
 * Every builder pairs an instrument description (model name, localized display name, shared
 * family) with a lambda, so a model object is created only when that lambda is invoked.
 */
using System.Collections.Generic;
using System.Linq;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.DeviceInterface;
using Properties = SoftMaxPro.ReadersM5.Properties;

namespace SoftMaxPro.Readers
{
    [Plugin(Category = "SoftMaxPro.ReaderModelPlugin")]
    public static class ReaderM5ModelPluginFactory
    {
        private const string FamilyName = "SpectraMax";

        [PluginFactory(Metadata = "SoftMaxProPlugin")]
        public static IReaderModelPlugin Activator()
        {
            return new ReaderModelPlugin(AllSpectras);
        }

        /// <summary>
        /// Built once in the static initializer, and every plugin returned by Activator receives
        /// this same list instance.
        /// </summary>
        private static readonly List<DescriptorBuilder> AllSpectras = new[]
        {
            new DescriptorBuilder(new InstrumentDescription("SPECTRAmax M3", ReadersM5.Properties.Resources.SpectraMaxM3, FamilyName), () => new SpectraMaxM3Model()),
            new DescriptorBuilder(new InstrumentDescription("SPECTRAmax M4", ReadersM5.Properties.Resources.SpectraMaxM4, FamilyName), () => new SpectraMaxM4Model()),
            new DescriptorBuilder(new InstrumentDescription("SPECTRAmax M5", ReadersM5.Properties.Resources.SpectraMaxM5, FamilyName), () => new SpectraMaxM5Model()),
            new DescriptorBuilder(new InstrumentDescription("SPECTRAmax M5e", ReadersM5.Properties.Resources.SpectraMaxM5e, FamilyName), () => new SpectraMaxM5eModel())
        }.ToList();
    }
}
