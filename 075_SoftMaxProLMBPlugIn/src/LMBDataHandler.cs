/*
 * Processes reader data for LMB devices, passing most cases to the base ParadigmDataHandler.
 * Nothing is processed when the run arguments have a zero start column or row, and endpoint reads
 * in an imaging read mode are skipped because imaging already ran. Any exception during processing
 * is logged and not rethrown, so a failure leaves that data unprocessed without stopping the
 * caller.
 */
using System;
using Apex.Extensibility.Interfaces;
using GALRARIX.ExceptionLogging;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;

namespace SoftMaxPro.LMBPlugIn
{
    public class LMBDataHandler : ParadigmDataHandler
    {
        public LMBDataHandler(RunMethodEventArgs args,
                              IMultimodeSettings readerSettings,
                              IMethodController methodController,
                              IDataReady dataReady,
                              int currentWavelength,
                              float temperature,
                              IPlateInfo plateInfo) 
            : base(args, readerSettings, methodController, dataReady, currentWavelength, temperature, plateInfo)
        {
        }

        /// <summary>
        /// Has to be refined according to the requirements of each device type
        /// </summary>
        public override void Process()
        {
            // A zero start column or start row ends the call before any processing.
            if (mArgs.StartColumn == 0 || mArgs.StartRow == 0)
            {
                return;
            }

            try
            {
                switch (mCurrentReaderSettings.ReadType)
                {
                    case ReadType.Endpoint:
                        // with RC the imaging is called already 
                        if (!ReadModeHelper.IsImagingKind(mCurrentReaderSettings.ReadMode))
                        {
                            base.Process();
                        }

                        break;
                    // Every read type other than Endpoint goes to the base processing regardless
                    // of read mode.
                    default:
                        base.Process();
                        break;
                }
            }
            catch (Exception exception)
            {
                // The exception is logged and swallowed, so Process never throws to its caller.
                ExceptionLogger.LogException(exception);
            }
        }
    }
}
