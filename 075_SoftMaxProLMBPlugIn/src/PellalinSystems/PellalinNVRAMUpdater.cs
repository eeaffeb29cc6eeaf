/*
 * Brings an instrument's NVRAM variables in line with an XML file when the file's version differs
 * from the one the hardware reports. Update reads the file into per-product lists of name/value
 * pairs, compares versions and picks the list for the hardware's product. It then writes that
 * list: lock, set each variable, send an NVRAM write, then unlock. Failures are logged and
 * returned as false instead of thrown; a matching version or an empty list counts as success.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using GALRARIX.CommonComponents.Logging;
using Hw.Communication.MiniMax;
using GALRARIX.Hw.Communication.Fw.Interfaces;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal class PellalinNVRAMUpdater
    {
        private const string ErrorFormat = "Pellalin NVRAM update failed: {0}";

        private readonly MiniMaxHwInfo _miniMaxHwInfo;

        private readonly string _nvramFilePath;
        private readonly ISoftwareLog _logger = LoggerFactory.Logger;
        private readonly IFwCommunication _pellalinComm;

        /// <summary>
        /// Each call builds a fresh updater, so nothing is kept between updates.
        /// </summary>
        internal static bool Update(MiniMaxHwInfo miniMaxHwInfo,
            string nvramFilePath, IFwCommunication pellalinComm)
        {
            var nvramUpdater = new PellalinNVRAMUpdater(miniMaxHwInfo,
                nvramFilePath, pellalinComm);
            return nvramUpdater.Update();
        }

        private PellalinNVRAMUpdater(MiniMaxHwInfo miniMaxHwInfo, string nvramFilePath, IFwCommunication pellalinComm)
        {
            // Null hardware info and a null path are replaced so later member access doesn't start
            // from null; the communication object is kept as given.
            _miniMaxHwInfo = miniMaxHwInfo ?? new MiniMaxHwInfo();
            _nvramFilePath = nvramFilePath ?? "";
            _pellalinComm = pellalinComm;
        }

        private static bool IsNvramUpdateNeeded(MiniMaxHwInfo miniMaxHwInfo, string nvramVersion)
        {
            // A null version means the file was missing or had no Version element; this counts as
            // needing an update, and Update then returns false because the dictionary is empty.
            if (nvramVersion == null)
                return true;

            // Only the hardware side is trimmed: file "1.2" against hardware " 1.2 " needs no
            // update, but file " 1.2" against hardware "1.2" does.
            return !nvramVersion.Equals(miniMaxHwInfo.NvramVersion.Trim());
        }

        private bool Update()
        {
            try
            {
                string version;
                Dictionary<string, List<Tuple<string, string>>> updateItems
                    = GetNvramUpdateParams(out version);
                if (!IsNvramUpdateNeeded(_miniMaxHwInfo, version))
                    return true;

                // Products are matched by exact key; keys from the file were trimmed, but the
                // hardware's product string is used as is.
                if (updateItems.ContainsKey(_miniMaxHwInfo.Product))
                {
                    _logger.Info(string.Format(CultureInfo.CurrentCulture,
                                               "Updating NVRAM with {0}",
                                               _miniMaxHwInfo.Product));
                    List<Tuple<string, string>> nvramList = updateItems[
                        _miniMaxHwInfo.Product];
                    return WriteNVRAM(nvramList);
                }
                _logger.Error(string.Format(CultureInfo.CurrentCulture,
                                            "Unable to find entry in NVRAM " +
                                            "file for \"{0}\".",
                                            _miniMaxHwInfo.Product));
                return false;
            }
            catch (Exception e)
            {
                _logger.Error(string.Format(CultureInfo.CurrentCulture,
                                            ErrorFormat, e.Message));
                return false;
            }
        }

        private bool WriteNVRAM(IEnumerable<Tuple<string, string>> nvramItems)
        {
            if (nvramItems == null)
                throw new ArgumentNullException("nvramItems");
            // Reuses the array if it already is one; otherwise the sequence is copied once so Any
            // and foreach don't enumerate it twice.
            var items = nvramItems as Tuple<string, string>[] ??
                nvramItems.ToArray();
            if (!items.Any())
            {
                _logger.Warning(string.Format(CultureInfo.CurrentCulture,
                                              "No NVRAM variables to update"));
                return true;
            }
            // The lock comes before any variable is set; if locking fails, nothing is sent and no
            // unlock is attempted, since the try block has not been entered.
            IFwTypedResponse<string> resp = MiniMaxCommandFactory.CreateLockCommand(true).Execute(
                _pellalinComm);
            if (resp.IsError)
            {
                _logger.Error(string.Format(CultureInfo.CurrentCulture,
                                            ErrorFormat,
                                            resp.ErrorMessage));
                return false;
            }
            try
            {
                // Stops at the first failed set; the NVRAM write command is then not sent, though
                // the unlock in finally still runs.
                foreach (Tuple<string, string> nvramItem in items)
                {
                    string name = nvramItem.Item1;
                    string value = nvramItem.Item2;
                    resp = MiniMaxCommandFactory.CreateSetVarCommand(name,
                                                                     value).Execute(
                      _pellalinComm);
                    if (resp.IsError)
                    {
                        _logger.Error(string.Format(CultureInfo.CurrentCulture,
                            ErrorFormat, resp.ErrorMessage));
                        return false;
                    }
                }

                // Reached only after every set succeeded.
                resp = MiniMaxCommandFactory.CreateNVRAMWriteCommand().Execute(_pellalinComm);
                if (resp.IsError)
                {
                    _logger.Error(string.Format(CultureInfo.CurrentCulture,
                        ErrorFormat, resp.ErrorMessage));
                    return false;
                }
            }
            finally
            {
                // Runs on every exit from the try block, including early returns and exceptions;
                // an unlock error is logged as a warning and does not change the result.
                resp = MiniMaxCommandFactory.CreateLockCommand(false).Execute(_pellalinComm);
                if (resp.IsError)
                {
                    _logger.Warning(string.Format(CultureInfo.CurrentCulture,
                        "NVRAM update: {0}", resp.ErrorMessage));
                }
            }

            return true;
        }

        /// <summary>
        /// Expects a Version element before the Nvram elements, each Nvram holding a Product
        /// followed by Item elements with a name attribute and a text value. Items with a missing
        /// or blank name or value are skipped, and Nvram blocks without a non-blank Product are
        /// ignored. A repeated product makes Dictionary.Add throw, which Update reports as failure.
        /// </summary>
        private Dictionary<string, List<Tuple<string, string>>> GetNvramUpdateParams(out string version)
        {
            XmlReader reader = null;
            try
            {
                version = null;
                var updateItems = new Dictionary<string, List<Tuple<string, string>>>();

                if (!new FileInfo(_nvramFilePath).Exists)
                {
                    _logger.Error(string.Format(CultureInfo.CurrentCulture,
                                                "NVRAM update file does not exist: {0}",
                                                _nvramFilePath));
                    return updateItems;
                }

                reader = XmlReader.Create(_nvramFilePath);
                if (!reader.ReadToFollowing("Version"))
                {
                    _logger.Error(string.Format(CultureInfo.CurrentCulture,
                                                "Unable to find Version element"));
                    return updateItems;
                }
                // ReadString stops on the end tag, so an Nvram element right after it is still
                // found by the search below.
                version = reader.ReadString();

                while (reader.ReadToFollowing("Nvram"))
                {
                    XmlReader subtreeReader = reader.ReadSubtree();
                    // The subtree reader confines the Product and Item searches to the current
                    // Nvram element, so they can't run into the next product's block.
                    if (subtreeReader.ReadToFollowing("Product"))
                    {
                        string productId = subtreeReader.ReadString();
                        if (productId != null)
                        {
                            productId = productId.Trim();
                            if (productId.Length >= 1)
                            {
                                var nvramList = new List<Tuple<string, string>>();
                                while (subtreeReader.ReadToFollowing("Item"))
                                {
                                    subtreeReader.MoveToFirstAttribute();

                                    string name = subtreeReader.GetAttribute("name");
                                    if (name == null)
                                        continue;

                                    name = name.Trim();
                                    if (name.Length == 0)
                                        continue;

                                    string value = subtreeReader.ReadString();
                                    if (value == null)
                                        continue;

                                    value = value.Trim();
                                    if (value.Length == 0)
                                        continue;

                                    var tuple = Tuple.Create(name, value);
                                    nvramList.Add(tuple);
                                }
                                updateItems.Add(productId, nvramList);
                            }
                        }
                    }
                }

                return updateItems;
            }
            finally
            {
                // Closes the reader on every exit, including the early returns and exceptions.
                if (reader != null)
                    reader.Close();
            }
        }
    }
}
