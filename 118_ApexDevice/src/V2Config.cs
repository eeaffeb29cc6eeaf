/*
 * Holds an instrument's configuration. Init parses the device reply into versions, device type,
 * serial number, feature flags and control flags, then builds cartridges from the same reply.
 * Cartridges sit in a top and a bottom keeper of six slots each. Each recognized cartridge also
 * enters a pool that raises CartridgeAdded. Definitions come from *.cartridge XML files in the
 * skins directory, matched by type and version, or by name and instrument compatibility. After
 * slots change, the ex and em carrier collections are rebuilt from the installed cartridges.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Nordanix.ResourceReader;
using Apex.Device.Cartridges;
using Apex.Device.Communication;
using Apex.Remoting;
using ComPort = Apex.Device.Communication.ComPort;
using ResXManager = Apex.Device.Properties.Resources;

namespace Apex.Device
{
    /// <summary>
    /// Summary description for V2Config.
    /// </summary>
    [Serializable]
    public class V2Config : FluoroConfig, ICartridgeHolder
    {
        #region fields

        /// <summary>
        /// The header ends with a carriage return, so removing it also removes its line break and
        /// the first slot line becomes chunk 0.
        /// </summary>
        private const string CartridgeConfigHeader = "Cartridge: Pos Type Version SerienNr\r";
        /// <summary>
        /// NonSerialized, so a deserialized instance starts with ReadDiagnostic false.
        /// </summary>
        [NonSerialized]
        private bool readDiag;

        /// <summary>
        /// Keeper slots are indexed 0 to 5, while public methods take 1-based slot numbers and
        /// subtract one.
        /// </summary>
        private CartridgeKeeper _topKeeper = new CartridgeKeeper(6, CartridgeLevel.Top);

        private CartridgeKeeper _bottomKeeper = new CartridgeKeeper(6, CartridgeLevel.Bottom);
        protected List<Cartridge> _pool = new List<Cartridge>();

        protected int MaxCartridgePos = 12;

        /// <summary>
        /// Init throws unless the name chunk contains one of these names. Each constructor adds one
        /// entry.
        /// </summary>
        protected IList<string> mRecognizedNames = new List<string>();

        #endregion fields

        #region ctor(s)
        /// <summary>
        ///  Constructs..
        /// </summary>
        /// <param name="instrumentIdentity"></param>
        public V2Config(InstrumentIdentity instrumentIdentity)
            : base(instrumentIdentity, 31, 6u)
        {
            // Only this constructor sets a default feature set; Init later replaces _features with
            // the value in the device reply.
            _features = FluoroFeatures.AbsorbanceVI | FluoroFeatures.FITop | FluoroFeatures.Luminescence | FluoroFeatures.Polarization | FluoroFeatures.FIBottom | FluoroFeatures.AbsorbanceUV | FluoroFeatures.TimeResolved | FluoroFeatures.TempControl | FluoroFeatures.Plate1536;
            mRecognizedNames.Add("Paradigm");
        }
        /// <summary>
        ///  Another constructor..
        /// </summary>
        public V2Config(InstrumentBase ins, ComPort port, InstrumentSkin skin )
            : base(ins, skin, port, 31, 6u)
        {
            mRecognizedNames.Add("Paradigm");
        }
        #endregion ctor(s)

        public override void Init(string config)
        {
            // Expects the name in chunk 1, firmware in 2, device type in 3, serial in 4, features
            // in 5, plate control in 6, and temperature control plus _picver in 7. A shorter reply
            // throws IndexOutOfRangeException. The name check runs first, so an unrecognized
            // device throws before any field changes.
            var chunks = config.Split('\r');
            CheckIfNameIsRecognized(chunks[1]);

            Set_DeviceType(Convert.ToUInt32(chunks[3].Trim()));
            Set_SerialNr(chunks[4].Trim());
            _fwver = chunks[2].Trim();
            // The number starts two characters after the first colon, skipping the colon and one
            // separator. Example: "Features: 42" yields 42.
            int config_features = int.Parse(chunks[5].Substring(chunks[5].IndexOf(":") + 2));
            _features = (FluoroFeatures)config_features;
            OnFeaturesUpdated();
            // Plate control is on unless chunk 6 contains FALSE, and temperature control is on
            // unless chunk 7 contains "not"; both checks are case-sensitive.
            _plateContr = chunks[6].IndexOf("FALSE") == -1;
            _tempContr = chunks[7].IndexOf("not") == -1;

            // If "+ " is absent, IndexOf returns -1 and the substring starts at index 1.
            _picver = chunks[7].Substring(chunks[7].IndexOf("+ ") + 2);
            // Without a cartridge header an empty string is passed, and the existing cartridges
            // are left unchanged.
            InitCartridges(GetCartridgesSubstring(config));

        }

        //for allowing deeper inheritance tweaks
        protected virtual void OnFeaturesUpdated() { }

        protected void CheckIfNameIsRecognized(string nameChunk)
        {
            //we may have several recognized names
            foreach (string name in mRecognizedNames)
            {
                // A substring match, so a recognized name anywhere in the chunk is accepted.
                if (nameChunk.Contains(name)) return;
            }

            throw new ApplicationException("Invalid Device");
        }
        protected string GetCartridgesSubstring(string configString)
        {
            // Returns the reply from the header onward, header included. The search is ordinal.
            int cartridgesStartPos = configString.IndexOf(CartridgeConfigHeader, StringComparison.Ordinal);
            if (cartridgesStartPos != -1)
            {
                return configString.Substring(cartridgesStartPos);                
            }
            return string.Empty;
        }

        /// <summary>
        /// constructs all Cartridges based on the info string like: 
        /// "Cartridge: Pos Type Version SerienNr\r1    0    0       P4016180196400509870\r2    4    3       P4048180196403250132\r3    0    0       P4048180196401014768\r4    0    0       P4016180196400509870\r5    0    0       P4048180196401014768\r6    0    0       P4016180196400509870"
        /// </summary>
        /// <param name="config"></param>
        public virtual void InitCartridges(string config)
        {
            if (string.IsNullOrEmpty(config))
            {
                return;
            }

            string[] chunks = ExtractChunksFromCartridgeConfig(config);
            // The pool is cleared but the keepers are not; each slot line then fills or clears its
            // own slot. The six-line example above processes six slots, and lines beyond
            // MaxCartridgePos are ignored.
            _pool.Clear();

            for (int i = 0; i < MaxCartridgePos && chunks.Length > i; i++)
            {
                InitSingleCartridge(chunks[i]);
            }
            RefreshFilterCollections();
        }

        protected static string[] ExtractChunksFromCartridgeConfig(string config)
        {
            // Dropping a leading "+ \r" lets a raw device reply be passed directly. The summary's
            // example then splits into six chunks, the first starting with "1".
            if (config.StartsWith("+ \r"))
            {
                config = config.Substring(3);
            }
            config = config.Replace(CartridgeConfigHeader, "");
            string[] chunks = config.Split('\r');
            return chunks;
        }

        /// <summary>
        /// Both collections are emptied, then refilled with ExFilters and EmFilters of each
        /// installed top cartridge, followed by each installed bottom cartridge.
        /// </summary>
        private void RefreshFilterCollections()
        {
            _availExCarriers.RemoveAll();
            _availEmCarriers.RemoveAll();
            foreach (Cartridge cart in TopKeeper.Installed)
            {
                _availExCarriers.Add(cart.ExFilters);
                _availEmCarriers.Add(cart.EmFilters);
            }
            foreach (Cartridge cart in BottomKeeper.Installed)
            {
                _availExCarriers.Add(cart.ExFilters);
                _availEmCarriers.Add(cart.EmFilters);
            }
        }

        #region Properties..
        public event CartridgeChangedEventHandler CartridgeAdded;

        public CartridgeKeeper TopKeeper
        {
            get { return _topKeeper; }
        }

        public CartridgeKeeper BottomKeeper
        {
            get { return _bottomKeeper; }
        }

        public Cartridge[] CartridgePool
        {
            get
            {
                // Returns a copy, so changing the array does not change the pool.
                Cartridge[] cartridges = _pool.ToArray();
                return cartridges;
            }
        }

        #endregion Properties..

        /// <summary>
        /// Takes the first definition file whose first Cartridge row has the same type, compared as
        /// an int, and the same version. If none matches, a bare Cartridge is built, and level and
        /// slot are used only in that fallback.
        /// </summary>
        public Cartridge CreateCartridge(CartridgeType t, int version, CartridgeLevel cl, int slot)
        {
            Cartridge cart = null;
            FileInfo[] fInfos= GetAllCartridgeDefinitions();
            foreach (FileInfo info in fInfos)
            {
                DSCartridge ds = new DSCartridge();
                ds.ReadXml(info.FullName);
                if ((int)t == ds.Cartridge[0].Type && ds.Cartridge[0].Version == version)
                {
                    cart = new Cartridge(ds);
                    break;
                }
            }
            if (cart == null)
            {
                cart = new Cartridge(t, version, cl, slot);
            }
            return cart;
        }

        #region ICartridgeHolder Members

        public bool ReadDiagnostic
        {
            get { return readDiag; }
            set { readDiag = value; }
        }

        #endregion

        protected void AddCartridgeToPool(Cartridge cart)
        {
            // Presence uses the cartridge's own equality. A new cartridge is appended and raises
            // CartridgeAdded; an equal one is replaced and moved to the end without an event.
            // Example: with pool [A, B] and C equal to A, the result is [B, C].
            if (!_pool.Contains(cart))
            {
                _pool.Add(cart);

                OnCartridgeAdded(cart);
            }
            else // an equal cartridge is already pooled: replace it with the new one
            {
                int nIndex = _pool.IndexOf(cart);
                _pool.RemoveAt(nIndex);
                _pool.Add(cart);
            }
        }

        private void OnCartridgeAdded(Cartridge cart)
        {
            if (CartridgeAdded != null)
            {
                CartridgeAdded(cart);
            }
        }

        /// <summary>
        /// Required for updating here the cartridges info comming from DII engineering parameters 
        /// </summary>
        /// <param name="newPool"></param>
        internal virtual void UpdateCartridgePool(List<Cartridge> newPool)
        {
            // Because the pool is emptied first, every cartridge raises CartridgeAdded except one
            // equal to an earlier entry in newPool, which replaces that entry without an event.
            _pool.Clear();

            foreach (Cartridge cart in newPool)
            {
                AddCartridgeToPool(cart);
            }
        }

        public static FileInfo[] GetAllCartridgeDefinitions()
        {
            // Only files directly in the skins directory are listed.
            DirectoryInfo cartridgesDIr = new DirectoryInfo(DirectoryLookup.GetSkinsDir);
            FileInfo[] fInfos = cartridgesDIr.GetFiles("*.cartridge");
            return fInfos;
        }

        private void InitSingleCartridge(string configChunk)
        {
            // The chunk's slot is 1-based. Bottom cartridges go to _bottomKeeper and any other
            // level to _topKeeper. Example: bottom slot 2 fills _bottomKeeper index 1.
            CartridgeKeeper cartridgeHome;
            Cartridge cart = Cartridge.FromConfigChunk(configChunk);
            cartridgeHome = (cart.Level == CartridgeLevel.Bottom) ? _bottomKeeper : _topKeeper;
            if (cart.Type != CartridgeType.NotInstalled)
            {
                // The slot is emptied before the compatibility check, so an incompatible cartridge
                // leaves it empty and unpooled. Unrecognized cartridges are kept in the slot but
                // not pooled.
                cartridgeHome.RemoveAt(cart.Slot - 1);
                Cartridge createdCart = CreateCartridge(cart.Type, cart.Version, cart.Level, cart.Slot);
                if (!createdCart.IsCompatibleWith(InstrumentIdentity)) return;
                createdCart.InitCartridge(configChunk);
                cartridgeHome.Add(cart.Slot - 1, createdCart);
                if (createdCart.Recognized) AddCartridgeToPool(createdCart);

            }
            else
            {
                // For a not-installed line, any cartridge still in that slot is removed.
                if (cartridgeHome[cart.Slot - 1] != null)
                {
                    cartridgeHome.RemoveAt(cart.Slot - 1);
                }
            }
        }

        /// <summary>
        /// Copies only Cartridge table rows of recognized pooled cartridges into a new dataset and
        /// writes it; a failure is traced instead of thrown.
        /// </summary>
        public void WriteCartridgeXML(string fileName)
        {
            try
            {
                DSCartridge ds = new DSCartridge();
                foreach (Cartridge c in CartridgePool)
                {
                    if (!c.Recognized) continue;
                    foreach (DSCartridge.CartridgeRow cRow in c.ToDataSet().Cartridge.Rows)
                    {
                        ds.Cartridge.AddCartridgeRow(cRow.Type, cRow.Version,
                                                     cRow.Name, cRow.NrOfPMTs,
                                                     cRow.SlotAffinity, cRow.Levels,
                                                     cRow.SlotsNeeded, cRow.LabelSerialNr,
                                                     cRow.DescriptiveName, cRow.ManualInstall,
                                                     cRow.SerialNr, cRow.PlateFormats,
                                                     cRow.IconName, cRow.CommercialGroupKey,
                                                     cRow.ExtendedEEPROM, cRow.IsBuiltIn,
                                                     cRow.IsHidden);
                    }
                }
                ds.AcceptChanges();
                ds.WriteXml(fileName);
            }
            catch (Exception e)
            {
                Trace.WriteLine("WriteCartridgeXML: " + e.Message, "V2Config");
            }
        }

        public void RemoveCartridge(CartridgeLevel cl, int slot)
        {
            // slot is 1-based, and any level other than Top addresses the bottom keeper.
            if (cl == CartridgeLevel.Top)
            {
                _topKeeper.RemoveAt(slot - 1);
            }
            else
            {
                _bottomKeeper.RemoveAt(slot - 1);
            }
        }

        public Cartridge[] GetCartridges(CartridgeLevel cl)
        {
            return cl == CartridgeLevel.Top ? _topKeeper.Installed : _bottomKeeper.Installed;
        }

        internal virtual void RefreshCartridgeParameters(string inCartridgeParams)
        {
            // Drops three characters and skips chunk 0, so index i reads chunk i + 1. Indices 0 to
            // 5 refresh top slots and 6 to 11 refresh bottom slots; for example, i = 8 refreshes
            // BottomKeeper[2] from chunks[9]. Empty slots are skipped, but an occupied slot
            // without its chunk throws IndexOutOfRangeException.
            inCartridgeParams = inCartridgeParams.Substring(3);
            string[] chunks = inCartridgeParams.Split('\r');

            for (int i = 0; i < 12; i++)
            {
                if (i < 6 && TopKeeper[i] != null)
                {
                    TopKeeper[i].RefreshCustomParams(chunks[i + 1]);
                }
                if (i >= 6 && BottomKeeper[i - 6] != null)
                {                    
                    BottomKeeper[i - 6].RefreshCustomParams(chunks[i + 1]);
                }
            }
        }

        public Cartridge GetCartridge(CartridgeLevel cartLevel, int cartPos)
        {
            // cartPos is 1-based, and any level other than Bottom reads the top keeper.
            return cartLevel == CartridgeLevel.Bottom ? BottomKeeper[cartPos - 1] : TopKeeper[cartPos - 1];
        }

        public static int GetCartridgeUniquePosition(Cartridge cart)
        {
            // Maps slots to 1 to 12: top slots keep their number and bottom slots add six, so
            // bottom slot 2 gives 8.
            if (cart == null)
            {
                return -1;
            }
            return cart.Level == CartridgeLevel.Bottom ? cart.Slot + 6 : cart.Slot;
        }

        public static List<Cartridge> GetAllCartridges(bool includeCustom, InstrumentIdentity instrumentIdentity)
        {
            DSCartridge.CartridgeRow cartRow;
            FileInfo[] fInfos = GetAllCartridgeDefinitions();
            List<Cartridge> allCarts = new List<Cartridge>(fInfos.Length);
            foreach (FileInfo info in fInfos)
            {
                DSCartridge ds = new DSCartridge();
                ds.ReadXml(info.FullName);
                cartRow = ds.Cartridge[0];
                // When custom cartridges are excluded, definitions with ManualInstall set and
                // false are skipped, and those with null or true are kept.
                if (!includeCustom)
                {
                    if (!(cartRow.IsManualInstallNull() || cartRow.ManualInstall)) continue;
                }
                Cartridge ctCart = new Cartridge(ds);
                if (ctCart.IsCompatibleWith(instrumentIdentity))
                {
                    allCarts.Add(ctCart);
                }
            }
            return allCarts;
        }

        public static Cartridge GetCartridge(Cartridge cart, InstrumentIdentity identity)
        {
            // Name is compared case-sensitively, and the first matching compatible definition
            // wins; null if none matches.
            FileInfo[] infos = GetAllCartridgeDefinitions();
            foreach (FileInfo info in infos)
            {
                DSCartridge ds = new DSCartridge();
                ds.ReadXml(info.FullName);
                if (ds.Cartridge[0].Name.Equals(cart.Name) && IsCompatibleWith(ds.Cartridge[0], identity))
                {
                    return new Cartridge(ds);
                }
            }
            return null;
        }

        private static bool IsCompatibleWith(DSCartridge.CartridgeRow cartridgeRow, InstrumentIdentity identity)
        {
            // Compatible when any CompatibleWith row matches both family and version as ints; with
            // no such rows, false.
            foreach (DSCartridge.CompatibleWithRow cwRow in cartridgeRow.GetCompatibleWithRows())
            {
                if (
                    cwRow.InstrumentFamily == (int) identity.Family &&
                    cwRow.InstrumentVersion == (int) identity.Version)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
