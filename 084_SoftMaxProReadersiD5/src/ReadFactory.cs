/*
 * Builds the device-specific read for LMB settings and attaches a plate-height error handler made
 * from the same reader and settings, so every read returned from GetReadersiD5Read already has
 * that handler set.
 */
using Apex.Device.Cartridges;
using Apex.Device.Methods;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.Logger;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ReadersiD5.Settings;

namespace SoftMaxPro.ReadersiD5
{
    internal static class ReadFactory
    {
        internal static IParadigmRead GetReadersiD5Read(
          IParadigmReader paradigmReader,
          ILMBSettings lmbSettings,
          IDataReady callBackDataReady)
        {
            IParadigmRead read = new ReadersiD5Read(paradigmReader, lmbSettings, callBackDataReady);
            read.SetPlateHeightErrorHandler(new SoftMaxPro.GimliPlugin.PlateHeightGimliErrorHandler(paradigmReader, lmbSettings));
            return read;
        }
    }
}
