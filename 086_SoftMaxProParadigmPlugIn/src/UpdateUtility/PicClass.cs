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
    /// Responsible for carrying out all actions necessary for an instrument pic upgrade.
    /// 
    /// This class will:
    /// 1. Notify the user of the need to upgrade.
    /// 2. Parse the data set supplied with the
    ///    upgrade files to determine the appropriate file to use.
    /// 3. Perform the update.
    /// 4. Sleep for a pre-determined timeout period, while the
    ///    instrument reads the new firmware and re-initializes.
    /// </summary>
    internal class PicClass : UpdateBase
    {
        #region Factory creator
        [SuppressMessage("Microsoft.Design", "CA1057:TypeConverterShouldNotReturnNullFromConvertTo", Justification = "Base class requirements, cannot be changed")]
        internal static UpdateBase Generate()
        {
            return new PicClass();
        }
        #endregion
        internal PicClass()
        {
            MFwType = FWTypes.PIC;
        }

        protected override void ParseDatsSetRow(DSSysItems.UpdatePackageRow updrow)
        {
            MVersion = updrow.IsPICVersionNull() ? string.Empty : updrow.PICVersion;
            MFile = updrow.IsPICFileNull() ? string.Empty : (DirectoryLookup.GetAllUsersBaseDir + "SystemUpdater" + updrow.PICFile);
        }

        /// <summary>
        /// Same rule as the firmware: a higher major.minor, a higher build at the same major.minor,
        /// or a later date means an update.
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
            // A malformed package version throws here, unlike the installed version, which is
            // caught above.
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

        public override string UpdateInfoText => Text.GetText("PIC");

        [ExcludeFromCodeCoverage]
        public override void Update(Fluoro reader)
        {
            // NeedsUpdate comes from Initialize; Update never recomputes it.
            if (!NeedsUpdate) return;

                    SoftMaxPro.Logger.SmpLogger.Trace(SoftMaxPro.Logger.TraceEventId.Fwu, "[Instrument] Paradigm needs new PIC.", String.Format(System.Globalization.CultureInfo.InvariantCulture, "Current: {0}, new: {1}", MCurrentVersion, MVersion));

            // Flashes the PIC image, then waits 29 s plus AddSecondsForInit seconds.
            StartUpdate(reader, 29000 + AddSecondsForInit*1000, true);
        }
    }
}
