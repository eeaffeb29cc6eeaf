/*
 * Registers the reader model with the plugin framework: the static list holds one descriptor
 * pairing the model's name, display name and family with a factory that builds a new
 * EMaxPlusModel, and Activator wraps that list in a ReaderModelPlugin.
 */
namespace SoftMaxPro.ReadersEmaxPlus
{
    using GALRARIX.CommonComponents.PluginFramework;
    using GALRARIX.DeviceInterface;
    using System.Collections.Generic;
    using System.Linq;

    [Plugin(Category = "SoftMaxPro.ReaderModelPlugin")]
    public static class FilterMaxReaderModelPluginsFactory
    {
        private static readonly List<DescriptorBuilder> AllSpectras = new List<DescriptorBuilder>
        {
            new DescriptorBuilder(                                                               
                new InstrumentDescription(EMaxPlusModel.GetModelName(),EMaxPlusModel.GetDisplayName() ,FamilyName) ,
                () => new EMaxPlusModel())
                
        }.ToList();
        const string FamilyName = "EMaxPlus";

        [PluginFactory(Metadata = "SoftMaxProPlugin")]
        public static IReaderModelPlugin Activator()
        {
            return new ReaderModelPlugin(AllSpectras);
        }

    }
}
