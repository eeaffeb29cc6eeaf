/*
 * Decides whether the instrument's bootloader needs replacing and, if so, sends the new image.
 * After Initialize has loaded the target boot version and file from the update package, Update
 * runs only for one instrument family. GetBootConfig reads the installed version, but only when
 * NeedsBootCheck finds that the reader's firmware is older than a fixed reference version.
 * Otherwise it assumes "2_1_1". CompareVersions then turns both underscore-separated versions into
 * numbers, and StartUpdate sends the file and waits 10 seconds for the instrument to come back.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Apex.Device;
using Apex.Remoting;
using SoftMaxPro.ParadigmPlugIn.Properties;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using Nordanix.ResourceReader;
using Nordanix.Controls;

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
    internal class BootClass : UpdateBase
    {
        #region Factory creator
        [SuppressMessage("Microsoft.Design", "CA1057:TypeConverterShouldNotReturnNullFromConvertTo", Justification = "Base class requirements, cannot be changed")]
        internal static UpdateBase Generate()
        {
            return new BootClass();
        }
        #endregion
        internal BootClass()
        {
            MFwType = FWTypes.Instrument;
        }

        /// <summary>
        /// Takes the boot version and file name from the matching package row. The file name is
        /// appended directly after "SystemUpdater" with no separator inserted here. A null column
        /// leaves an empty string.
        /// </summary>
        protected override void ParseDatsSetRow(DSSysItems.UpdatePackageRow updrow)
        {
            MVersion = updrow.IsBootVerNull() ? string.Empty : updrow.BootVer;
            MFile = updrow.IsBootFileNull() ? string.Empty : (DirectoryLookup.GetAllUsersBaseDir + "SystemUpdater" + updrow.BootFile);
        }

        /// <summary>
        /// Versions look like "major_minor_extra". Example: "2_1_1" splits into "2", "1", "1". The
        /// minor part 1 is divided by 10 until it is below 1, giving 0.1, so the number is 2.1 and
        /// the extra part is 1. Against "2_1_2", both numbers are 2.1 and 2 &gt; 1, so this returns
        /// true. A minor of 15 becomes 0.15, so "2_15" compares lower than "2_2".
        /// </summary>
        protected override bool CompareVersions()
        {
            // Identical strings never need an update, and no parsing is done.
            if (MCurrentVersion == MVersion) return false;

            int xNew = 0;
            int xOld = 0;

            double bootVerOld;
            double bootVerNew = 0;

            // If the installed version cannot be parsed, the update is forced.
            try
            {
                string[] tempSplit = MCurrentVersion.Split('_');
                double subver = 0d;
                if (tempSplit.Length > 1)
                {
                    subver = double.Parse(tempSplit[1], System.Globalization.CultureInfo.InvariantCulture);
                    while (subver >= 1.0)
                    {
                        subver /= 10.0;
                    }
                }
                bootVerOld = double.Parse(tempSplit[0], System.Globalization.CultureInfo.InvariantCulture) + subver;
                if (tempSplit.Length > 2) xOld = int.Parse(tempSplit[2], System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return true;            //when parsing fails firmware version needs an update
            }
            catch (Exception)
            {
                return true;            //when parsing fails firmware version needs an update
            }

            // If the new version fails to parse, the error is only traced. bootVerNew and xNew
            // stay 0, so the final test normally returns false. For example, an empty MVersion
            // throws FormatException here.
            try
            {
                string[] tempSplit = MVersion.Split('_');
                double subver = 0d;
                if (tempSplit.Length > 1)
                {
                    subver = double.Parse(tempSplit[1], System.Globalization.CultureInfo.InvariantCulture);
                    while (subver >= 1.0)
                    {
                        subver /= 10.0;
                    }
                }
                bootVerNew = double.Parse(tempSplit[0], System.Globalization.CultureInfo.InvariantCulture) + subver;
                if (tempSplit.Length > 2) xNew = int.Parse(tempSplit[2], System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException t)
            {
                System.Diagnostics.Trace.WriteLine(t.Message);
            }
            catch (Exception t)
            {
                System.Diagnostics.Trace.WriteLine(t.Message);
            }
            
            // The minor parts are built the same way on both sides, so equal versions compare
            // within Epsilon. The third part then breaks the tie.
            if ((bootVerNew > bootVerOld)
                    ||
                (
                    (Math.Abs(bootVerOld - bootVerNew) < double.Epsilon)
                        &&
                    (xNew > xOld)
                )
            ) return true;
            return false;
        }
        /// <summary>
        /// An empty text means the boot step adds nothing to the user prompt built by the caller.
        /// </summary>
        public override string UpdateInfoText => string.Empty;

        [ExcludeFromCodeCoverage]
        public override void Update(Fluoro reader)
        {
            // Other instrument families return here and never touch the bootloader.
            if (reader.Config.InstrumentIdentity.Family != InstrumentFamily.POLARStar) return;


            GetBootConfig(reader);

            // This overwrites the value computed by Initialize, which compared against an empty
            // current version.
            MNeedsUpdate = CompareVersions();
            if (!NeedsUpdate) return;

                    SoftMaxPro.Logger.SmpLogger.Trace(SoftMaxPro.Logger.TraceEventId.Fwu, "[Instrument] Paradigm needs new Bootloader.", String.Format(System.Globalization.CultureInfo.InvariantCulture, "Current: {0}, new: {1}", MCurrentVersion, MVersion));

            // Sends the boot file with a 10 000 ms wait and no AddSecondsForInit.
            StartUpdate(reader, 10000, true);
        }

        [ExcludeFromCodeCoverage]
        private void GetBootConfig(Fluoro reader)
        {
            // Default assumed when no check is made or the read fails, so an identical target
            // version yields no update.
            MCurrentVersion = "2_1_1";
            if (NeedsBootCheck(reader))
            {
                using(BusyDialog bd = new BusyDialog())
                {
                    try
                    {
                        bd.DisplayText = Properties.Resources.PaadigmReader_ReadingVesion;
                        const string getConfig = "<BL_VERSION>";
                        string configString = reader.SendSimpleCmd(getConfig, 36, 60);
                        // Keeps the text after the first "V_" piece. A reply with fewer than two
                        // non-empty pieces throws, is traced below, and leaves the "2_1_1"
                        // default.
                        MCurrentVersion = configString.Split(new[] { "V_" }, StringSplitOptions.RemoveEmptyEntries)[1];
                        System.Threading.Thread.Sleep(1000);
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Trace.WriteLine(e.Message);
                    }
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private bool NeedsBootCheck(Fluoro reader)
        {
            // With no boot version in the package there is nothing to compare, so the device is
            // not queried.
            if (string.IsNullOrEmpty(MVersion)) return false;
            UpdateBase update = UpdateClassFactory.GenerateForFirmware();
            // Initialize must already have run on this instance, because MUpdateFileName comes
            // from it.
            update.Initialize(MUpdateFileName, reader, reader.Config.FWVersion);
            // Setting VersionNew reruns FirmwareClass.CompareVersions against the reader's
            // firmware version. NeedsUpdate becomes true if the firmware is older than this
            // version or unparsable.
            update.VersionNew = "V1.2 b32 14.01.2009";      //the bootloader must be updated on devices with iso2 IO and FW V1.5 or higher
            //look for the appropriate bootloader version only for instruments that need an FW update or contain FW 1.5 or higher with new I/O
            if(MVersion == "2_1_1" && !update.NeedsUpdate) return false;
            // The result is the firmware comparison against the fixed reference, not the
            // bootloader comparison.
            return update.NeedsUpdate;
        }
    }
}
