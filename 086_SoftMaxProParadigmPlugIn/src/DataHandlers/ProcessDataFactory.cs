/*
 * Chooses the data handler for a read from the settings' read type. Well scans go to the tuning
 * handler when the method is a TunableMethodV2 and to the plain well-scan handler otherwise,
 * membrane scans go to MembraneScanProcessData, and any other read type yields null, so callers
 * have to check the result before calling ProcessData.
 */
using Apex.Device.Methods;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ReadDataTypes;
using GALRARIX.CommonComponents.PlateUtility;

namespace SoftMaxPro.ParadigmPlugIn.DataHandlers
{
    internal static class ProcessDataFactory
    {
        internal static IProcessData Generate(RunMethodEventArgs args, IMultimodeSettings readerSettings,
            IMethodController methodController, IDataReady dataReady, int currentWavelength, float temperature, IPlateInfo plateInfo)
        {
            switch (readerSettings.ReadType)
            {
                case ReadType.WellScan:
                    {
                        // The type test runs before the fallback, so a TunableMethodV2 never
                        // reaches WellScanProcessData.
                        if (methodController.Method is TunableMethodV2)
                            return TuneWellScanProcessData.Generate(args, readerSettings, methodController, dataReady, currentWavelength, temperature, plateInfo);
                        return WellScanProcessData.Generate(args, readerSettings, methodController, dataReady, currentWavelength, temperature, plateInfo);
                    }
                case ReadType.MembraneScan:
                    return MembraneScanProcessData.Generate(args, readerSettings, methodController, dataReady, currentWavelength, temperature, plateInfo);
            }
            // Reached for every read type other than WellScan and MembraneScan.
            return null;
        }

        private delegate IProcessData GenerateProcessHandler(ReadType readType, RunMethodEventArgs args,
            ParadigmFilterMaxReaderSetting readerSettings, IMethodController methodController, IDataReady dataReady, int currentWavelength, float temperature, IPlateInfo plateInfo);
    }
}
