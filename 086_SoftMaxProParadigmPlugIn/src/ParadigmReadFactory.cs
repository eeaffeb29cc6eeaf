/*
 * Static entry point that passes a reader, its settings and the data-ready callback to
 * ParadigmRead.GenerateRead and returns its read.
 */
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ParadigmPlugIn
{
    public static class ParadigmReadFactory
    {
        public static IParadigmRead GenerateParadigmRead(IParadigmReader paradigmReader, IParadigmSettings paradigmSettings, IDataReady callBackDataReady)
        {
            return ParadigmRead.GenerateRead(paradigmReader, paradigmSettings, callBackDataReady);
        }
    }
}
