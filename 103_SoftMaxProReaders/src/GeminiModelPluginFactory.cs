/*
 * Registers four reader models with the plugin framework: Gemini EM, Gemini XPS, SpectraMax M2e
 * and SpectraMax M2. A static list pairs each model's InstrumentDescription with a lambda that
 * constructs the model. Each description is built from that model's static model name and display
 * name. Activator carries the plugin-factory attribute, and each call wraps the same shared list
 * in a new ReaderModelPlugin.
 */
using System.Collections.Generic;
using System.Linq;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.DeviceInterface;
using SoftMaxPro.Readers.Properties;

namespace SoftMaxPro.Readers
{
    [Plugin(Category = "SoftMaxPro.ReaderModelPlugin")]
    public static class GeminiModelPluginFactory
    {
        /// <summary>
        /// Built once, when the class is first used, and shared by every plugin that Activator
        /// returns. The lambdas defer construction, so a model instance exists only when something
        /// invokes its lambda. The names come from each class's static GetModelName and
        /// GetDisplayName. The model instances return the same values from GetName and DisplayName,
        /// so a description and its model agree.
        /// </summary>
        private static readonly List<DescriptorBuilder> AllSpectras = new[]
                                                                          {
                                                                              new DescriptorBuilder(
                                                                                  new InstrumentDescription(GeminiEmModel.GetModelName(),
                                                                                                            GeminiEmModel.GetDisplayName(),
                                                                                                            GeminiResources.GeminiEm),
                                                                                  () => new GeminiEmModel()),

                                                                              new DescriptorBuilder(
                                                                                  new InstrumentDescription(GeminiXpsModel.GetModelName(),
                                                                                                            GeminiXpsModel.GetDisplayName(),
                                                                                                            GeminiResources.GeminiEm),
                                                                                  () => new GeminiXpsModel()),

                                                                              new DescriptorBuilder(
                                                                                new InstrumentDescription(SpectraMaxM2eModel.GetModelName(),
                                                                                                          SpectraMaxM2eModel.GetDisplayName(),
                                                                                                          GeminiResources.GeminiEm),
                                                                                () => new SpectraMaxM2eModel()),

                                                                              new DescriptorBuilder(
                                                                                new InstrumentDescription(SpectraMaxM2Model.GetModelName(),
                                                                                                          SpectraMaxM2Model.GetDisplayName(),
                                                                                                          GeminiResources.GeminiEm),
                                                                                () => new SpectraMaxM2Model())
                                                                          }.ToList();

        [PluginFactory(Metadata = "SoftMaxProPlugin")]
        public static IReaderModelPlugin Activator()
        {
            // Creates a new plugin object per call, but every one wraps the same descriptor list.
            // Nothing here changes that list after initialization.
            return new ReaderModelPlugin(AllSpectras);
        }
    }
}
