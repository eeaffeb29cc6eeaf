/*
 * Builds a GimliRead for the given reader, settings and callback, and attaches a
 * PlateHeightGimliErrorHandler made from the same reader and settings before returning it.
 */
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.ParadigmPlugIn;

namespace SoftMaxPro.GimliPlugin
{
    internal static class ReadFactory
    {
        internal static IParadigmRead GetGimliRead(IParadigmReader paradigmReader, ILMBSettings lmbSettings, IDataReady callBackDataReady)
        {
            var lmbRead = new GimliRead(paradigmReader, lmbSettings, callBackDataReady);
            lmbRead.SetPlateHeightErrorHandler(new PlateHeightGimliErrorHandler(paradigmReader, lmbSettings));
            return lmbRead;
        }
    }
}
