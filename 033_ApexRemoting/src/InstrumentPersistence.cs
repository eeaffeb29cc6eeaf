namespace Apex.Remoting
{
    #region usings

    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Runtime.Remoting;
    using System.Timers;
    using System.Xml;

    #endregion usings

    /// <summary>
    /// Sorts files newest-access first by reversing the comparison order.
    /// </summary>
    internal class CompareFileByDate : System.Collections.IComparer
    {
        int System.Collections.IComparer.Compare( object a, object b )
        {
            DateTime dt1 = ((System.IO.FileInfo)a).LastAccessTime;
            DateTime dt2 = ((System.IO.FileInfo)b).LastAccessTime;
            return(DateTime.Compare(dt2, dt1));
        }
    }

    /// <remarks>Static methods used to save/load instrument settings stored in template folder (multilingual)</remarks>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1649:FileHeaderFileNameDocumentationMustMatchFileName", Justification = "Reviewed. Suppression is OK here.")]
    public class InstrumentPersistence
    {
        /// <summary>
        /// Load a pxi-file saved with the file-save dialog in the instrument control
        /// </summary>
        /// <param name="name">Name of the instrument (the dll name)</param>
        /// <param name="serialNr">Unique instrument identification</param>
        /// <returns></returns>
        public static System.IO.MemoryStream LoadInstrument(string name, string serialNr)
        {
            string guid;
            return LoadInstrument(name, serialNr, out guid);
        }

        /// <summary>
        /// Load a pxi - file saved with the file - save dialog in the instrument control
        /// </summary>
        /// <param name="name">Name of the instrument (the dll name)</param>
        /// <param name="serialNr">Unique instrument identification</param>
        /// <param name="guid"> if a "*_INSTR.bin" file is found the guid is from that file (a new one is generated if the file has none), otherwise null.</param>
        /// <returns>The settings as a memorystream otherwise null</returns>
        private static System.IO.MemoryStream LoadInstrument(string name, string serialNr, out string guid)
        {
            guid = null;

            var loadInstrumentSettings = GetStoredInstrumentsHlp(serialNr, name, false);

            if (loadInstrumentSettings.Instruments.Rows.Count < 1)
                return null;

            DSInstruments.InstrumentsRow rw = (DSInstruments.InstrumentsRow)loadInstrumentSettings.Instruments.Rows[0];
            guid = rw.IsGUIDNull() ? Guid.NewGuid().ToString() : rw.GUID;

            // Settings shorter than 2 bytes are treated as absent; SaveInstrument writes a single
            // zero byte when it has no stream.
            if (rw.IsSettingsNull() ||
                rw.Settings.Length < 2)
                return null;

            return new MemoryStream(rw.Settings);
        }

        public static DSInstruments GetAllStoredInstruments()
        {
            return GetStoredInstrumentsHlp(string.Empty, string.Empty, true);
        }

        /// <summary>
        /// Collect all stored instruments to a table
        /// </summary>
        /// <param name="serialNr">Unique instrument identification</param>
        /// <param name="name">Name of the instrument (the dll name)</param>
        /// <param name="loadAll">True if to collect all found instruments otherwise just the instrument that has specified name and serial number</param>
        /// <returns>The collected instruments in a table</returns>
        private static DSInstruments GetStoredInstrumentsHlp(String serialNr, String name, bool loadAll)
        {
            var settings = new DSInstruments();

            try
            {
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(Nordanix.ResourceReader.DirectoryLookup.GetTemplateDir);

                System.IO.FileInfo[] binSettingsFiles = di.GetFiles("*_Instr.bin", System.IO.SearchOption.TopDirectoryOnly);
                // Sorting by access time makes the most recently used match appear first, which is
                // the one LoadInstrument picks.
                System.Array.Sort(binSettingsFiles, new CompareFileByDate());

                foreach (System.IO.FileInfo file in binSettingsFiles)
                {
                    try
                    {
                        DSInstruments loadInstrumentSettings = new DSInstruments();
                        // Settings files are parsed with DTD processing prohibited and no
                        // resolver, so external entities are not loaded.
                        var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                        using (XmlReader reader = XmlReader.Create(file.FullName, readerSettings))
                            loadInstrumentSettings.ReadXml(reader);
                        if (loadInstrumentSettings.Instruments.Rows.Count == 0)
                            continue;

                        // Name and serial must both match exactly unless loadAll is set; an empty
                        // serial and name match nothing in practice.
                        if (((serialNr == ((DSInstruments.InstrumentsRow)loadInstrumentSettings.Instruments.Rows[0]).Serial) &&
                             (name == ((DSInstruments.InstrumentsRow)loadInstrumentSettings.Instruments.Rows[0]).Name)) || loadAll)
                        {
                            // Tänk på, följande fält används (namn, driver, serial, guid) i listan för att identifiera en instrument maskin
                            DSInstruments.InstrumentsRow row = (DSInstruments.InstrumentsRow)loadInstrumentSettings.Tables[0].Rows[0];

                            settings.Instruments.AddInstrumentsRow(row.Alias, row.Name, row.Serial, row.IsGUIDNull() ? Guid.NewGuid().ToString() : row.GUID, row.Settings, row.IsPreviewTextNull() ? null : row.PreviewText);
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine("LoadInstruments e1: " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("LoadInstruments: " + ex.Message);
            }
            return settings;
        }

        /// <summary>
        /// This function asks the instrument to serialize itself and all its settings and store it in the template directory.
        /// Instruments can restart automatically at start-up using this saved file. Name syntax: <alias><serialNr>_Instr.bin
        /// Additionally it saves serialnr, GUID and name is stored in a dataset for easier file enumeration.
        /// </summary>
        /// <param name="dev">The instrument to serialize</param>
        /// <param name="mstream">This type has the instruments serialized data</param>
        /// <param name="prevText">The instrument open dialog preview text</param>
        public static void SaveInstrument(ICommDevice dev, MemoryStream mstream, string prevText)
        {
            if (dev == null) return;
            ((CommDevice)dev).PreviewText = prevText;

            DSInstruments storeinstrument = new DSInstruments();

            // A null stream is stored as one zero byte, which loading then treats as having no
            // settings.
            storeinstrument.Instruments.AddInstrumentsRow(dev.Alias, dev.Type, dev.SerialNr, dev.Guid, ((mstream == null) ? new byte[] { 0x0 } : mstream.ToArray()), prevText);
            try
            {
                // The file name is the alias, a space, and the serial followed by "_Instr.bin",
                // with "n/a" written as "0000", e.g. "Reader 0000_Instr.bin". A save with the same
                // alias and serial overwrites the earlier file.
                storeinstrument.WriteXml(Nordanix.ResourceReader.DirectoryLookup.GetTemplateDir + string.Format("{0} {1}_Instr.bin", dev.Alias, ((dev.SerialNr == "n/a") ? "0000" : dev.SerialNr)));
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("SaveInstrument: " + ex.Message);
            }
            finally
            {
                storeinstrument.Dispose();
            }
            System.Diagnostics.Trace.WriteLine(String.Format("Instrument {0} stored in a file.", dev));
        }

        /// <summary>
        /// Loads and adds the instrument with the previous settings to a commdevicelist.
        /// Use this to add additional settings to the instrument control first time it is shown 
        /// in list view.
        /// </summary>
        /// <param name="list2Add">The commdevices the settings is added to if found</param>
        /// <param name="ic">Instrumentcreator to get a skingroup from</param>
        /// <returns>False if no instrument in list</returns>
        public static bool AddStoredInstrumentsToList(ICommDeviceList list2Add, InstrumentCreator ic)
        {
            DSInstruments dsInst = GetAllStoredInstruments();
            try
            {
                if (dsInst.Instruments.Rows.Count < 1)
                    return false;

                // Instruments with a real serial number are added first, then those with a serial
                // of n/a, so the ones with serials come first in the list.
                foreach (DSInstruments.InstrumentsRow row in dsInst.Instruments.Rows)
                {
                    if (CommDevice.NotAvailable != row.Serial)
                        if (InstrumentIsNotListed(row, list2Add))
                            list2Add.Add(new CommDevice(ic.GetSkinWithName(row.Name),
                                row.Alias,
                                ConnectablePort.NotAvailable,
                                row.Serial,
                                row.GUID,
                                row.IsPreviewTextNull() ? string.Empty : row.PreviewText));
                }

                foreach (DSInstruments.InstrumentsRow row in dsInst.Instruments.Rows)
                {
                    if (CommDevice.NotAvailable == row.Serial)
                        if (InstrumentIsNotListed(row, list2Add))
                            list2Add.Add(new CommDevice(ic.GetSkinWithName(row.Name),
                                row.Alias,
                                row.GUID,
                                row.IsPreviewTextNull() ? string.Empty : row.PreviewText));
                }

                return true;
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.WriteLine("LoadInstruments Error exc: " + exc.Message);
                return false;
            }
        }

        /// <summary>
        /// Checks if an instrument is not listed already.
        /// </summary>
        /// <param name="row">The instrument row</param>
        /// <param name="devices">The list of instruments</param>
        /// <returns>True if the instrument is not is the list already</returns>
        private static bool InstrumentIsNotListed(DSInstruments.InstrumentsRow row, ICommDeviceList devices)
        {
            foreach (ICommDevice device in devices)
            {
                if ((device.Alias == row.Alias) && (device.SerialNr == row.Serial))
                {
                    return false;
                }
            }

            return true;
        }
    }

    // event argument class without event type
    public class ConnBrokenEventArgs : EventArgs
    {
        public string Msg;

        public ConnBrokenEventArgs(string msg)
        {
            Msg = msg;
        }
    }
}
