/*
 * Exposes the FilterMax reader models to the plug-in framework: Activator, marked as the plug-in
 * factory, wraps a static list of four descriptor builders, one per model, in a ReaderModelPlugin.
 */
using System.Linq;
using System.Collections.Generic;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.DeviceInterface;
using SoftMaxPro.FilterMaxPlugIn;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// This class defines plug-in object that will be exported.Name cannot be changed
    /// </summary>
    [Plugin(Category = "SoftMaxPro.ReaderModelPlugin")]
    public static class FilterMaxReaderModelPluginsFactory
    {
        /// <summary>
        /// Built once when the type is initialized, so every model name is looked up through
        /// FiltermaxDetector at that point; each builder pairs a description with a lambda that
        /// creates a fresh model on each call.
        /// </summary>
        private static readonly List<DescriptorBuilder> AllSpectras = new[]
        {
            new DescriptorBuilder(new InstrumentDescription(DTX800ReaderModel.GetModelName(), DTX800ReaderModel.GetDisplayName(), "FilterMax"), () => new DTX800ReaderModel()),
            new DescriptorBuilder(new InstrumentDescription(DTX880ReaderModel.GetModelName(), DTX880ReaderModel.GetDisplayName(), "FilterMax"), () => new DTX880ReaderModel()),
            new DescriptorBuilder(new InstrumentDescription(FilterMaxF3ReaderModel.GetModelName(), FilterMaxF3ReaderModel.GetDisplayName(), "FilterMax"), () => new FilterMaxF3ReaderModel()),
            new DescriptorBuilder(new InstrumentDescription(FilterMaxF5ReaderModel.GetModelName(), FilterMaxF5ReaderModel.GetDisplayName(), "FilterMax"), () => new FilterMaxF5ReaderModel())
        }.ToList();

        private const string FamilyName = "FilterMax";

        /// <summary>
        /// Activator for ReaderPlugin
        /// </summary>
        /// <returns></returns>
        [PluginFactory(Metadata = "SoftMaxProPlugin")]
        public static IReaderModelPlugin Activator()
        {
            // Every call returns a new wrapper, but all wrappers share this same list instance.
            return new ReaderModelPlugin(AllSpectras);
        }
    }
}
