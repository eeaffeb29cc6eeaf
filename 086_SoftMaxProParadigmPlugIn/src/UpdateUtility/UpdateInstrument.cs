/*
 * Checks and applies instrument updates from one package. It builds firmware, PIC and EEPROM
 * updaters, and asks the user once with a combined description. It then runs the bootloader and
 * firmware updates, then the PIC update, reconnects, and runs the EEPROM update last. The result
 * is Success when nothing is needed or all steps finish. It is InitializationError for a
 * disconnected reader, an unsuitable config, a user cancel, or a failure before the EEPROM step.
 */
using System;
using Apex.Device;
using SoftMaxPro.ParadigmPlugIn.Properties;
using Resources = SoftMaxPro.ParadigmPlugIn.Properties.Resources;
using SoftMaxPro.ReaderInterface;
using Nordanix.ResourceReader;
using Nordanix.Controls;
using Nordanix.Controls.IInteractionServices;
using Nordanix.Controls.InteractionServices;
using static Nordanix.ResourceReader.Resources;

namespace SoftMaxPro.ParadigmPlugIn.UpdateUtility
{

    /// <summary>
    /// Responsible for carrying out all actions necessary for an instrument Firmware, PIC or EEPROM upgrade.
    /// 
    /// This class will:
    /// 1. Notify the user of the need to upgrade.
    /// 2. Parse the data set supplied with the
    ///    upgrade files to determine the appropriate file to use.
    /// 3. Perform the update.
    /// </summary>
    public static class UpdateInstrument
    {
        /// <summary>
        /// Automated runs report Success without checking anything.
        /// </summary>
        public static ReaderStatus UpdateIt(Fluoro reader, bool isAutomated, string fileName)
        {
            //Dont update in automated mode
            if (isAutomated) return ReaderStatus.Success;

            if(reader == null || !reader.Connected) return ReaderStatus.InitializationError;
            // A new interaction service is registered on each call and then read back from the
            // manager.
            DependencyManager.SetDependency<IInteractionService>(InteractionService.Generate());

            IInteractionService interactionService = DependencyManager.GetDependency<IInteractionService>();

            // Moving the drawers home is best effort; a failure is only traced and the update
            // continues.
            FluoroLmb lmbReader = reader as FluoroLmb;
            if (lmbReader != null)
            {
                //move carriers in if they are not already
                try
                {
                    if (!lmbReader.IsUpperCartridgeDrawerInHomePosition())
                        lmbReader.LoadUpperCartridgeCarrier();
                    if (lmbReader.HasLowerCartridgeDrawer && !lmbReader.IsLowerCartridgeDrawerInHomePosition())
                        lmbReader.LoadLowerCartridgeCarrier();
                }
                catch (Exception e) { System.Diagnostics.Trace.WriteLine(e.Message); }
            }

            // Only this config type supplies the firmware and PIC versions that the updaters
            // compare against.
            FluoroConfig cfg = reader.Config as FluoroConfig;
            if (cfg == null) return ReaderStatus.InitializationError;
            UpdateBase firmware = UpdateClassFactory.GenerateForFirmware();
            UpdateBase pic = UpdateClassFactory.GenerateForPic();
            UpdateBase eeprom = UpdateClassFactory.GenerateForEeprom();

            firmware.Initialize(fileName, reader, cfg.FWVersion);
            pic.Initialize(fileName, reader, cfg.PICVersion);
            // The EEPROM current version is empty because EepromClass.Initialize asks the device
            // itself whether an update is needed.
            eeprom.Initialize(fileName, reader, "");
            if (!firmware.NeedsUpdate && !pic.NeedsUpdate && !eeprom.NeedsUpdate)
            {
                System.Diagnostics.Trace.WriteLine("No instrument update needed. Firmware and PIC up to date.");
                return ReaderStatus.Success; // no update needed
            }

            // The texts are joined with " and ". For example, if firmware and EEPROM need updates,
            // this gives the firmware text, then " and ", then the EEPROM text.
            string upgradeText = "";
            if (firmware.NeedsUpdate) upgradeText += firmware.UpdateInfoText;
            if (pic.NeedsUpdate) upgradeText += String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", upgradeText.Length > 0 ? " and " : "", pic.UpdateInfoText);
            if (eeprom.NeedsUpdate) upgradeText += String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", upgradeText.Length > 0 ? " and " : "", eeprom.UpdateInfoText);
            // Declining disconnects the reader and reports failure, so no partial update is
            // attempted.
            if (!interactionService.NotifyUserAndGetAcknowledgeOkCancel(String.Format(System.Globalization.CultureInfo.InvariantCulture, Text.GetText("InstrumentNeedsNewFirmware"), upgradeText), Text.GetText("Update"), false))
            {
                SoftMaxPro.Logger.SmpLogger.Trace(global::SoftMaxPro.Logger.TraceEventId.Update, "[Instrument] User canceled upgrade", upgradeText);
                reader.Disconnect();
                return ReaderStatus.InitializationError; // upgrade not allowed!
            }


            // The extra initialization time is 110 s for one family and 120 s for another. The
            // second assignment keeps the earlier value for any other family, giving 0.
            int additionalWait = reader.Config.InstrumentIdentity.Family == Apex.Remoting.InstrumentFamily.POLARStar2 ? 110 : 0;
            additionalWait = reader.Config.InstrumentIdentity.Family == Apex.Remoting.InstrumentFamily.POLARStar3 ? 120 : additionalWait;

            bool doBootUpdate = reader.Config.InstrumentIdentity.Family == Apex.Remoting.InstrumentFamily.POLARStar; //do a bootloader update before firmware update
            // PIC is attempted only for this family. PicClass.Update still returns early if its
            // own check found no update.
            bool doPICUpdate = reader.Config.InstrumentIdentity.Family == Apex.Remoting.InstrumentFamily.POLARStar; //do pic update

            try
            {
                if (firmware.NeedsUpdate)
                {
                    if (doBootUpdate)
                    {
                        UpdateBase boot = UpdateClassFactory.GenerateForBoot();
                        // The boot updater reads the fixed "SystemUpdater" package rather than
                        // fileName. Its current version is empty because BootClass.Update queries
                        // the device, and it runs before the firmware is sent.
                        boot.Initialize("SystemUpdater", reader, "");
                        boot.Update(reader);
                    }

                    firmware.AddSecondsForInit = additionalWait;
                    firmware.Update(reader);
                }

                if (doPICUpdate)
                {
                    pic.AddSecondsForInit = additionalWait;
                    pic.Update(reader);
                }

                // Reconnecting after the restart waits gives a fresh link before the EEPROM step.
                reader.Disconnect();
                reader.Connect();
            }
            catch (Exception ex)
            {
                // Any failure in the bootloader, firmware, PIC or reconnect step is logged, shown,
                // and leaves the reader disconnected.
                GALRARIX.ExceptionLogging.ExceptionLogger.LogException(ex);
                interactionService.NotifyUser(ex.Message, Resources.Error);
                reader.Disconnect();
                return ReaderStatus.InitializationError;
            }

            // This step runs outside the try. EepromClass.Update logs its own exceptions, so the
            // method still reports Success.
            if (eeprom.NeedsUpdate)
            {
                eeprom.AddSecondsForInit = additionalWait;
                eeprom.Update(reader);
            }

            return ReaderStatus.Success;
        }


    }
}
