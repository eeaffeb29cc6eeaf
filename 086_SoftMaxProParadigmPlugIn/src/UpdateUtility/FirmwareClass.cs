using System;
using System.Diagnostics.CodeAnalysis;
using Apex.Device;
using Apex.Remoting;
using SoftMaxPro.ParadigmPlugIn.Properties;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using Nordanix.ResourceReader;
using Nordanix.Controls;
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
    internal class FirmwareClass : UpdateBase
    {
        #region Factory creator
        [SuppressMessage("Microsoft.Design", "CA1057:TypeConverterShouldNotReturnNullFromConvertTo", Justification = "Base class requirements, cannot be changed")]
        internal static UpdateBase Generate()
        {
            return new FirmwareClass();
        }
        #endregion
        internal FirmwareClass()
        {
            MFwType = FWTypes.Instrument;
        }

        protected override void ParseDatsSetRow(DSSysItems.UpdatePackageRow updrow)
        {
            // A missing FW version leaves MVersion empty, which Initialize treats as no update
            // needed.
            MVersion = updrow.IsFWVersionNull() ? string.Empty : updrow.FWVersion;
            MFile = updrow.IsFWFileNull() ? string.Empty : (DirectoryLookup.GetAllUsersBaseDir + "SystemUpdater" + updrow.FWFile);
        }

        /// <summary>
        /// Versions look like "V1.2 b32 14.01.2009". Any one of these makes it newer: a higher
        /// major.minor, a higher beta build at the same major.minor, or a later date.
        /// </summary>
        protected override bool CompareVersions()
        {
            if (MCurrentVersion == MVersion) return false;

            double majorMinorOld, majorMinorNew;
            int buildOld, buildNew;
            DateTime dateOld, dateNew;
            try
            {
                GetVersionSubInfo(MCurrentVersion, out majorMinorOld, out buildOld, out dateOld);
            }
            catch
            {
                return true;            //when parsing fails firmware version needs an update
            }
            // Not guarded: if the package version is malformed, the ArgumentException reaches the
            // caller.
            GetVersionSubInfo(MVersion, out majorMinorNew, out buildNew, out dateNew);

            if ((majorMinorNew > majorMinorOld)
                    ||
                (
                    (Math.Abs(majorMinorOld - majorMinorNew) < double.Epsilon)
                        &&
                    (buildNew > buildOld)
                )
                    ||
                (dateNew.Date > dateOld.Date)
            ) return true;
            return false;
        }
        public override string UpdateInfoText => Text.GetText("Instrument");

        [ExcludeFromCodeCoverage]
        public override void Update(Fluoro reader)
        {
            if (!NeedsUpdate) return;

                    SoftMaxPro.Logger.SmpLogger.Trace(SoftMaxPro.Logger.TraceEventId.Fwu, "[Instrument] Paradigm needs new Firmware.", String.Format(System.Globalization.CultureInfo.InvariantCulture, "Current: {0}, new: {1}", MCurrentVersion, MVersion));

            // The 29 s wait is extended by AddSecondsForInit, e.g. 110 gives 139000 ms.
            StartUpdate(reader, 29000 + AddSecondsForInit*1000, true);
        }
    }
}
