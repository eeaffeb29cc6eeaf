using System;
using System.Diagnostics.CodeAnalysis;
using Nordanix.ResourceReader;
using Apex.Device;
using Apex.Remoting;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using static Nordanix.ResourceReader.Resources;

namespace SoftMaxPro.ParadigmPlugIn.UpdateUtility
{
    /// <summary>
    /// Responsible for carrying out all actions necessary for an instrument Firmware upgrade.
    /// 
    /// This class will:
    /// 1. Notify the user of the need to upgrade.
    /// 2. Parse the data set supplied with the
    ///    upgrade files to determine the appropriate file to use.
    /// 3. Perform the update.
    /// 4. Sleep for a pre-determined timeout period, while the
    ///    instrument reads the new firmware and re-initializes.
    /// </summary>
    internal class EepromClass : UpdateBase
    {
        #region Factory Creator
        [SuppressMessage("Microsoft.Design", "CA1057:TypeConverterShouldNotReturnNullFromConvertTo", Justification = "Base class requirements, cannot be changed")]
        internal static UpdateBase Generate()
        {
            return new EepromClass();
        }
        #endregion
        internal EepromClass()
        {
            MFwType = FWTypes.Instrument;
        }



        /// <summary>
        /// Unlike the other updaters, the EEPROM decision comes from the device comparing the file,
        /// not from comparing version strings.
        /// </summary>
        public override void Initialize(string fileName, Fluoro reader, string currentVersion)
        {
            base.Initialize(fileName, reader, currentVersion);
            // Overrides the NeedsUpdate value set in base.Initialize. MFile is set by then because
            // base.Initialize parses the package row.
            MNeedsUpdate = CheckIfEepromUpdateNeeded(reader, MFile);
        }

        protected override void ParseDatsSetRow(DSSysItems.UpdatePackageRow updrow)
        {
            // Only the file is read; MVersion stays empty, so base.Initialize leaves NeedsUpdate
            // false until it is overwritten here.
            MFile = updrow.IsEEPROMFileNull() ? string.Empty : (DirectoryLookup.GetAllUsersBaseDir + "SystemUpdater" + updrow.EEPROMFile);
        }

        protected override bool CompareVersions()
        {
            return MVersion == "1";
        }
        public override string UpdateInfoText => Text.GetText("EEPROM");

        [ExcludeFromCodeCoverage]
        public override void Update(Fluoro reader)
        {
            string eepromresult = "";
            try
            {
                SoftMaxPro.Logger.SmpLogger.Trace(SoftMaxPro.Logger.TraceEventId.Fwu, "[Instrument] Paradigm needs new EEPROM Update.", "");
                // A failure here is logged, and the reset below still runs.
                eepromresult = new Apex.Device.Eeprom(reader).UpdateAllEepromUnits(new EepromArgs(MFile), true);
            }
            catch (Exception e)
            {
                GALRARIX.ExceptionLogging.ExceptionLogger.LogException(e);
            }

            try
            {
                SoftMaxPro.Logger.SmpLogger.Trace(SoftMaxPro.Logger.TraceEventId.Fwu, "[Instrument] Paradigm needs new EEPROM Update.", eepromresult);
                // runUpdate is false, so StartUpdate sends a reset instead of flashing, then waits
                // 29 s plus the extra init time. StartUpdate returns without waiting if MFile does
                // not exist.
                StartUpdate(reader, 29000 + AddSecondsForInit*1000, false);
            }
            catch (Exception e)
            {
                GALRARIX.ExceptionLogging.ExceptionLogger.LogException(e);
            }
        }

        [ExcludeFromCodeCoverage]
        private static bool CheckIfEepromUpdateNeeded(Fluoro reader, string filename)
        {
            Apex.Device.Eeprom eepromizer = new Apex.Device.Eeprom(reader);
            return eepromizer.EepromUpdateIsNeeded(new EepromArgs(filename));

        }

    }
}
