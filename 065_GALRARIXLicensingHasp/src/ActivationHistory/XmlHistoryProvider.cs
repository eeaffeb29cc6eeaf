/*
 * Records which product keys were activated and which entitlements each brought, as an XML
 * document read and written through an IHistoryFileIo. Each of the three key methods holds a lock
 * on one object. Each calls ReadAllKeys, which reuses a cached parse unless the file IO reports a
 * change, and AddNewKey and RemoveEntitlements then write the whole list back with SaveAllKeys,
 * which also refreshes the cache. GetActivatedKeys merges recorded keys with the entitlements the
 * server currently reports. It marks known recorded ones that are gone as not found and groups
 * unrecorded server entitlements under an unidentified category. When no history file exists, the
 * first file is seeded from the name read from the HASP secure store.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Licensing.Hasp.Properties;
using GALRARIX.Licensing.Hasp.Utilities;
using GALRARIX.Licensing.Hasp.Utilities.EntitlementTypes;

namespace GALRARIX.Licensing.Hasp.ActivationHistory
{
    /// <summary>
    /// XML history provider that keeps track of activated or registered license keys
    /// This shares an XML document with other user's license keys, so file locking 
    /// IO operations are re-used from this class.
    /// </summary>
    internal class XmlHistoryProvider : IKeyHistory
    {
        #region Fields

        /// <summary>
        /// Supplies the raw history text and the change check that decides whether ReadAllKeys
        /// reuses its cached parse.
        /// </summary>
        private readonly IHistoryFileIo                 _filIo;
        /// <summary>
        /// Identifications the application knows; ProcessFileContent reports a recorded entitlement
        /// as not found only when its identification is in this set.
        /// </summary>
        private readonly IEnumerable<EntitlementIdentification> _entitlementIdentifications;
        private readonly ISoftwareLog                   _logger;

        /// <summary>
        /// The history file contents are performance cached in order to reduce the
        /// number of file system access we need to check the exists and access time.  
        /// Using a list, it at least makes this datastructure re-usable through this class.
        ///
        /// Note: This is initialized to <see langword="null" /> as a distinguishable 
        ///       indicator that there is no cache data yet.
        /// </summary>
        private IEnumerable<IHaspEntitlementSource> _historyFileContent;

        /// <summary>
        /// Protects access to internal fields
        /// </summary>
        private readonly object _key;
        /// <summary>
        /// Used by GetSecureStore to clean the secure-store text before it can become an XML
        /// attribute value.
        /// </summary>
        private readonly XmlUtilities _xmlUtilities;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// XmlHistoryProvider constructor
        /// </summary>
        /// <param name="filIo"> File IO manipulation facade </param>
        /// <param name="entitlementIdentifications">Totality of all entitlements this application cares about knowing the entitlements that are applied</param>
        /// <param name="logger">Software diagnostic logger</param>
        public XmlHistoryProvider(IHistoryFileIo filIo, IEnumerable<EntitlementIdentification> entitlementIdentifications, ISoftwareLog logger = null)
        {
            _key                        = new object();
            _entitlementIdentifications = entitlementIdentifications;
            _logger                     = logger;

            // Default wrapper for secure-store reads; the public setter lets it be replaced after
            // construction.
            StaticHaspWrapper           = new StaticHaspWrapper();
            _filIo                      = filIo;
            // A null logger is replaced with NullLogger, overwriting the earlier assignment, so
            // later logging calls never see null.
            _logger                     = logger ?? new NullLogger();
            _xmlUtilities               = new XmlUtilities();
        }

        /// <summary>
        /// Returns all activated or registered license keys
        /// </summary>
        /// <param name="allServerNonRemoteEntitlements">
        /// All known local HASP server entitlements that have not been detected as remote (are local)
        /// Necessary for use to save the most recent information about entitlements
        /// </param>
        /// <returns>All activated license keys</returns>
        public IEnumerable<IHaspEntitlementSource> GetActivatedKeys(IEnumerable<IEntitlement> allServerNonRemoteEntitlements)
        {
            // The lock spans the whole read-modify-write, so calls on this instance cannot
            // interleave their reads and saves.
            lock (_key)
            {
                var result = new List<IHaspEntitlementSource>();
                if (_filIo.FileExists())
                {
                    // With a file present, the merged view is returned but not written back, so
                    // the file keeps its recorded entitlements unchanged.
                    result.AddRange(ProcessFileContent(ReadAllKeys().ToList(), allServerNonRemoteEntitlements));
                }
                else
                {
                    // With no file yet, every current server entitlement is attributed to the
                    // secure-store name. An empty name puts them under the unidentified category
                    // instead, flagged by the last argument.
                    var secureStore = GetSecureStore();
                    result.Add(string.IsNullOrEmpty(secureStore) 
                                   ? new EntitlementSource(Resources.HistoryProvider_GetActivatedKeys_UnidentifiedCategory, null, allServerNonRemoteEntitlements, true)
                                   : (IHaspEntitlementSource)new EntitlementSource(secureStore, null, allServerNonRemoteEntitlements));

                    // Creating the file makes later calls take the branch above; an unidentified
                    // seed is filtered out by SaveAllKeys, leaving an empty Keys element.
                    SaveAllKeys(result);
                    return result;
                }

                return result;
            }
        }

        /// <summary>
        /// Add new license key to activated or registered license keys
        /// </summary>
        /// <param name="productKey">Product key code to add</param>
        /// <param name="newEntitlements">Any entitlements that were added atomically</param>
        /// <returns>All activated license keys including the keys passed</returns>
        public IEnumerable<IHaspEntitlementSource> AddNewKey(string productKey, IEnumerable<IEntitlement> newEntitlements)
        {
            lock (_key)
            {
                var allKeys = ReadAllKeys().ToList();
                // Stamped with local time. There is no check for an existing entry with the same
                // product key, so repeating a key adds a second Key element.
                allKeys.Add(new EntitlementSource(productKey, DateTime.Now, newEntitlements));
                SaveAllKeys(allKeys);
                return allKeys;
            }
        }

        /// <summary>
        /// Deleting entitlements from history.  This will delete all record history of the 
        /// entitlements passed into the method.
        /// </summary>
        /// <param name="entitlements">Entitlements to remove from the datasource</param>
        /// <returns>Entitlements sources without the removed entitlements</returns>
        public IEnumerable<IHaspEntitlementSource> RemoveEntitlements(IEnumerable<IEntitlement> entitlements)
        {
            lock (_key)
            {
                var existingKeysWithSome       = ReadAllKeys().ToList();
                // Rebuilds each source without the passed entitlements, compared by the
                // entitlements' own equality, keeping its name, date and unidentified flag.
                var existingKeysWithoutRemoved = existingKeysWithSome.Select(existingKey => new
                {
                    existingKey,
                    notRemoved = existingKey.GetEntitlements().Where(entitlement => !entitlements.Contains(entitlement)) 
                }).Select(e => new EntitlementSource(e.existingKey.GetSourceName(), e.existingKey.GetActivatedDate(), e.notRemoved, e.existingKey.IsUnidentifiedSource));
                // Sources left with no entitlements are dropped, and ToList runs the deferred
                // selection once, so the saved and returned lists hold the same objects.
                var nonEmptyKeys               = existingKeysWithoutRemoved.Where(key => key.GetEntitlements().Any()).ToList();
                SaveAllKeys(nonEmptyKeys);
                return nonEmptyKeys;
            }
        }

        /// <summary>
        /// Static wrapper 
        /// </summary>
        /// <remarks>Created for unit test purposes</remarks>
        public IStaticHaspWrapper StaticHaspWrapper { get; set; }

        #endregion Methods

        #region PrivateMethods
        private string GetSecureStore()
        {
            string secreStore;
            // Validate is applied to the read's return value before the out string is used.
            StaticHaspWrapper.ReadFromSecureFile(out secreStore).Validate();
            // The string becomes an attribute value in SaveAllKeys, and characters XML does not
            // allow would make writing the document fail, so they are cleaned first.
            string xmlSafeString = _xmlUtilities.CleanInvalidXmlChars(secreStore);

            // Logs only when cleaning changed the text, dumping both versions character by
            // character.
            if (xmlSafeString != secreStore)
            {
                _logger.Warning(
                    string.Format(
                        "[XmlHistoryProvider] Reading secure store detected and corrected invalid characters.  Before \"{0}\", after \"{1}\".\r\nBefore backbuffer \r\n{2}\r\nAfter backbuffer {3}",
                        secreStore,
                        xmlSafeString,
                        OutputString(secreStore),
                        OutputString(xmlSafeString)));
            }

            return xmlSafeString;
        }

        private static string OutputString(string str)
        {
            var result = new StringBuilder();
            // Doubled braces are literal, so "ab" gives the header {char[2]} and then lines [0]:
            // 0x61 'a' and [1]: 0x62 'b'; codes are unpadded lowercase hex, so a line feed shows
            // as 0xa.
            result.AppendLine(string.Format("{{char[{0}]}}", str.Length));
            char[] chars = str.ToCharArray();
            for(int i = 0; i < chars.Length; i++)
            {
                result.AppendLine(string.Format("   [{0}]: {1} '{2}'", i, "0x" + ((int)chars[i]).ToString("x"), chars[i]));
            }

            return result.ToString();
        }

        private void SaveAllKeys(IEnumerable<IHaspEntitlementSource> keys)
        {
            // Materializes the keys once unless they are already a list, since they are enumerated
            // for filtering and also stored as the cache.
            var keyCollection    = keys as IList<IHaspEntitlementSource> ?? keys.ToList();
            var doc                      = new XDocument();
            var root                     = new XElement("ActivationHistory");
            var version                  = new XAttribute("Version", 0);
            // Unidentified sources are never written; GetActivatedKeys rebuilds that group from
            // server entitlements on each call.
            var namedKeys                = keyCollection.Where(key => !key.IsUnidentifiedSource);
            var keysElement              = new XElement("Keys", namedKeys.Select(k =>
            {
                var key                          = new XAttribute("value", k.GetSourceName());
                // Dates use the invariant culture, and a missing date is the literal "null"; these
                // are the two forms ReadAndParseHistoryFile parses back.
                var activated                    = new XAttribute("activated", k.GetActivatedDate().HasValue
                                                                                   ? k.GetActivatedDate().Value.ToString(
                                                                                       CultureInfo.InvariantCulture)
                                                                                   : "null");
                var entitlementsCollectionElement = new XElement("Entitlements", k.GetEntitlements().Select(f =>
                {
                    // id and pid are read back as int, and name and type as string, so these four
                    // attributes fix the entitlement format in the file.
                    var id   = new XAttribute("id", f.GetIdentification().Id);
                    var name = new XAttribute("name", f.GetIdentification().Name);
                    var pid  = new XAttribute("pid", f.GetProductId());
                    var type = new XAttribute("type", f.GetLicenseType());

                    return new XElement("Entitlement", id, name, pid, type);
                }));
                return new XElement("Key", key, activated, entitlementsCollectionElement);
            }));

            root.Add(version);
            root.Add(keysElement);
            doc.Add(root);

            // The cache gets the full list, including unidentified sources absent from the file.
            // It is set before SaveFile runs, so it holds this list even if the save throws.
            _historyFileContent = keyCollection;
            _filIo.SaveFile(doc.ToString());
        }

        private IEnumerable<IHaspEntitlementSource> ReadAllKeys()
        {
            // The first call after construction parses the file to fill the cache.
            if(_historyFileContent == null)
            {
                _historyFileContent = ReadAndParseHistoryFile();
            }

            // Re-parses whenever the file IO reports a change, for example a write made outside
            // this instance; the check runs even right after the first parse.
            if(_filIo.HasFileChanged())
            {
                _historyFileContent = ReadAndParseHistoryFile();
            }

            return _historyFileContent;
        }

        private IEnumerable<IHaspEntitlementSource> ReadAndParseHistoryFile()
        {
            string xmlContent = _filIo.GetHistoryFileContent();

            // Empty text is treated as an empty history rather than an error.
            if(string.IsNullOrEmpty(xmlContent))
            {
                return new List<IHaspEntitlementSource>();
            }

            try
            {
                // Text that is not well-formed XML throws XmlException here and is handled below.
                var doc     = XDocument.Parse(xmlContent);
                // The query is deferred: each enumeration converts the attributes again and builds
                // new objects. Keys without an Entitlements element are skipped, and no
                // unidentified flag is read, since only named keys are written.
                var entitlementsCollection =
                    from key in doc.Root.Element("Keys").Elements("Key")
                    let activated = (string)key.Attribute("activated")
                    let activatedObj = activated == "null" ? (DateTime?) null : DateTime.Parse(activated, CultureInfo.InvariantCulture)
                    let entitlementsInner = key.Element("Entitlements")
                    where entitlementsInner != null
                    let entitlementsList = from f in entitlementsInner.Elements("Entitlement")
                                     let id = (int)f.Attribute("id")
                                     let name = (string)f.Attribute("name")
                                     let pid = (int)f.Attribute("pid")
                                     let type = (string)f.Attribute("type")
                                     select new Entitlement(id, name) { ProductId = pid, LicenseType = type } as IEntitlement
                    select new EntitlementSource((string) key.Attribute("value"),
                                                 activatedObj, 
                                                 entitlementsList);
                return entitlementsCollection;
            }
            catch(XmlException e)
            {
                // A malformed file is logged and read as empty history, so a following AddNewKey
                // or RemoveEntitlements save replaces it with only the new content.
                _logger.Error("[Licensing-XmlHistoryProvider] Reading and parsing of the xml licensing history file error occured", e);
                return new List<IHaspEntitlementSource>();
            }
        }

        /// <summary>
        /// Example: file key K1 records A and B, the server reports A and C, and the application
        /// knows A and B. K1 comes out with the server's A plus a not-found copy of B, and C lands
        /// in the unidentified group.
        /// </summary>
        private IEnumerable<IHaspEntitlementSource> ProcessFileContent(List<IHaspEntitlementSource> fileEntitlements, IEnumerable<IEntitlement> serverEntitlements)
        {
            var result            = new List<IHaspEntitlementSource>();
            var localEntitlements = fileEntitlements;
            foreach (var item in localEntitlements)
            {
                // Maps each recorded entitlement to the equal server instance, so kept entries
                // carry the server's current data; those with no server match drop out here.
                var itemSourceEnumerable = item.GetEntitlements().Select(entitlement => serverEntitlements.FirstOrDefault(f => f.Equals(entitlement))).Where(entitlement => entitlement != null);
                var itemSourceList       = itemSourceEnumerable.ToList();
                // Recorded entitlements whose identification the application knows; others are
                // silently dropped when absent from the server.
                var unchangedEntitlements             = item.GetEntitlements().Where(entitlement => _entitlementIdentifications.Contains(entitlement.GetIdentification()));

                // Known entitlements missing from the server are copied with
                // EntitlementNotFoundType, so they still appear under their key.
                var notFoundEnumerable = unchangedEntitlements.Except(itemSourceList)
                                                              .Select(f => new Entitlement(f.GetIdentification().Id, f.GetIdentification().Name)
                                                                           {
                                                                               ProductId     = f.GetProductId(), 
                                                                               LicenseType   = f.GetLicenseType(),
                                                                               Type          = new EntitlementNotFoundType()
                                                                           });

                itemSourceList.AddRange(notFoundEnumerable);

                // A key left with nothing, either on the server or known to the application, is
                // omitted.
                if (itemSourceList.Any())
                {
                    result.Add(new EntitlementSource(item.GetSourceName(), item.GetActivatedDate(), itemSourceList));
                }
            }

            //include any entitlements without the license key
            var nonKeyEntitlements = serverEntitlements.Except(from key in result
                                                               from f in key.GetEntitlements()
                                                               select f).ToList();

            // Server entitlements not attributed to any recorded key form one unidentified source,
            // added only when at least one exists.
            if (nonKeyEntitlements.Any())
            {
                result.Add(new EntitlementSource(Resources.HistoryProvider_GetActivatedKeys_UnidentifiedCategory, null, nonKeyEntitlements.ToList(), true));
            }

            return result;
        }
        #endregion PrivateMethods
    }
}
