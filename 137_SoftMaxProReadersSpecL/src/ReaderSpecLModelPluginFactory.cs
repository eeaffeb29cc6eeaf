/*
 * Exposes, through the plugin framework attributes, one activator that wraps a static descriptor
 * list in a ReaderModelPlugin; the descriptor's lambda builds a fresh model instance each time it
 * is invoked.
 */
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.DeviceInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SoftMaxPro.ReadersSpecL
{
    /// <summary>
    /// Plugin  class for SpectraMax L.
    /// </summary>
    [Plugin(Category = "SoftMaxPro.ReaderModelPlugin")]
    public static class ReaderSpecLModelPluginFactory
    {
        [PluginFactory(Metadata = "SoftMaxProPlugin")]
        public static IReaderModelPlugin Activator()
        {
            return new ReaderModelPlugin(AllSeries3s);
        }

        /// <summary>
        /// Static field initializers run before Activator can first be called, so this list is
        /// already set even though it is declared below the method.
        /// </summary>
        private static readonly List<DescriptorBuilder> AllSeries3s = new List<DescriptorBuilder>
        {
             new DescriptorBuilder(new InstrumentDescription("SPECTRAmax L", SpectraMaxLModel.GetDisplayName(), "Series3"),
                                   () => new SpectraMaxLModel())
        }.ToList();
    }
}
