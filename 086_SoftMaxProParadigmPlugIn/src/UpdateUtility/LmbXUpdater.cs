using System;
using System.Diagnostics;
using Apex.Device;
using Apex.Extensibility.Interfaces;
using Nordanix.ResourceReader;
using GALRARIX.ExceptionLogging;
using Nordanix.Controls.IInteractionServices;
using Nordanix.Controls.InteractionServices;
using static Nordanix.ResourceReader.Resources;

namespace SoftMaxPro.ParadigmPlugIn.UpdateUtility
{
    /// <summary>
    /// Responsible for carrying out all actions necessary for an instrument i3x module firmware upgrade.
    /// 
    /// This class will:
    /// 1. Notify the user of the need to upgrade.
    /// 2. Parse the data set supplied with the
    ///    upgrade files to determine the appropriate file to use.
    /// 3. Perform the update.
    /// </summary>
    public static class LmbXUpdater
    {
        /// <summary>
        /// Returns true when nothing needs doing or the update ran. It returns false for a reader
        /// that is not V2, a user cancel, or any error.
        /// </summary>
        public static bool UpdateInstrument(Fluoro reader, string fileName)
        {
            if(reader == null || !(reader.Config is V2Config)) return false;
            try
            {
                FluoroLmb lmbReader = reader as FluoroLmb;
                if (lmbReader != null)
                {
                    //move carriers in if they are not already
                    try
                    {
                        // Failures while moving the carrier are only traced, so the update check
                        // still goes ahead.
                        if (!lmbReader.IsUpperCartridgeDrawerInHomePosition())
                            lmbReader.LoadUpperCartridgeCarrier();
                    }
                    catch(Exception e){ Trace.WriteLine(e.Message); }
                }

                IDeviceUpdater update = DeviceUpdater.Generate(reader, reader.Config as V2Config, fileName);

                if (!update.NeedsUpdate)
                {
                    return true; // no update needed
                }

                string otherDevice = Text.GetText("i3xModule");

                // The confirmation for the i3x module, using the same message template as the main
                // update.
                if (!MInteractionService.NotifyUserAndGetAcknowledgeOkCancel(String.Format(System.Globalization.CultureInfo.InvariantCulture, Text.GetText("InstrumentNeedsNewFirmware"), otherDevice), Text.GetText("Update"), true))
                {
                    return false;
                }

                update.RunUpdates();
            }
            catch (Exception ex)
            {
                ExceptionLogger.LogException(ex);
                MInteractionService.NotifyUser(ex.Message, Properties.Resources.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Public and writable so another service can be put in its place.
        /// </summary>
        public static IInteractionService MInteractionService = InteractionService.Generate();
    }
}
