/*
 * Reads and writes the EEPROM memory of an instrument, its PIC controller and, on FluoroNG
 * instruments, each installed cartridge, through a page-based reader/writer chosen in the
 * constructor. Contents are captured into a DSEeprom dataset whose unit rows record device type,
 * version and serial number, then saved as XML and certified. Restoring or updating first checks
 * that certificate, then writes the first file row whose unit rows match the target. Writes
 * compare each byte with what the chip currently holds and send only pages that change, honouring
 * per-byte conditions on other cells. Successful updates are logged with their data version in
 * UpdateInfo.xml, which later update runs consult to skip units already at that version or newer.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;

using System.Text;

using Nordanix.Security.Cryptography.XML;
using Nordanix.ResourceReader;

using Nordanix.Controls;
using Apex.Extensibility.Interfaces;



namespace Apex.Device
{
    // Diese Klasse stellt die Methoden zum Auslesen des EEPROMs und Speichern in Dateien bereit.
    public class Eeprom
    {
        /// <summary>
        /// Sizes in bytes, all multiples of the 256-byte page used by WriteWholeEeprom and
        /// ReadWholeEeprom; e.g. 8192 bytes is 32 pages. ExtendedLargeEEPROMSize is returned only
        /// by the cartridge overload of GetEEPROMSize.
        /// </summary>
        private static int ExtendedLargeEEPROMSize = 16384;
        private static int LargeEEPROMSize = 8192;
        private static int SmallEEPROMSize = 256;
        private readonly Fluoro mInstr;
        /// <summary>
        /// Set by each IBackgroundTaskCallback entry point through StoreCallbackAndCheckArgs and
        /// read by NotifyCallback; it keeps the last callback passed, and the EepromArgs overloads
        /// do not reset it.
        /// </summary>
        private IBackgroundTaskCallback mBckgTaskCallBack;
        /// <summary>
        /// Fixed at construction; every page read and write in this class goes through it.
        /// </summary>
        private readonly IEepromReaderWriter mEepromReaderWriter;

        /// <summary>
        /// Uses the instrument itself as the communication channel, so Fluoro must implement
        /// IDirectCommunication.
        /// </summary>
        public Eeprom(Fluoro instr) : this(instr, instr)
        {
        }

        public Eeprom(Fluoro instr, IDirectCommunication communication)
        {
            mInstr = instr;
            // FluoroNG instruments get the Paradigm reader/writer; all others get
            // DtxEepromReaderWriter, which handles only page 0 and no cartridge EEPROM.
            if (instr is FluoroNG)
            {
                mEepromReaderWriter = new ParadigmEepromReaderWriter(communication);
            }
            else
            {
                mEepromReaderWriter = new DtxEepromReaderWriter(communication);
            }
        }

        /// <summary>
        /// Background-task entry point: args must be an EepromArgs and the callback is kept for
        /// progress reports. The result string is always empty because failures surface as
        /// exceptions.
        /// </summary>
        public string RecoverEepromFromFile(IBackgroundTaskCallback callBack, Object args)
        {
            var eepromArgs = StoreCallbackAndCheckArgs(callBack, args);
            RecoverEepromFromFile(eepromArgs);
            return string.Empty;
        }




        public void RecoverEepromFromFile(EepromArgs args)
        {

            // The certificate is checked before the file is parsed, so an uncertified or altered
            // file never reaches the chip.
            if (!CertifiedXML.CheckCerificate(args.FileName))
                throw new InvalidOperationException(Nordanix.ResourceReader.Resources.Text.GetText("TheSelectedFileIsNotValid"));
            Apex.Device.Cartridges.Cartridge selCart = null;
            // For FluoroNG the cartridge at the given level and position is looked up for every
            // EEPROM type, but a missing cartridge is an error only when the cartridge EEPROM is
            // the target.
            if (mInstr is FluoroNG)
            {
                selCart = (mInstr as FluoroNG).V2Config.GetCartridge(args.CartridgeLevel, args.CartridgePosition);
                if (args.EepromType == EEPROMTypes.Cartridge)
                {
                    if (selCart == null)
                        throw new InvalidOperationException(Nordanix.ResourceReader.Resources.Text.GetText("DeviceFluoroNGError48"));
                }
            }
            // checkIfNeeded is false, so a restore writes even when UpdateInfo.xml already records
            // the same or a newer version. False comes back only when no row of the requested type
            // matches this unit.
            if (!ParseFileAndUpdateEeprom(args.FileName, args.EepromType, selCart, false, false))
                throw new ArgumentException(Nordanix.ResourceReader.Resources.Text.GetText("SelectedFileDoesNotContainDefinition"));

        }

        /// <summary>
        /// Scans the file's EEPROM rows in order for the requested type and a matching unit. With
        /// checkIfNeeded, a row is skipped when its version (0 when absent) is already logged for
        /// this unit at that version or higher. With checkIt, the first remaining row makes the
        /// method return true without writing, which is how EepromUpdateIsNeeded probes. Otherwise
        /// the row is written and logged and the scan stops, so at most one row is applied per
        /// call.
        /// </summary>
        private bool ParseFileAndUpdateEeprom(string fileName, EEPROMTypes type2Update, Apex.Device.Cartridges.Cartridge selCart, bool checkIfNeeded, bool checkIt)
        {
            DSEeprom ds = new DSEeprom();
            // DataSet.ReadXml throws on a missing or malformed file, and that exception propagates
            // to the caller.
            ds.ReadXml(fileName);
            bool retVal = false;

            foreach (DSEeprom.EepromRow r in ds.Eeprom)
            {
                if (r.Type == (int)type2Update)
                {
                    if (IsEepromRowApplicable(r, selCart))
                    {
                        if (checkIfNeeded)
                        {
                            int version = r.IsVersionNull() ? 0 : r.Version;
                            if (NeedsNoEepromUpdate(type2Update, selCart, version))
                                continue;
                        }
                        if (checkIt)
                            return true;
                        // UpdateEeprom returns true whenever the row is applicable, which was just
                        // checked, so unless it throws, the first applicable row is written and
                        // the loop ends.
                        retVal = UpdateEeprom(r, selCart);
                        if (retVal)
                        {
                            int version = r.IsVersionNull() ? 0 : r.Version;
                            WriteUpdateInfo(type2Update, selCart, version);
                            break;
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns an empty dataset when the file does not exist or cannot be read; read errors are
        /// only traced.
        /// </summary>
        private DSDeviceUpdate ReadUpdateInfoFile()
        {
            DSDeviceUpdate ds = new DSDeviceUpdate();
            string file = GetTemplateDir + "UpdateInfo.xml";
            try
            {
                if (File.Exists(file))
                    ds.ReadXml(file);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error reading UpdateInfo: " + ex.Message);
            }
            finally
            {
                ds.Dispose();
            }
            return ds;
        }

        /// <summary>
        /// Overwrites the whole UpdateInfo.xml with the given dataset. Write failures are only
        /// traced, so a lost log entry does not fail the update that produced it.
        /// </summary>
        private void WriteUpdateInfoFile(DSDeviceUpdate ds)
        {
            string file = GetTemplateDir + "UpdateInfo.xml";
            try
            {
                ds.WriteXml(file);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error writing UpdateInfo: " + ex.Message);
            }
            finally
            {
                ds.Dispose();
            }

        }

        /// <summary>
        /// The unit key built here must match the one in NeedsNoEepromUpdate, or IsDeviceUpdated
        /// never finds the entry. Device keys read "&lt;DeviceType&gt; s/n:&lt;serial&gt;", PIC
        /// keys add a "PIC " prefix, and cartridge keys use the cartridge alias and serial number.
        /// </summary>
        private void WriteUpdateInfo(EEPROMTypes type2Update, Apex.Device.Cartridges.Cartridge selCart, int version)
        {
            string devName = String.Format("{0} s/n:{1}", mInstr.Config.DeviceType, mInstr.SerialNr);
            if (type2Update == EEPROMTypes.Pic)
                devName = "PIC " + devName;
            if (type2Update == EEPROMTypes.Cartridge)
                devName = String.Format("Cartridge:{0} s/n:{1}", selCart.Alias, selCart.SerialNr);
            DSDeviceUpdate ds = ReadUpdateInfoFile();
            try
            {
                // A new row is appended on every successful write rather than replacing an old
                // one, so the log can hold several versions for one key; IsDeviceUpdated accepts
                // any of them.
                ds.UpdatePackage.AddUpdatePackageRow(devName, version);
                ds.AcceptChanges();
                WriteUpdateInfoFile(ds);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error AddUpdatePackageRow: " + ex.Message);
            }
            finally
            {
                ds.Dispose();
            }
        }

        /// <summary>
        /// A row with no value rows never applies. Otherwise any one of its unit rows is enough:
        /// device and PIC rows need the instrument's device type, and cartridge rows need the
        /// cartridge's type and version. An empty serial number in the unit row acts as a wildcard,
        /// so such a row matches every unit of that type, while a non-empty one must equal the
        /// target's serial.
        /// </summary>
        private bool IsEepromRowApplicable(DSEeprom.EepromRow erow, Apex.Device.Cartridges.Cartridge selCart)
        {
            if (erow.GetEepromValueRows().Length == 0)
            {
                return false;
            }
            foreach (DSEeprom.UnitRow urow in erow.GetUnitRows())
            {
                if (erow.Type == (int)EEPROMTypes.Device || erow.Type == (int)EEPROMTypes.Pic)
                {
                    if ((int)mInstr.Config.DeviceType == urow.Type)
                    {
                        if (urow.SerialNr != "")
                        {
                            if (mInstr.Config.SerialNr == urow.SerialNr)
                                return true;
                        }
                        else
                            return true;
                    }
                }
                else if (erow.Type == (int)EEPROMTypes.Cartridge)
                {
                    if ((int)selCart.Type == urow.Type)
                    {
                        if (selCart.Version == urow.Version)
                        {
                            if (urow.SerialNr != "")
                            {
                                if (selCart.SerialNr == urow.SerialNr)
                                    return true;
                            }
                            else
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds an image of the whole EEPROM in which every address starts at -1 (leave
        /// unchanged), then fills in the file's values and their dependency rules by address. An
        /// address at or beyond the size from GetEEPROMSize makes the list indexer throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private bool UpdateEeprom(DSEeprom.EepromRow erow, Apex.Device.Cartridges.Cartridge selCart)
        {
            if (!IsEepromRowApplicable(erow, selCart))
                return false;
            DSEeprom.EepromValueRow[] eerowArray = erow.GetEepromValueRows();
            int size = GetEEPROMSize((EEPROMTypes)erow.Type, mInstr);
            List<EepromToWriteClass> lValues = new List<EepromToWriteClass>();
            for (int i = 0; i < size; i++)
                lValues.Add(new EepromToWriteClass());
            for (int i = 0; i < eerowArray.Length; i++)
            {
                // Address is the byte offset in the EEPROM. A later value row with the same
                // address overwrites the earlier value, but its dependencies are added to the same
                // list.
                lValues[eerowArray[i].Address].Value = eerowArray[i].Value;
                System.Data.DataRow[] dependencyArray = eerowArray[i].GetChildRows("EepromValue_Dependencies");
                foreach (DSEeprom.DependenciesRow dependency in dependencyArray)
                {
                    // The chip's current value is not known yet, so -1 is stored;
                    // CheckConditionAndSetValue fills it in from the pages read before writing.
                    lValues[eerowArray[i].Address].Dependencies.Add(new EepromDependencies(dependency.Address, dependency.Value, dependency.Condition, -1));
                }
            }
            // The writer addresses the unit by the cartridge's unique position as returned by
            // V2Config.
            WriteWholeEeprom((EEPROMTypes)erow.Type, V2Config.GetCartridgeUniquePosition(selCart), lValues);
            Trace.WriteLine("EEPROM successfully update for: " + (EEPROMTypes)erow.Type + " unit: " + V2Config.GetCartridgeUniquePosition(selCart));
            return true;
        }

        /// <summary>
        /// Background-task entry point for saving one EEPROM to args.FileName; the returned string
        /// is always empty.
        /// </summary>
        public string SaveSingleEeprom(IBackgroundTaskCallback callBack, Object args)
        {
            EepromArgs eepromArgs = StoreCallbackAndCheckArgs(callBack, args);
            SaveSingleEeprom(eepromArgs);
            return string.Empty;
        }


        /// <summary>
        /// Throws ArgumentException when args is null or not an EepromArgs, since the as-cast
        /// yields null in both cases. The callback is stored only after the check passes.
        /// </summary>
        private EepromArgs StoreCallbackAndCheckArgs(IBackgroundTaskCallback callBack, Object args)
        {
            EepromArgs eArgs = args as EepromArgs;
            if (eArgs == null)
                throw new ArgumentException(Nordanix.ResourceReader.Resources.Text.GetText("WrongArgumentPassedToFunction"));
            mBckgTaskCallBack = callBack;
            return eArgs;
        }

        /// <summary>
        /// The file is written first and certified afterwards, in place. RecoverEepromFromFile and
        /// UpdateAllEepromUnits reject files whose certificate check fails.
        /// </summary>
        public void SaveSingleEeprom(EepromArgs args)
        {
            DSEeprom ds = StoreEepromToDataset(args.EepromType, args.CartridgeLevel, args.CartridgePosition);
            ds.WriteXml(args.FileName);
            CertifiedXML.Certify(args.FileName);

        }

        /// <summary>
        /// Only builds a name; nothing is read or written. Dates are formatted MM-dd-yyyy. A
        /// FluoroNG cartridge file reads "Cartridge &lt;LongCodedName&gt; &lt;date&gt;.eeprom" and
        /// every other file reads "&lt;type&gt; &lt;DeviceType&gt; &lt;serial&gt;
        /// &lt;date&gt;.eeprom".
        /// </summary>
        public string GetDefaultFileName(EepromArgs args)
        {
            string fileName = null;
            if (mInstr is FluoroNG && args.EepromType == EEPROMTypes.Cartridge)
            {
                Apex.Device.Cartridges.Cartridge selCart = null;
                selCart = (mInstr as FluoroNG).V2Config.GetCartridge(args.CartridgeLevel, args.CartridgePosition);
                if (selCart == null)
                    throw new InvalidOperationException(Nordanix.ResourceReader.Resources.Text.GetText("DeviceFluoroNGError48"));
                fileName = string.Format("{0} {1} {2}.eeprom", args.EepromType.ToString(), selCart.LongCodedName, DateTime.Today.ToString("MM-dd-yyyy"));
            }
            else
            {
                fileName = string.Format("{0} {1} {2} {3}.eeprom", args.EepromType.ToString(), mInstr.Config.DeviceType, mInstr.Config.SerialNr,
                                              DateTime.Today.ToString("MM-dd-yyyy"));
            }
            return fileName;
        }

        /// <summary>
        /// Background-task entry point. It always passes checkIfNeeded true, so units already
        /// logged at the file's version are skipped.
        /// </summary>
        public string UpdateAllEepromUnits(IBackgroundTaskCallback callBack, Object args)
        {
            EepromArgs eArgs = StoreCallbackAndCheckArgs(callBack, args);

            return UpdateAllEepromUnits(eArgs, true);
        }

        /// <summary>
        /// A backup of every EEPROM is made first. Then the file's certificate is checked, and the
        /// instrument, PIC, top cartridges and bottom cartridges are updated in turn. The returned
        /// text names the backup file and each unit actually written, with lines separated by
        /// carriage returns.
        /// </summary>
        public string UpdateAllEepromUnits(EepromArgs args, bool checkIfNeeded)
        {
            StringBuilder retVal = new StringBuilder();
            // Five fixed steps plus two per cartridge on the top and bottom levels, e.g. three top
            // and two bottom cartridges give 5 + 2 * 5 = 15. The code below performs one step each
            // for the backup, the instrument, the PIC and each cartridge.
            int steps = 5;
            if (mInstr is FluoroNG)
                steps += 2 * ((mInstr as FluoroNG).V2Config.GetCartridges(Apex.Device.Cartridges.CartridgeLevel.Top).Length + (mInstr as FluoroNG).V2Config.GetCartridges(Apex.Device.Cartridges.CartridgeLevel.Bottom).Length);
            IShowProgressDialog progressDialog;
            if (args.ProgressDialog != null)
                progressDialog = args.ProgressDialog;
            else
            {
                // When the caller supplies no dialog, a BusyDialog sized to the step count is
                // created here; either way the dialog is disposed in the finally block.
                progressDialog = new BusyDialog(steps, true);
                ((BusyDialog)progressDialog).DisplayText = string.Format("{0}\r\n{1}", Nordanix.ResourceReader.Resources.Text.GetText("UpdatingEEPROM"), Nordanix.ResourceReader.Resources.Text.GetText("PleaseWait"));
                ((BusyDialog)progressDialog).Visible = false;            // (Mantis-0007323) -> I keep showing in a 2nd Monitor
            }

            try
            {
                progressDialog.Show();
                progressDialog.DisplayTextFast = string.Format("{0}\r\n{1}", Nordanix.ResourceReader.Resources.Text.GetText("BackupEEPROM"), Nordanix.ResourceReader.Resources.Text.GetText("PleaseWait"));
                progressDialog.PerformStep();

                retVal = new StringBuilder(Nordanix.ResourceReader.Resources.Text.GetText("EEPROMDataWereSuccessfullyBackuped") + "\r");
                // The backup is written before the update file is validated, so even a rejected
                // file leaves a fresh backup behind. CreateBackup throws if it fails, which aborts
                // the update before anything is written.
                retVal.Append(CreateBackup(progressDialog) + "\r\r");

                if (!CertifiedXML.CheckCerificate(args.FileName))
                {
                    progressDialog.Dispose();
                    throw new InvalidOperationException(Nordanix.ResourceReader.Resources.Text.GetText("TheSelectedFileIsNotValid"));
                }
                retVal.Append(Nordanix.ResourceReader.Resources.Text.GetText("FollowingUnitswereSuccessfullyUpdated") + "\r");
                progressDialog.DisplayTextFast = string.Format("{0}\r\n{1}", Nordanix.ResourceReader.Resources.Text.GetText("UpdateInstrumentEEPROM"), Nordanix.ResourceReader.Resources.Text.GetText("PleaseWait"));
                progressDialog.PerformStep();

                // Update der Instrument EEPROM Daten
                if (ParseFileAndUpdateEeprom(args.FileName, EEPROMTypes.Device, null, checkIfNeeded, false))
                    retVal.Append(Nordanix.ResourceReader.Resources.Text.GetText("Instrument") + "\r");
                progressDialog.DisplayTextFast = string.Format("{0}\r\n{1}", Nordanix.ResourceReader.Resources.Text.GetText("UpdatePICEEPROM"), Nordanix.ResourceReader.Resources.Text.GetText("PleaseWait"));
                progressDialog.PerformStep();
                if (ParseFileAndUpdateEeprom(args.FileName, EEPROMTypes.Pic, null, checkIfNeeded, false))
                    retVal.Append(Nordanix.ResourceReader.Resources.Text.GetText("PIC") + "\r");


                // Each cartridge gets its own ParseFileAndUpdateEeprom call, so every cartridge is
                // matched, skipped or logged separately.
                if (mInstr is FluoroNG)
                {
                    foreach (var cart in (mInstr as FluoroNG).V2Config.GetCartridges(Apex.Device.Cartridges.CartridgeLevel.Top))
                    {
                        progressDialog.DisplayTextFast = string.Format("{0} {1}.\r\n{2}", Nordanix.ResourceReader.Resources.Text.GetText("UpdateCartridge"), cart.Name, Nordanix.ResourceReader.Resources.Text.GetText("PleaseWait"));
                        progressDialog.PerformStep();
                        if (ParseFileAndUpdateEeprom(args.FileName, EEPROMTypes.Cartridge, cart, checkIfNeeded, false))
                            retVal.AppendFormat("{0} {1}\r", Nordanix.ResourceReader.Resources.Text.GetText("Cartridge"), cart.Name);
                    }
                    foreach (var cart in (mInstr as FluoroNG).V2Config.GetCartridges(Apex.Device.Cartridges.CartridgeLevel.Bottom))
                    {
                        progressDialog.DisplayTextFast = string.Format("{0} {1}.\r\n{2}", Nordanix.ResourceReader.Resources.Text.GetText("UpdateCartridge"), cart.Name, Nordanix.ResourceReader.Resources.Text.GetText("PleaseWait"));
                        progressDialog.PerformStep();
                        if (ParseFileAndUpdateEeprom(args.FileName, EEPROMTypes.Cartridge, cart, checkIfNeeded, false))
                            retVal.AppendFormat("{0} {1}\r", Nordanix.ResourceReader.Resources.Text.GetText("Cartridge"), cart.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error occured: " + ex.Message);
                // Any failure is traced and rethrown as a plain Exception carrying only the
                // original message, so callers see neither the original exception type nor its
                // stack trace.
                throw new Exception(ex.Message);
            }
            finally
            {
                progressDialog.Dispose();
            }
            return retVal.ToString();
        }

        /// <summary>
        /// Runs the same matching as UpdateAllEepromUnits with checkIfNeeded and checkIt set, so
        /// nothing is written or logged. Unlike the update, it does not check the certificate. It
        /// returns true at the first unit, in the order instrument, PIC, top cartridges, bottom
        /// cartridges, that has an applicable row not yet logged at that version. A missing file
        /// gives false instead of an exception.
        /// </summary>
        public bool EepromUpdateIsNeeded(EepromArgs args)
        {
            if (!File.Exists(args.FileName))
            {
                return false;
            }
            if (ParseFileAndUpdateEeprom(args.FileName, EEPROMTypes.Device, null, true, true))
                return true;
            if (ParseFileAndUpdateEeprom(args.FileName, EEPROMTypes.Pic, null, true, true))
                return true;


            if (mInstr is FluoroNG)
            {
                foreach (var cart in (mInstr as FluoroNG).V2Config.GetCartridges(Apex.Device.Cartridges.CartridgeLevel.Top))
                {
                    if (ParseFileAndUpdateEeprom(args.FileName, EEPROMTypes.Cartridge, cart, true, true))
                        return true;
                }
                foreach (var cart in (mInstr as FluoroNG).V2Config.GetCartridges(Apex.Device.Cartridges.CartridgeLevel.Bottom))
                {
                    if (ParseFileAndUpdateEeprom(args.FileName, EEPROMTypes.Cartridge, cart, true, true))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the same unit key as WriteUpdateInfo and asks IsDeviceUpdated whether that key is
        /// already logged at the given version or newer.
        /// </summary>
        private bool NeedsNoEepromUpdate(EEPROMTypes eEpromTypes, Apex.Device.Cartridges.Cartridge cart, int version)
        {
            string devName = String.Format("{0} s/n:{1}", mInstr.Config.DeviceType, mInstr.SerialNr);
            if (eEpromTypes == EEPROMTypes.Pic)
                devName = "PIC " + devName;
            if (eEpromTypes == EEPROMTypes.Cartridge)
                devName = String.Format("Cartridge:{0} s/n:{1}", cart.Alias, cart.SerialNr);
            return IsDeviceUpdated(devName, version);
        }


        /// <summary>
        /// The path ends in a backslash so file names can be appended directly. The directory is
        /// created on each access if absent. Failure is only traced and the path is still returned,
        /// so later reads find no file and writes are traced as errors.
        /// </summary>
        private string GetTemplateDir
        {
            get
            {
                string dir = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Multimode\\Detection Software\\templates\\";
                try
                {
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Cannot create Directory: " + ex.Message);
                }
                return dir;
            }
        }

        /// <summary>
        /// True when any logged row for the key has a DataVersion at least the file's version: with
        /// 3 logged, file versions 2 and 3 give true and version 4 gives false. A missing or
        /// unreadable log gives false, so every unit then counts as needing an update.
        /// </summary>
        private bool IsDeviceUpdated(string devName, int version)
        {
            DSDeviceUpdate ds = ReadUpdateInfoFile();
            try
            {
                foreach (DSDeviceUpdate.UpdatePackageRow row in ds.UpdatePackage.Rows)
                {
                    if (row.DeviceName == devName && row.DataVersion >= version)
                        return true;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error reading UpdateInfo.xml file: " + ex.Message);
            }
            finally
            {
                ds.Dispose();
            }
            return false;
        }


        /// <summary>
        /// One "&lt;unit key&gt;|&lt;version&gt;" string per logged update, in file order and
        /// including repeated keys; empty when no log exists.
        /// </summary>
        public List<string> GetEEPROMVersionInfo
        {
            get
            {
                DSDeviceUpdate ds = ReadUpdateInfoFile();
                List<String> lval = new List<string>();
                try
                {
                    foreach (DSDeviceUpdate.UpdatePackageRow row in ds.UpdatePackage.Rows)
                    {
                        lval.Add(String.Format("{0}|{1}", row.DeviceName, row.DataVersion));
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Error reading UpdateInfo.xml file: " + ex.Message);
                }
                finally
                {
                    ds.Dispose();
                }
                return lval;
            }
        }


        /// <summary>
        /// Creates a backupfile of all EEPROM memory chips.
        /// </summary>
        private string CreateBackup(IShowProgressDialog bsd)
        {
            try
            {
                // The backup folder lies under DirectoryLookup.GetTemplateDir, not under this
                // class's private GetTemplateDir, and is created if missing.
                string storeFolder = DirectoryLookup.GetTemplateDir + "EEPROM Backup\\";
                if (!Directory.Exists(storeFolder))
                {
                    Directory.CreateDirectory(storeFolder);
                }
                return BackupEeprom(storeFolder, bsd);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error backing up EEPROM data: " + ex.Message, "MainDeviceSettingsV2");
                // Any backup failure is rethrown with the localized ErrorEEPROMBackup text
                // prefixed to the original message.
                throw new Exception(string.Format("{0} {1}", Nordanix.ResourceReader.Resources.Text.GetText("ErrorEEPROMBackup"), ex.Message));
            }
        }

        /// <summary>
        /// All EEPROMs go into one dataset, each as its own Eeprom row with its own unit row.
        /// Because rows are matched by type and unit, the backup can later be passed to
        /// RecoverEepromFromFile for any single unit. Cartridges come from the installed lists of
        /// the top and bottom keepers.
        /// </summary>
        private string BackupEeprom(string storeFolder, IShowProgressDialog bsd)
        {
            DSEeprom ds = new DSEeprom();

            bsd.DisplayTextFast = string.Format("{0}\r\n{1}", Nordanix.ResourceReader.Resources.Text.GetText("BackupInstrumentEEPROM"), Nordanix.ResourceReader.Resources.Text.GetText("PleaseWait"));
            StoreEepromToDataset(ds, EEPROMTypes.Device, null);
            bsd.DisplayTextFast = string.Format("{0}\r\n{1}", Nordanix.ResourceReader.Resources.Text.GetText("BackupPICEEPROM"), Nordanix.ResourceReader.Resources.Text.GetText("PleaseWait"));
            StoreEepromToDataset(ds, EEPROMTypes.Pic, null);

            if (mInstr is FluoroNG)
            {
                foreach (Apex.Device.Cartridges.Cartridge cart in (mInstr as FluoroNG).V2Config.TopKeeper.Installed)
                {
                    bsd.DisplayTextFast = string.Format("{0} {1}\r\n{2}", Nordanix.ResourceReader.Resources.Text.GetText("BackupCartridgeEEPROM"), cart.Name, Nordanix.ResourceReader.Resources.Text.GetText("PleaseWait"));
                    StoreEepromToDataset(ds, EEPROMTypes.Cartridge, cart);
                }
                foreach (Apex.Device.Cartridges.Cartridge cart in (mInstr as FluoroNG).V2Config.BottomKeeper.Installed)
                {
                    bsd.DisplayTextFast = string.Format("{0} {1}\r\n{2}", Nordanix.ResourceReader.Resources.Text.GetText("BackupCartridgeEEPROM"), cart.Name, Nordanix.ResourceReader.Resources.Text.GetText("PleaseWait"));
                    StoreEepromToDataset(ds, EEPROMTypes.Cartridge, cart);
                }
            }

            // The time uses the 12-hour hh specifier, giving names like "Backup <name> <serial>
            // MM-dd-yyyy_hh_mm.eeprom". The file is certified after writing, like single saves.
            string fileName = string.Format("{3}\\Backup {0} {1} {2}.eeprom", mInstr.Name, mInstr.Config.SerialNr, DateTime.Now.ToString("MM-dd-yyyy_hh_mm"), storeFolder);
            ds.WriteXml(fileName);
            CertifiedXML.Certify(fileName);
            return fileName;
        }

        /// <summary>
        /// For FluoroNG instruments, resolves the cartridge at the given level and position and
        /// fails only when the cartridge EEPROM itself was requested; then reads into a new
        /// dataset.
        /// </summary>
        private DSEeprom StoreEepromToDataset(EEPROMTypes eeprType, Apex.Device.Cartridges.CartridgeLevel cartLevel, int cartPos)
        {
            Apex.Device.Cartridges.Cartridge selCart = null;
            if (mInstr is FluoroNG)
            {
                selCart = (mInstr as FluoroNG).V2Config.GetCartridge(cartLevel, cartPos);
                if (eeprType == EEPROMTypes.Cartridge)
                {
                    if (selCart == null)
                        throw new InvalidOperationException(Nordanix.ResourceReader.Resources.Text.GetText("DeviceFluoroNGError48"));
                }
            }
            DSEeprom ds = new DSEeprom();
            StoreEepromToDataset(ds, eeprType, selCart);
            return ds;
        }

        /// <summary>
        /// Appends one Eeprom row with one unit row and one value row per byte read. The unit row
        /// records exactly the fields IsEepromRowApplicable checks, so the saved data later applies
        /// only to a unit with the same type and serial number and, for cartridges, the same
        /// version.
        /// </summary>
        private void StoreEepromToDataset(DSEeprom ds, EEPROMTypes eeprType, Apex.Device.Cartridges.Cartridge selCart)
        {
            // The unit number is 0 when there is no cartridge. Only as many bytes as
            // ReadWholeEeprom returns are stored, so pages from the first virgin page on are
            // absent from the file.
            int[] values = ReadWholeEeprom(eeprType, selCart == null ? 0 : V2Config.GetCartridgeUniquePosition(selCart));
            DSEeprom.EepromRow r = ds.Eeprom.AddEepromRow((int)eeprType, System.DateTime.Now, true, 0);
            if (eeprType == EEPROMTypes.Device || eeprType == EEPROMTypes.Pic)
                ds.Unit.AddUnitRow(r, (int)mInstr.Config.DeviceType, 0, mInstr.Config.SerialNr);
            else if (eeprType == EEPROMTypes.Cartridge)
                ds.Unit.AddUnitRow(r, (int)selCart.Type, selCart.Version, selCart.SerialNr);
            for (int i = 0; i < values.Length; i++)
                ds.EepromValue.AddEepromValueRow(r, i, values[i]);
            // AcceptChanges marks the new rows unchanged before the dataset is written out.
            ds.AcceptChanges();
        }

        /// <summary>
        /// Handles values.Count / 256 pages of 256 bytes, e.g. 8192 entries give 32 pages and 256
        /// give one; a remainder below a full page is ignored. All pages are read first, so
        /// dependency and unchanged-byte checks compare against the chip's contents before any
        /// write.
        /// </summary>
        private void WriteWholeEeprom(EEPROMTypes eeprom, int unit, List<EepromToWriteClass> values)
        {
            List<int> curVals = new List<int>();
            for(int i = 0; i < values.Count / 256; ++i)
            {
                bool virgin;
                // The virgin flag is ignored here; the page contents are used as returned.
                curVals.AddRange(mEepromReaderWriter.ReadEepromPage(eeprom, unit, i, out virgin));
            }
            for (int i = 0; i < values.Count / 256; i++)
            { // alle werte schreiben
                bool hasvalue = false;
                int posInDest = i * 256;
                // Pages for which EepromUtils reports Empty content are skipped entirely,
                // including their dependency checks.
                PageContent content = EepromUtils.GetPageContent(values, posInDest);
                if (content != PageContent.Empty)
                {
                    int[] linevalues = new int[256];
                    for (int j = 0; j < 256; j++)
                    {
                        int pos = posInDest + j;
                        // A byte with dependencies is decided only by its conditions and is
                        // written even if it already holds that value. A byte without dependencies
                        // is dropped when it equals the current contents. Both paths change the
                        // entries of values in place by setting -1.
                        if (values[pos].Dependencies.Count > 0)
                            values[pos].CheckConditionAndSetValue(curVals);
                        else if (values[pos].Value == curVals[pos])
                            values[pos].Value = -1; // don't write when not needed
                        if (values[pos].Value != -1)
                        {
                            linevalues[j] = values[pos].Value;
                            hasvalue = true;
                        }
                        else
                            linevalues[j] = curVals[pos];
                    }
                    if (hasvalue)
                    {
                        mEepromReaderWriter.WriteEepromPage(eeprom, unit, linevalues, i);
                        // Progress assumes 32 pages, e.g. page 16 reports 50 percent; a
                        // single-page EEPROM reports only 0.
                        NotifyCallback((int)((float)i / 32 * 100));
                    }
                }
            }
        }

        /// <summary>
        /// Stops at the first page the reader flags as virgin, so a blank page ends the image even
        /// if later pages hold data. The DTX reader flags every page after 0 as virgin, which
        /// yields one page.
        /// </summary>
        private int[] ReadWholeEeprom(EEPROMTypes eeprom, int unit)
        {
            List<int> values = new List<int>();
            for (int i = 0; i < 32; i++)
            { // 8192 bytes aufteilen in 256 byte bloecke
                bool virgin;
                int[] eepromPage = mEepromReaderWriter.ReadEepromPage(eeprom, unit, i, out virgin);
                if (virgin)
                {
                    break;
                }
                values.AddRange(eepromPage);
                NotifyCallback((int)((float)i / 32 * 100));
            }
            return values.ToArray();
        }

        /// <summary>
        /// Values above 100 are clamped, and nothing happens without a stored callback. Exceptions
        /// from the callback are traced and swallowed, so progress reporting never aborts a
        /// transfer.
        /// </summary>
        private void NotifyCallback(int percentDone)
        {
            if (percentDone > 100)
                percentDone = 100;
            try
            {
                if (mBckgTaskCallBack != null)
                    mBckgTaskCallBack.ReportProgress(percentDone);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Exception on notifying callback: " + ex.Message);
            }
        }

        /// <summary>
        /// FluoroNG gives 256 for the PIC and 8192 for the instrument and cartridges. Other
        /// instruments give 256 for the instrument and PIC and 0 for cartridges. UpdateEeprom sizes
        /// its image from this, so with 0 every value row address is out of range.
        /// </summary>
        public static int GetEEPROMSize(EEPROMTypes type, Fluoro instr)
        {
            if (instr is FluoroNG)
            {
                if (type == EEPROMTypes.Pic)
                {
                    return SmallEEPROMSize;
                }
                return LargeEEPROMSize;
            }
            if (type == EEPROMTypes.Cartridge)
            {
                return 0;
            }
            return SmallEEPROMSize;
        }

        /// <summary>
        /// 16384 only for a cartridge with an extended EEPROM; otherwise, including for null, 8192.
        /// </summary>
        public static int GetEEPROMSize(Apex.Device.Cartridges.Cartridge cart)
        {
            if(cart == null)
            {
                return LargeEEPROMSize;
            }
            if(!cart.HasExtendedEeprom)
            {
                return LargeEEPROMSize;
            }
            return ExtendedLargeEEPROMSize;
        }

    }

    /// <summary>
    /// One condition attached to an EEPROM byte: that byte is written only if the chip cell at
    /// Address, compared with Value by Condition, passes.
    /// </summary>
    internal class EepromDependencies
    {

        internal EepromDependencies(Int32 address, Int32 value, String condition, Int32 eepromValue)
        {
            _address = address;
            _value = value;
            Condition = condition;
            _eepromValue = eepromValue;
        }

        /// <summary>
        /// One of "==", "!=", "&gt;=", "&lt;=", "&lt;" or "&gt;"; null or empty means no condition.
        /// </summary>
        internal String Condition { get; set; }

        private Int32 _address = -1;
        /// <summary>
        /// address in the eeprom of the dependent cell
        /// </summary>
        internal Int32 Address
        {
            get { return _address; }
            set { _address = value; }
        }

        private Int32 _value = -1;
        /// <summary>
        /// value in the dependent cell on that the equal and other tests are based
        /// </summary>
        internal Int32 Value
        {
            get { return _value; }
            set { _value = value; }
        }

        private Int32 _eepromValue = -1;
        /// <summary>
        /// value in the dependent cell on that the equal and other tests are based
        /// </summary>
        internal Int32 EepromValue
        {
            get { return _eepromValue; }
            set { _eepromValue = value; }
        }

        internal bool IsDependencyConditionOk()
        {
            // A dependency without a condition, or with a negative expected value or address,
            // always passes; an unknown operator always fails.
            if (String.IsNullOrEmpty(Condition) || Value < 0 || Address < 0)
                return true;
            switch (Condition)
            {
                // The expected Value stands on the left, so ">=" with Value 5 passes when the chip
                // cell holds 5 or less.
                case "==" :
                    return Value == _eepromValue;
                case "!=" :
                    return Value != _eepromValue;
                case ">=" :
                    return Value >= _eepromValue;
                case "<=" :
                    return Value <= _eepromValue;
                case "<" :
                    return Value < _eepromValue;
                case ">" :
                    return Value > _eepromValue;
                default:
                    return false;
            }

        }
    }


    /// <summary>
    /// One byte of the image built by UpdateEeprom; a Value of -1 means the chip byte is left
    /// unchanged.
    /// </summary>
    internal class EepromToWriteClass
    {

        public EepromToWriteClass()
        {
            Value = -1;
            Dependencies = new List<EepromDependencies>();
        }

        internal Int32 Value { get; set; }

        internal List<EepromDependencies> Dependencies { get; set; }

        /// <summary>
        /// Every dependency must pass. A null list, an address beyond the current values, or any
        /// failing condition sets Value to -1, and later passing dependencies do not undo it.
        /// Example: rules "address 10 == 1" and "address 20 != 0" with current bytes 1 and 0, so
        /// the second fails and Value becomes -1. Without dependencies, Value is left unchanged.
        /// </summary>
        internal void CheckConditionAndSetValue(List<Int32> eepromValues)
        {
            if (eepromValues == null)
            {
                Value = -1;
                return;
            }

            if (Dependencies.Count == 0)
                return;
            else
            {
                foreach (EepromDependencies dependency in Dependencies)
                {
                    if (eepromValues.Count > dependency.Address)
                    {
                        // The current value is stored in the dependency itself, which is what
                        // IsDependencyConditionOk compares against.
                        dependency.EepromValue = eepromValues[dependency.Address];
                        if (!dependency.IsDependencyConditionOk())
                        {
                            Value = -1;
                        }
                    }
                    else
                    {
                        Value = -1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Carries the target unit and file for one EEPROM operation. File-name constructors leave the
    /// type at Device and the cartridge level and position at their defaults. Type constructors set
    /// no progress dialog, and the three-argument one uses an empty file name.
    /// </summary>
    public class EepromArgs
    {
        EEPROMTypes type = EEPROMTypes.Device;
        Apex.Device.Cartridges.CartridgeLevel cartLevel;
        int cartPos;
        private string fileName;
        private IShowProgressDialog mProgressDialog;

        public EepromArgs(string fileName) : this(fileName, null)
        {

        }

        public EepromArgs (string fileName, IShowProgressDialog progressDialog)
        {
            this.fileName = fileName;
            mProgressDialog = progressDialog;
        }

        public EepromArgs(EEPROMTypes eeprType, Apex.Device.Cartridges.CartridgeLevel cartLevel, int cartPos)
            : this (eeprType, cartLevel, cartPos, string.Empty)
        {
        }

        public EepromArgs(EEPROMTypes eeprType, Apex.Device.Cartridges.CartridgeLevel cartLevel, int cartPos, string fileName) {
            type = eeprType;
            this.cartLevel = cartLevel;
            this.cartPos = cartPos;
            this.fileName = fileName;
        }

        public EEPROMTypes EepromType
        {
            get { return type; }
        }
        public Apex.Device.Cartridges.CartridgeLevel CartridgeLevel
        {
            get { return cartLevel; }
        }
        public int CartridgePosition
        {
            get { return cartPos; }
        }

        public string FileName
        {
            get { return fileName; }
        }

        /// <summary>
        /// When null, UpdateAllEepromUnits creates its own BusyDialog.
        /// </summary>
        public IShowProgressDialog ProgressDialog
        {
            get { return mProgressDialog; }
        }
    }


    /// <summary>
    /// Reader/writer for non-FluoroNG instruments. The EEPROM is a single page and the unit number
    /// is ignored. Only the instrument and PIC EEPROMs are supported; any other type throws
    /// InvalidOperationException.
    /// </summary>
    internal class DtxEepromReaderWriter : IEepromReaderWriter
    {
        private readonly IDirectCommunication mDirectCommunication;

        internal DtxEepromReaderWriter(IDirectCommunication communication)
        {
            mDirectCommunication = communication;
        }

        public void WriteEepromPage(EEPROMTypes eeprom, int unit, int[] values, int page)
        {
            // Writing any page after 0 throws.
            if (page > 0)
            {
                throw new InvalidOperationException();
            }
            string prefix;
            switch (eeprom)
            {
                case EEPROMTypes.Device:
                    prefix = "EEWRA ";
                    break;
                case EEPROMTypes.Pic:
                    prefix = "PEEWRA ";
                    break;
                default:
                    throw new InvalidOperationException();
            }
            // The whole page goes out as one command: the prefix followed by the values as
            // formatted by EepromUtils.GetStringFromArray.
            mDirectCommunication.SendSimpleCmd(prefix + EepromUtils.GetStringFromArray(values), 10, 20);
        }

        public int[] ReadEepromPage(EEPROMTypes eeprom, int unit, int page, out bool virgin)
        {
            // Pages after 0 are reported virgin and empty, which makes ReadWholeEeprom stop after
            // the first page.
            if (page > 0)
            {
                virgin = true;
                return new int[0];
            }
            string cmdPart;
            switch (eeprom)
            {
                case EEPROMTypes.Device:
                    cmdPart = "EEREA";
                    break;
                case EEPROMTypes.Pic:
                    cmdPart = "PEEREA";
                    break;
                default:
                    throw new InvalidOperationException();
            }
            // The page values and the virgin flag both come from EepromUtils.GetArrayFromResponse
            // parsing the reply.
            return EepromUtils.GetArrayFromResponse(mDirectCommunication.SendSimpleCmd(cmdPart, 10, 20), out virgin);
        }
    }
}
