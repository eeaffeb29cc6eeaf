using System.Collections.Generic;
using System.Linq;
using Apex.Device.Cartridges;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.ParadigmPlugIn;

namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// The method providers a reader model offers for one technique.
    /// </summary>
    internal static class ReaderModelProviders
    {
        /// <summary>
        /// The providers of the model's visible cartridges that measure the given technique.
        /// </summary>
        internal static IEnumerable<MethodProvider> GetProviderFor(this IParadigmReaderModel readerModel, MeasureTech technique)
        {
            return MethodProvider.GetProviders(readerModel.GetVisibleCartridgePool()).Where(provider => provider.Technique == technique);
        }
    }
}
