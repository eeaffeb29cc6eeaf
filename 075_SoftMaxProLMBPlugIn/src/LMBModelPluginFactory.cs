/*
 * Builds a single shared reader-model plugin and hands it to the host when the host calls the
 * factory method. The plugin describes two instrument models. Each model has a model name, a
 * display name, a short tag and a method that creates its device. The plugin is built lazily on
 * the first call and reused afterwards.
 */
using System;
using System.Collections.Generic;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.DeviceInterface;

namespace SoftMaxPro.LMBPlugIn
{
    [PluginAttribute(Category = "SoftMaxPro.ReaderModelPlugin")]
    public static class LMBModelPluginFactory
    {
        [PluginFactoryAttribute(Metadata = "SoftMaxProPlugin")]
        public static IReaderModelPlugin Activator()
        {
            // Every call returns the same instance. The default Lazy<T> mode is thread-safe, so
            // concurrent first calls still build the plugin only once.
            return LmbPlugin.Value;
        }

        /// <summary>
        /// Two descriptors are listed in this order: the P3 model tagged "LMB", then the X3 model
        /// tagged "LMBX". Each one pairs the model's names with its own device-generating method.
        /// </summary>
        private static readonly Lazy<ReaderModelPlugin> LmbPlugin = new Lazy<ReaderModelPlugin>(() => new ReaderModelPlugin(new List<DescriptorBuilder>
                                                                                                                             {
                                                                                                                                 new DescriptorBuilder(new InstrumentDescription(LmbP3ReaderModel.GetModelName(), LmbP3ReaderModel.GetDisplayName(), "LMB"), 
                                                                                                                                                       LmbP3ReaderModel.GenerateLmbReaderModelDevice),
                                                                                                                                 new DescriptorBuilder(new InstrumentDescription(LmbX3ReaderModel.GetModelName(), LmbX3ReaderModel.GetDisplayName(), "LMBX"), 
                                                                                                                                                       LmbX3ReaderModel.GenerateLmbXReaderModelDevice)  
                                                                                                                             })
                                                                                                               );
    }
}
