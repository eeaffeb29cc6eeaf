/*
 * Models instrument cartridges, keeps them in fixed-position holders, and matches them against
 * technique definitions to build method providers. A Cartridge is built in one of two ways. From a
 * DSCartridge data set it reads filters, filter sets, custom parameters and in-cartridge parameter
 * positions. From text, a private constructor is followed by InitCartridge, which reads position,
 * type, version and serial from space-separated fields in that order. When a cartridge has no
 * name, it is resolved from a static table built once from all cartridge definition files.
 * CartridgeKeeper stores cartridges by zero-based array index, with null marking a free position.
 * MethodProvider.GetProviders reads the techniques file, groups pool cartridges into
 * main-plus-dependent sets, and later instantiates detection methods by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Nordanix.ResourceReader;
using static Nordanix.ResourceReader.Resources;
using Apex.Device.Filters;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Remoting;
using Nordanix.Utilities;

namespace Apex.Device.Cartridges
{
    /// <summary>
    /// Holds in-cartridge parameters keyed by their Position. RefreshCustomParams reads them in
    /// order through the zero-based indexer.
    /// </summary>
    public class InCartridgeParamCollection
    {
        public void AddParameter(InCartridgeParameter icp)
        {
            // Dictionary.Add throws on a duplicate key, so an existing entry at the same position
            // is removed first. A later row with a repeated position therefore replaces the
            // earlier one.
            if (items.ContainsKey(icp.Position))
            {
                items.Remove(icp.Position);
            }

            items.Add(icp.Position, icp);
        }

        /// <summary>
        /// Maps a zero-based index onto the key index + 1: this[0] returns position 1. Positions
        /// must therefore be 1-based and contiguous; a gap makes the lookup throw
        /// KeyNotFoundException.
        /// </summary>
        public InCartridgeParameter this[int index] => items[index + 1];

        public int Count => items.Count;

        private Dictionary<int, InCartridgeParameter> items = new Dictionary<int, InCartridgeParameter>();
    }

    /// <summary>
    /// Immutable copy of one in-cartridge parameter row. Name must match a key in the cartridge's
    /// custom parameters for RefreshCustomParams to update the value, and ConversionFactor scales
    /// the raw number read for that position.
    /// </summary>
    public class InCartridgeParameter
    {
        private int position;
        private string name;
        private double convFactor;

        public InCartridgeParameter(DSCartridge.InCartrigdeParameterRow dsRow)
        {
            position = dsRow.Position;
            name = dsRow.Name;
            convFactor = dsRow.ConversionFactor;
        }

        public int Position => position;

        public string Name => name;

        public double ConversionFactor => convFactor;
    }

    [Serializable]
    public class Cartridge : ICartridge
    {
        private CartridgeType _type;
        private int _version;
        private string _alias;
        /// <summary>
        /// _levels is the set of levels the cartridge supports; _level is the one it currently
        /// occupies, set by SetPosition.
        /// </summary>
        private CartridgeLevel _levels;
        private CartridgeLevel _level;

        private int _slotsNeeded;
        private int _slotAffinity;
        /// <summary>
        /// Slot within the current level: 1–6 on the top level, and position minus 6 on the bottom
        /// level.
        /// </summary>
        private int _slot;
        private FilterCarrier _exFilters;
        private FilterCarrier _emFilters;
        /// <summary>
        /// An empty string means no serial is known. Equals treats an empty serial as matching any
        /// serial, and Name and LongCodedName append the serial only when it is non-empty.
        /// </summary>
        private string _serialNr = "";
        private string _name;
        private bool _recognized;
        private int _nrOfChannels = 1;
        /// <summary>
        /// Custom parameters keyed by name. ReadParameters fills this and RefreshCustomParams
        /// overwrites values through the in-cartridge parameter names.
        /// </summary>
        private Dictionary<string, MethodParameter> _params = new Dictionary<string, MethodParameter>();
        private PlateFormats _plateFormats;
        private string _iconName;
        private string commerciaGroupKey;
        private bool hasExtendedEeprom;

        /// <summary>
        /// Excluded from serialization, unlike the other fields.
        /// </summary>
        [NonSerialized]
        private InCartridgeParamCollection _inCartridgeParams = new InCartridgeParamCollection();

        private readonly List<InstrumentIdentity> mCompatibleWithList = new List<InstrumentIdentity>();
        /// <summary>
        /// Starts as an empty array, so FilterSets and GetFilterSet still work on cartridges built
        /// from text, which never read filter sets.
        /// </summary>
        private FilterSet[] filterSets = new FilterSet[0];
        /// <summary>
        /// Static and shared by every instance. It is filled lazily, once, by
        /// CreateLookupTable4CartridgeNames, with keys from GetLookUpKey.
        /// </summary>
        private static Dictionary<double, string> _namesLookUp;

        public Cartridge(CartridgeType type, int version, CartridgeLevel levels, int slotsneeded, int slotAffinity,
            FilterCarrier exfilters, FilterCarrier emfilters)
        {
            InitMembers(type, version, levels, slotsneeded, slotAffinity, exfilters, emfilters);
        }

        /// <summary>
        /// Supports both levels, needs one slot, has affinity 0 and uses empty-named excitation and
        /// emission carriers. The name comes from the enum name of the type.
        /// </summary>
        public Cartridge(CartridgeType type, int version, CartridgeLevel cl, int slot)
            : this(type, version, CartridgeLevel.Top | CartridgeLevel.Bottom, 1, 0,
                new FilterCarrier("", 1, FilterType.Excitation, 0), new FilterCarrier("", 1, FilterType.Emission, 0))
        {
            _name = type.ToString();
            _level = cl;
            _slot = slot;
            _levels = CartridgeLevel.Top | CartridgeLevel.Bottom;
        }

        private void InitMembers(CartridgeType type, int version, CartridgeLevel levels, int slotsNeeded,
            int slotAffinity, FilterCarrier exfilters, FilterCarrier emfilters)
        {
            _type = type;
            _version = version;
            _levels = levels;
            _slotsNeeded = slotsNeeded;
            _slotAffinity = slotAffinity;
            _exFilters = exfilters;
            _emFilters = emfilters;
        }

        /// <summary>
        /// Reads only the first Cartridge row of the config. InitMembers must run before the
        /// carrier names are set and before ReadFiltersAndFilterSets, because both write into
        /// _exFilters and _emFilters. The constructor ends with _recognized set to true.
        /// </summary>
        public Cartridge(DSCartridge config)
        {
            DSCartridge.CartridgeRow c = config.Cartridge[0];
            _name = c.Name;
            // Both carriers are sized to the full Filter table count rather than a per-type count,
            // so any 1-based filter Position up to that count fits whichever carrier the row is
            // sent to.
            uint exPositions = (uint) config.Filter.Count;
            uint emPositions = (uint) config.Filter.Count;

            _nrOfChannels = c.NrOfPMTs;
            InitMembers((CartridgeType) c.Type, c.Version, (CartridgeLevel) c.Levels, c.SlotsNeeded, c.SlotAffinity,
                new FilterCarrier("", 1, FilterType.Excitation, exPositions, false),
                new FilterCarrier("", 1, FilterType.Emission, emPositions, false));
            if (!c.IsPlateFormatsNull())
            {
                _plateFormats = (PlateFormats) c.PlateFormats;
            }

            if (!c.IsIconNameNull())
            {
                _iconName = c.IconName;
            }

            // _serialNr is still empty here, so Name yields the plain name. If the row name is
            // empty, Name fills it from the definition-file lookup.
            _exFilters.Name = _emFilters.Name = Name;
            ReadCompatibilityInfo(config);
            ReadFiltersAndFilterSets(config);
            ReadParameters(c);
            // Runs after ReadParameters, so the names referenced here can already be present in
            // _params when values are refreshed later.
            foreach (DSCartridge.InCartrigdeParameterRow icpr in c.GetInCartrigdeParameterRows())
            {
                _inCartridgeParams.AddParameter(new InCartridgeParameter(icpr));
            }

            if (!c.IsCommercialGroupKeyNull())
            {
                commerciaGroupKey = c.CommercialGroupKey;
            }

            if (!c.IsExtendedEEPROMNull())
            {
                hasExtendedEeprom = c.ExtendedEEPROM;
            }

            if (!c.IsIsBuiltInNull())
            {
                IsBuiltIn = c.IsBuiltIn;
            }

            if (!c.IsIsHiddenNull())
            {
                IsHidden = c.IsHidden;
            }

            _recognized = true;
        }

        /// <summary>
        /// Appends one identity per CompatibleWith row. A config without such rows leaves the list
        /// empty, which IsCompatibleWith treats as compatible with every instrument.
        /// </summary>
        private void ReadCompatibilityInfo(DSCartridge config)
        {
            foreach (DSCartridge.CompatibleWithRow r in config.CompatibleWith)
            {
                mCompatibleWithList.Add(new InstrumentIdentity(r.InstrumentFamily, r.InstrumentVersion));
            }
        }

        public bool IsCompatibleWith(InstrumentIdentity instrumentIdentity)
        {
            return IsCompatibleWith(instrumentIdentity.Family, instrumentIdentity.Version);
        }

        public bool IsCompatibleWith(InstrumentFamily family, InstrumentVersion version)
        {
            // An empty list means no restriction, so any family and version passes.
            if (mCompatibleWithList.Count == 0)
            {
                return true;
            }

            foreach (InstrumentIdentity identity in mCompatibleWithList)
            {
                if (identity.IsSame(family, version))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rows with Type 1 go to the excitation carrier and every other type to the emission
        /// carrier. Each row's 1-based Position becomes a 0-based carrier index. allfilters keeps
        /// every filter in table row order, independent of carrier, and filter sets refer into it.
        /// </summary>
        private void ReadFiltersAndFilterSets(DSCartridge config)
        {
            List<MeasFilter> allfilters = new List<MeasFilter>();
            foreach (DSCartridge.FilterRow f in config.Filter)
            {
                uint position = (uint) f.Position - 1;
                FilterCarrier carrier;
                if (f.Type == 1)
                {
                    carrier = _exFilters;
                }
                else
                {
                    carrier = _emFilters;
                }

                carrier[position].ApplyTo = (FilterMeasureTech) f.ApplyTo;
                carrier[position].Wavelength = (ushort) f.WL;
                carrier[position].BandWidth = f.Bandwidth;
                // The filter name is the wavelength as text: WL 485 gives "485".
                carrier[position].Name = f.WL.ToString();
                allfilters.Add(carrier[position]);
            }

            int i = 0;
            // Replaces the filter sets as a whole, one per FilterSet row, in row order.
            filterSets = new FilterSet[config.FilterSet.Count];
            foreach (DSCartridge.FilterSetRow r in config.FilterSet)
            {
                List<MeasFilter> filters = new List<MeasFilter>();
                DSCartridge.FilterPosRow[] rows = r.GetFilterPosRows();
                foreach (DSCartridge.FilterPosRow fpr in rows)
                {
                    // FilterPos_Ref is a 1-based index into allfilters, that is, into Filter row
                    // order. A value of 3 picks the third Filter row read, whichever carrier holds
                    // it.
                    filters.Add(allfilters[fpr.FilterPos_Ref - 1]);
                }

                filterSets[i++] = new FilterSet(r.Name, filters.ToArray(), r.Labels, (FilterChannels) r.PMT);
            }
        }

        /// <summary>
        /// Values are converted with the en-US culture, so "0.5" parses the same on any machine;
        /// Type holds a type name resolved by Type.GetType. A pipe-separated LegalValues string
        /// such as "1|2|4" yields a discrete list of three converted values; otherwise the
        /// parameter gets a Min/Max/Step range. If any step throws, the empty catch drops that
        /// parameter and the loop continues. That covers an unresolvable type, an unparsable value,
        /// or a name already in _params.
        /// </summary>
        private void ReadParameters(DSCartridge.CartridgeRow r)
        {
            var enCulture = new System.Globalization.CultureInfo("en-US", false);
            foreach (DSCartridge.ParameterRow p in r.GetParameterRows())
            {
                try
                {
                    MethodParameter par;
                    if (!p.IsLegalValuesNull())
                    {
                        string[] parts = p.LegalValues.Split('|');
                        object[] lvs = new object[parts.Length];
                        for (int i = 0; i < parts.Length; i++)
                        {
                            lvs[i] = Convert.ChangeType(parts[i], System.Type.GetType(p.Type), enCulture);
                        }

                        par = new MethodParameter(p.Name, Text.GetText(p.Description),
                            Convert.ChangeType(p.Value, System.Type.GetType(p.Type), enCulture), lvs);
                    }
                    else
                    {
                        par = new MethodParameter(p.Name, Text.GetText(p.Description),
                            Convert.ChangeType(p.Value, System.Type.GetType(p.Type), enCulture), p.Min, p.Max, p.Step);
                    }

                    _params.Add(p.Name, par);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Used by the three text factories before InitCartridge. Carriers stay null, which is why
        /// SetPosition and UpdateCarrierName check them. _levels stays the default 0, so
        /// SetPosition finds no supported level and Recognized remains false for these cartridges.
        /// </summary>
        private Cartridge()
        {
        }

        /// <summary>
        /// Null until GetProviders records techniques on a main cartridge; MeasType is not set by
        /// the code shown.
        /// </summary>
        public List<MeasureTypes> MeasType { get; set; }

        public List<MeasureTech> MeasTech { get; set; }

        public FilterSet[] FilterSets => filterSets;

        /// <summary>
        /// Linear search on exact name; the first match wins. An unknown name throws
        /// ArgumentException with localized text.
        /// </summary>
        public FilterSet GetFilterSet(string name)
        {
            foreach (FilterSet set in filterSets)
            {
                if (set.Name == name)
                {
                    return set;
                }
            }

            throw new ArgumentException(Text.GetText("Cartridge_UnKnownLabelRequested"));
        }

        /// <summary>
        /// Expects "position type version serial", e.g. "8 3 2 12345": bottom level, slot 2, type
        /// 3, version 2, serial "12345". Position must be set first so level and slot exist.
        /// Version and serial each rename the carriers. A missing or non-numeric position, type or
        /// version makes int.Parse throw.
        /// </summary>
        public void InitCartridge(string config)
        {
            SetPosition(config);
            SetDevType(config);
            SetVersion(config);
            SetSerialNr(config);
        }

        /// <summary>
        /// Re-encodes the occupied position: the top slot as is and the bottom slot + 6. Type 3,
        /// version 2, serial 12345 in bottom slot 2 gives "3 2 12345 S8". Without a serial the
        /// result is just "3 2". FromCodedName parses this form back.
        /// </summary>
        public string LongCodedName
        {
            get
            {
                string slotname = string.Format("S{0}", _level == CartridgeLevel.Top ? _slot : _slot + 6);
                if (_serialNr != "")
                {
                    return string.Format("{0} {1} {2} {3}", ((int) _type).ToString(), _version.ToString(), _serialNr,
                        slotname);
                }

                return string.Format("{0} {1}", ((int) _type).ToString(), _version.ToString());
            }
        }

        public string ShortCodedName => string.Format("{0} {1}", ((int) _type).ToString(), _version.ToString());

        public int NrOfChannels => _nrOfChannels;

        public PlateFormats PlateFormats => _plateFormats;

        /// <summary>
        /// Returns null rather than throwing when the name is not a custom parameter.
        /// </summary>
        public MethodParameter GetCustomParameter(string paramName)
        {
            if (!_params.ContainsKey(paramName))
            {
                return null;
            }
            else
            {
                return _params[paramName];
            }
        }
        
        /// <summary>
        /// Returns defaultValue, -1 unless given, when the parameter is absent.
        /// </summary>
        public double GetCustomParameterMaximum(string paramName, double defaultValue = -1)
        {
            if (!_params.ContainsKey(paramName))
                return defaultValue;
            else
                return (double) _params[paramName].Max;
        }

        /// <summary>
        /// Splits on single spaces, so consecutive spaces produce empty fields and shift later
        /// indexes. An index past the end yields an empty string: "1 3 2" at index 3 gives "".
        /// </summary>
        private string GetValueFromChunk(string chunk, int index)
        {
            string[] parts = chunk.Split(' ');
            if (index >= parts.Length)
            {
                return string.Empty;
            }

            return parts[index].TrimStart(' ').TrimEnd(' ');
        }

        private void SetPosition(string chunk)
        {
            int pos = int.Parse(GetValueFromChunk(chunk, 0));
            SetPosition(pos);
        }

        /// <summary>
        /// Positions 1–6 map to the top level with the same slot; anything above 6 maps to the
        /// bottom level with slot pos − 6, so 9 gives bottom slot 3. It only ever clears
        /// _recognized, when the chosen level is not in _levels. Carrier IDs receive the raw
        /// position (9), not the slot.
        /// </summary>
        public void SetPosition(int pos)
        {
            if (pos > 6)
            {
                if ((_levels & CartridgeLevel.Bottom) == 0)
                {
                    _recognized = false;
                }

                _level = CartridgeLevel.Bottom;
                _slot = pos - 6;
            }
            else
            {
                if ((_levels & CartridgeLevel.Top) == 0)
                {
                    _recognized = false;
                }

                _level = CartridgeLevel.Top;
                _slot = pos;
            }

            if (ExFilters != null)
            {
                ExFilters.ID = pos;
            }

            if (EmFilters != null)
            {
                EmFilters.ID = pos;
            }
        }

        private void SetDevType(string chunk)
        {
            _type = (CartridgeType) int.Parse(GetValueFromChunk(chunk, 1));
        }

        private void SetVersion(string chunk)
        {
            _version = int.Parse(GetValueFromChunk(chunk, 2));
            // Runs after the version is set, because Name may resolve through the lookup keyed by
            // type and version.
            UpdateCarrierName();
        }

        /// <summary>
        /// Builds a single-row data set from the current state. The code field is "32 {600 +
        /// type×10} {two-digit version}", so type 3 version 2 gives "32 630 02", the form
        /// FromLvChunk decodes. AcceptChanges leaves the row in the Unchanged state.
        /// </summary>
        public DSCartridge ToDataSet()
        {
            DSCartridge ds = new DSCartridge();
            ds.Cartridge.AddCartridgeRow((int) Type, Version, Name, NrOfChannels, SlotAffinity, (int) Level, SlotsNeeded,
                string.Format("32 {0} {1}", 600 + ((int) Type) * 10, Version.ToString("00")), "", false, SerialNr,
                (int) PlateFormats, IconName, CommercialGroupKey, HasExtendedEeprom, IsBuiltIn, IsHidden);
            ds.AcceptChanges();

            return ds;
        }

        /// <summary>
        /// Name may carry the serial suffix, so carriers end up named like "Name (s/n 12345)".
        /// </summary>
        private void UpdateCarrierName()
        {
            if (ExFilters != null)
            {
                ExFilters.Name = Name;
            }

            if (EmFilters != null)
            {
                EmFilters.Name = Name;
            }
        }

        private void SetSerialNr(string chunk)
        {
            _serialNr = GetValueFromChunk(chunk, 3);
            UpdateCarrierName();
        }

        /// <summary>
        /// Equal when type and version match and the serials match, with an empty serial on either
        /// side matching anything. For the same type and version, serial "" equals serial "123",
        /// but "123" does not equal "456".
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Cartridge c = obj as Cartridge;

            // Casting to object compares references and avoids the overloaded ==, which would call
            // back into Equals.
            if ((object) c == null)
            {
                return false;
            }

            if (IsSame(c))
            {
                if (c._serialNr == string.Empty)
                {
                    return true;
                }

                if (_serialNr == string.Empty)
                {
                    return true;
                }

                return c._serialNr.Equals(_serialNr);
            }

            return false;
        }

        /// <summary>
        /// Compares type and version only; serial numbers are ignored.
        /// </summary>
        public bool IsSame(Cartridge c)
        {
            if (c == null)
            {
                return false;
            }

            return ((c.Type == this._type) && (c.Version == this._version));
        }

        public static bool operator ==(Cartridge a, Cartridge b)
        {
            // object.Equals returns true for the same reference, false if only one side is null,
            // and otherwise calls Equals. This keeps == safe with null operands.
            return object.Equals(a, b);
        }

        public static bool operator !=(Cartridge a, Cartridge b)
        {
            return !(a == b);
        }

        public CartridgeType Type => _type;

        public int Version => _version;

        public string SerialNr => _serialNr;

        /// <summary>
        /// Falls back to the raw _name, which has no serial suffix unlike Name, when no alias is
        /// set or the alias is empty.
        /// </summary>
        public string Alias
        {
            get
            {
                if (!string.IsNullOrEmpty(_alias))
                {
                    return _alias;
                }

                return _name;
            }
            set { _alias = value; }
        }

        /// <summary>
        /// On first access with an empty name, the name is looked up and cached in _name; an
        /// unmatched type and version caches "UnknownCartride". A non-empty serial is appended as
        /// "Name (s/n 12345)".
        /// </summary>
        public string Name
        {
            get
            {
                if (_name == null || _name == string.Empty)
                {
                    _name = GetNameFromCartridgeFile(_type, _version);
                }

                if (_serialNr != null && _serialNr != string.Empty)
                {
                    return string.Format("{0} (s/n {1})", _name, _serialNr);
                }

                return _name;
            }
        }

        private static string GetNameFromCartridgeFile(CartridgeType type, int version)
        {
            CreateLookupTable4CartridgeNames();
            double key = GetLookUpKey((int) type, version);
            if (_namesLookUp.ContainsKey(key))
            {
                return _namesLookUp[key];
            }

            return "UnknownCartride";
        }

        /// <summary>
        /// Builds the table only once per process. It reads the first Cartridge row of every
        /// definition file, and the first file seen for a key wins.
        /// </summary>
        private static void CreateLookupTable4CartridgeNames()
        {
            if (_namesLookUp != null)
            {
                return;
            }

            _namesLookUp = new Dictionary<double, string>();
            FileInfo[] cartFiles = V2Config.GetAllCartridgeDefinitions();
            foreach (FileInfo fi in cartFiles)
            {
                System.Diagnostics.Trace.WriteLine("Reading CartridgeFile: " + fi.Name);
                DSCartridge ds = new DSCartridge();
                ds.ReadXml(fi.FullName);
                double key = GetLookUpKey(ds.Cartridge[0].Type, ds.Cartridge[0].Version);
                if (!_namesLookUp.ContainsKey(key))
                {
                    _namesLookUp.Add(key, ds.Cartridge[0].Name);
                }
            }
        }

        /// <summary>
        /// Combines type and version into one number, e.g. type 3 version 2 gives 3.02. The version
        /// occupies two decimal places, so keys stay distinct only while versions are within 0–99.
        /// </summary>
        private static double GetLookUpKey(int cartridgeType, int cartridgeVersion)
        {
            return Math.Round(cartridgeType + cartridgeVersion / 100.0, 2);
        }

        public FilterCarrier ExFilters => _exFilters;

        public FilterCarrier EmFilters => _emFilters;

        public CartridgeLevel LevelsSupported => _levels;

        public CartridgeLevel Level => _level;

        public int SlotsNeeded => _slotsNeeded;

        public int Slot => _slot;
        public int SlotAffinity => _slotAffinity;

        public bool Recognized => _recognized;

        /// <summary>
        /// Each field is parsed in its own try block, so a failure leaves 0 or "" instead of
        /// aborting. The type comes from the second token of the code item: "630" gives (630 − 600)
        /// / 10 = 3. The version is the third token. A serial of "0" is treated as none.
        /// </summary>
        public static Cartridge FromLvChunk(string chunk)
        {
            int version = 0;
            try
            {
                version = Int32.Parse(GetItem(chunk, 2).Split(' ')[2]);
            }
            catch
            {
            }

            int cartrigetype = 0;
            try
            {
                cartrigetype = (int) (Int32.Parse(GetItem(chunk, 2).Split(' ')[1]) - 600) / 10;
            }
            catch
            {
            }

            string serialnr = "";
            try
            {
                serialnr = GetItem(chunk, 3);
                if (string.IsNullOrEmpty(serialnr) || serialnr == "0")
                {
                    serialnr = "";
                }
            }
            catch
            {
            }

            // The position is fixed at 1, so these cartridges sit at top slot 1. An empty serial
            // leaves a trailing field that GetValueFromChunk returns as "".
            string customString = string.Format("{0} {1} {2} {3}", 1, cartrigetype, version, serialnr);
            var c = new Cartridge();
            c.InitCartridge(customString);
            return c;
        }

        /// <summary>
        /// Brackets and trailing spaces are stripped first. Item 1 is the first space-separated
        /// token. Item 2 is the text between the first '(' and the next '-', with trailing spaces
        /// trimmed. Item 3 is the second " - "-separated part, trimmed, with only its leading
        /// digits kept. For "[X (32 630 02 - 12345 S1)]", item 2 is "32 630 02" and item 3 is
        /// "12345". Any other number, or any exception, returns an empty string.
        /// </summary>
        private static string GetItem(string s, int nr)
        {
            try
            {
                if (String.IsNullOrEmpty(s))
                {
                    s = string.Empty;
                }
                else
                {
                    s = s.Replace("[", "").Replace("]", "").TrimEnd(' ');
                }

                if (nr == 1)
                {
                    return s.Split(' ')[0];
                }

                if (nr == 2)
                {
                    return s.Split('(')[1].Split('-')[0].TrimEnd(' ');
                }

                if (nr == 3)
                {
                    string[] parts = s.Split(new string[] {" - "}, StringSplitOptions.RemoveEmptyEntries);
                    string sn = parts[1].TrimStart(' ').TrimEnd(')');
                    //Need to get rid of the potential S1 or S9 attached to the serial number
                    string serialNumber = "";
                    foreach (var c in sn)
                    {
                        if (c < '0' || c > '9')
                            break;
                        serialNumber = serialNumber + c;
                    }

                    return serialNumber;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("GetItem: " + e.Message, "Cartridge");
            }

            return string.Empty;
        }

        /// <summary>
        /// The chunk must already be in InitCartridge's "position type version serial" form.
        /// </summary>
        public static Cartridge FromConfigChunk(string chunk)
        {
            Cartridge c = new Cartridge();
            c.InitCartridge(chunk);

            return c;
        }

        /// <summary>
        /// Reverses LongCodedName. "3 2 12345 S8" finds 'S', reads position 8 and rebuilds "8 3 2
        /// 12345", which means bottom slot 2. Without an 'S', "3 2" becomes "1 3 2", top slot 1.
        /// The first capital S anywhere in the string is taken as the marker.
        /// </summary>
        public static Cartridge FromCodedName(string codedName)
        {
            int indexOfPosition = codedName.IndexOf("S");
            if (indexOfPosition != -1)
            {
                int pos = int.Parse(codedName.Substring(indexOfPosition + 1));
                codedName = pos + " " + codedName.Replace(" S" + pos, "");
            }
            else
            {
                codedName = "1 " + codedName;
            }

            Cartridge c = new Cartridge();
            c.InitCartridge(codedName);
            return c;
        }

        /// <summary>
        /// Skips the first token and parses the rest with the en-US culture: "sig 1.5 2" gives
        /// [1.5, 2]. A single token, or an empty string, gives an empty array.
        /// </summary>
        private double[] GetNumbersFromChunk(string chunk)
        {
            var parts = chunk.Split(' ');
            double[] numbers = new double[parts.Length - 1];
            for (int i = 0; i < parts.Length - 1; i++)
            {
                numbers[i] = Double.Parse(parts[i + 1], new System.Globalization.CultureInfo("en-US", false));
            }

            return numbers;
        }

        /// <summary>
        /// The i-th number is written to the parameter at position i + 1, scaled by its conversion
        /// factor. A raw 2.0 with factor 0.5 stores 1.0. The first failure stops the loop with a
        /// trace message, for example more numbers than positions or a name missing from _params.
        /// Updates already made are kept.
        /// </summary>
        internal void RefreshCustomParams(string parms)
        {
            var customParms = GetNumbersFromChunk(parms);
            //First thing is the cartridge signature which we won't need.
            if (customParms.Length == 0 || InCartridgeParameters == null || InCartridgeParameters.Count == 0)
            {
                return;
            }

            try
            {
                for (int i = 0; i < customParms.Length; i++)
                {
                    var icp = InCartridgeParameters[i];
                    _params[icp.Name].Value = customParms[i] * icp.ConversionFactor;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Error on refreshing the custom params for " + Name + ": " +
                                                   e.Message);
            }
        }

        public string IconName => _iconName;

        /// <summary>
        /// Appends iconType to IconName when one is set, otherwise to "CartridgeType" followed by
        /// the enum name of the type.
        /// </summary>
        public static string GetImageKey(Cartridge c, string iconType)
        {
            if (!string.IsNullOrEmpty(c.IconName))
            {
                return string.Format("{0}{1}", c.IconName, iconType);
            }

            return string.Format("CartridgeType{0}{1}", c.Type.ToString(), iconType);
        }

        internal InCartridgeParamCollection InCartridgeParameters => _inCartridgeParams;

        /// <summary>
        /// True when at least one in-cartridge parameter row was read.
        /// </summary>
        protected bool HasInCartridgeParams
        {
            get
            {
                if (_inCartridgeParams.Count > 0)
                {
                    return true;
                }
                
                return false;
            }
        }

        /// <summary>
        /// Falls back to "CartridgeType" plus the enum name of the type when no key was configured
        /// or it is empty.
        /// </summary>
        public string CommercialGroupKey
        {
            get
            {
                if (!string.IsNullOrEmpty(commerciaGroupKey))
                {
                    return commerciaGroupKey;
                }

                return "CartridgeType" + Type.ToString();
            }
        }

        public bool HasExtendedEeprom => hasExtendedEeprom;

        public override int GetHashCode()
        {
            return (int) Type ^ Version ^ SerialNr.GetHashCode();
        }

        public bool IsBuiltIn { get; protected set; }

        public bool IsHidden { get; protected set; }

        protected Dictionary<string, MethodParameter> CustomParameters => _params;
    }

    /// <summary>
    /// A fixed number of positions, indexed from 0, with null meaning free. Error messages report
    /// positions 1-based. The copy constructor clones the array shallowly, so both keepers share
    /// the same Cartridge objects.
    /// </summary>
    [Serializable]
    public class CartridgeKeeper
    {
        private CartridgeLevel _level;
        private Cartridge[] _carts;

        public CartridgeKeeper(int positions, CartridgeLevel level)
        {
            _level = level;
            _carts = new Cartridge[positions];
        }

        public CartridgeKeeper(CartridgeKeeper orig) //copy constructor
        {
            _level = orig.Level;
            _carts = (Cartridge[]) orig._carts.Clone();
        }

        public CartridgeLevel Level => _level;

        /// <summary>
        /// Compares with ==, which uses Cartridge.Equals, so the match is by type, version and
        /// serial (empty serial matching any), not by reference. Returns the first matching index
        /// or −1.
        /// </summary>
        public int PositionOf(Cartridge c)
        {
            for (int i = 0; i < _carts.Length; i++)
            {
                if (_carts[i] == c)
                {
                    return i;
                }
            }

            return -1;
        }

        public int TotalPositions => _carts.Length;

        public int Count
        {
            get
            {
                int count = 0;

                foreach (Cartridge car in _carts)
                {
                    if (car != null)
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        /// <summary>
        /// Returns zero-based indexes of empty positions, in ascending order.
        /// </summary>
        public int[] FreePositions
        {
            get
            {
                List<int> free = new List<int>();
                for (int i = 0; i < TotalPositions; i++)
                {
                    if (_carts[i] == null)
                    {
                        free.Add(i);
                    }
                }

                return free.ToArray();
            }
        }

        /// <summary>
        /// Throws when the position is occupied, so callers must call RemoveAt first to replace a
        /// cartridge.
        /// </summary>
        public void Add(int position, Cartridge cat)
        {
            if (_carts[position] != null)
            {
                throw new ArgumentException(string.Format("Position {0} is already occupied", position + 1));
            }

            _carts[position] = cat;
        }

        public Cartridge this[int index] => _carts[index];

        public void RemoveAt(int position)
        {
            _carts[position] = null;
        }

        /// <summary>
        /// Returns the occupied entries in position order with the gaps removed.
        /// </summary>
        public Cartridge[] Installed
        {
            get
            {
                var carts = new ArrayList();
                foreach (Cartridge c in _carts)
                {
                    if (c != null)
                    {
                        carts.Add(c);
                    }
                }

                return (Cartridge[]) carts.ToArray(typeof(Cartridge));
            }
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            Cartridge[] carts = Installed;
            for (int i = 0; i < carts.Length; i++)
            {
                if (i > 0)
                {
                    sb.AppendFormat(" {0}", carts[i].Name);
                }
                else
                {
                    sb.Append(carts[i].Name);
                }
            }

            return sb.ToString();
        }

        public CartridgeKeeper Clone()
        {
            return new CartridgeKeeper(this);
        }

        /// <summary>
        /// Makes the target mirror this keeper position by position; both must have the same size.
        /// Because != uses Equals, a position holding an equal cartridge, for example one whose
        /// serial is empty, is left as it is. Otherwise the old entry is removed before Add, since
        /// Add rejects an occupied position.
        /// </summary>
        public void CopyTo(CartridgeKeeper keeper)
        {
            if (TotalPositions != keeper.TotalPositions)
            {
                throw new ArgumentException("Source and destination keepers must have the same size");
            }

            for (int i = 0; i < TotalPositions; i++)
            {
                if (this[i] != keeper[i])
                {
                    keeper.RemoveAt(i);
                    if (this[i] != null)
                    {
                        keeper.Add(i, this[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// One technique made possible by a specific set of cartridges. The main cartridge comes first
    /// in Cartridges, and the filter-set names come from the technique's main cartridge row.
    /// </summary>
    public class MethodProvider
    {
        private readonly MeasureTech tech;
        private readonly MeasureTypes measType;
        private readonly string assembly;
        private readonly string type;
        private readonly Cartridge[] dependsOn;
        private readonly Cartridge main;
        private readonly string[] filtersets;
        private bool mIsVisible = true;

        private MethodProvider(DSMethodBuilder.TechniqueRow row, Cartridge[] depending, Cartridge mainCart,
            string[] filterSets)
        {
            tech = (MeasureTech) row.Type;
            measType = (MeasureTypes) row.MeasTypes;
            assembly = row.ImplementingAssembly;
            type = row.ImplementingType;
            dependsOn = depending;
            main = mainCart;
            filtersets = filterSets;
            // Visible unless the IsVisible column is present and false.
            mIsVisible = row.IsIsVisibleNull() || row.IsVisible;
        }

        public MeasureTech Technique => tech;

        /// <summary>
        /// Loads the configured type from the configured assembly, matching the type name
        /// case-insensitively. It calls a public instance constructor taking (name, instr,
        /// Cartridges, label). Any failure in creation or unwrapping yields null.
        /// </summary>
        public IDetectMethod GetMethod(string name, FluoroNG instr, string label)
        {
            IDetectMethod md = null;
            object[] parms = new object[] {name, instr, Cartridges, label};
            try
            {
                var handle = Activator.CreateInstance(assembly, type, true,
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, parms,
                    null, null);
                md = (IDetectMethod) handle.Unwrap();
            }
            catch (Exception e)
            {
                e.ToString();
            }

            return md;
        }

        /// <summary>
        /// Returns the configured filter-set names when there are any. Otherwise it returns the
        /// main cartridge's filter sets whose first filter's ApplyTo mask intersects this
        /// technique's mask.
        /// </summary>
        public string[] FilterSets
        {
            get
            {
                if (filtersets.Length != 0)
                {
                    return filtersets;
                }

                List<string> lfs = new List<string>();
                foreach (FilterSet fs in main.FilterSets)
                {
                    if ((fs.Filters[0].ApplyTo & MeasFilter.GetTech4Tech(tech)) != 0)
                    {
                        lfs.Add(fs.Name);
                    }
                }

                return lfs.ToArray();
            }
        }

        /// <summary>
        /// Null or empty input gives an empty array. Cartridges[0] is the main cartridge, and an
        /// unknown set name throws ArgumentException from GetFilterSet.
        /// </summary>
        public string[] GetCompatibleLabels(string filterSet)
        {
            if ((filterSet == "") || (filterSet == null))
            {
                return new string[0];
            }

            FilterSet fs = Cartridges[0].GetFilterSet(filterSet);
            return fs.Labels;
        }

        public bool IsVisible => mIsVisible;

        /// <summary>
        /// Last dot-separated segment of the implementing type name: "A.B.C" gives "C".
        /// </summary>
        public string MethodType
        {
            get
            {
                string[] parts = type.Split('.');
                return parts[parts.Length - 1];
            }
        }

        public Cartridge[] Cartridges => dependsOn;

        public Cartridge MainCartridge => main;

        public static MethodProvider[] GetProviders(Cartridge[] top, Cartridge[] bottom)
        {
            List<MethodProvider> providers = new List<MethodProvider>();
            return providers.ToArray();
        }

        /// <summary>
        /// Only the first Cartridges group of each technique is used, and its rows are processed in
        /// order. A row with no matching pool cartridge ends processing for that technique. A main
        /// row starts one candidate list per matching cartridge. A dependent row appends its first
        /// match to every existing candidate. The main row must come before dependent rows;
        /// otherwise there are no lists yet to append to.
        /// </summary>
        public static MethodProvider[] GetProviders(Cartridge[] pool)
        {
            List<MethodProvider> ret = new List<MethodProvider>();
            List<List<Cartridge>> incomplete = new List<List<Cartridge>>();
            List<List<string>> filterSets = new List<List<string>>();
            DSMethodBuilder ds = new DSMethodBuilder();
            ds.ReadXml(DirectoryLookup.GetSkinsDir + @"techniques.mbuilder");
            foreach (DSMethodBuilder.TechniqueRow t in ds.Technique.Rows)
            {
                DSMethodBuilder.CartridgesRow[] tc = t.GetCartridgesRows();
                DSMethodBuilder.CartridgeRow[] carts = tc[0].GetCartridgeRows();
                // Reset per technique. filterSets runs parallel to incomplete, so index i holds
                // the filter-set names for candidate list i.
                incomplete.Clear();
                filterSets.Clear();
                foreach (DSMethodBuilder.CartridgeRow c in carts)
                {
                    Cartridge[] needed;
                    if (!IsNeededCartridgeInPool(pool, c, out needed))
                    {
                        break;
                    }

                    if (c.Main)
                    {
                        foreach (Cartridge n in needed)
                        {
                            List<Cartridge> carlist = new List<Cartridge>();
                            carlist.Add(n);
                            incomplete.Add(carlist);
                            DSMethodBuilder.FilterSetRow[] fs = c.GetFilterSetRows();
                            List<string> lfs = new List<string>();
                            foreach (DSMethodBuilder.FilterSetRow f in fs)
                            {
                                lfs.Add(f.Name);
                            }

                            filterSets.Add(lfs);
                        }
                    }
                    else
                    {
                        foreach (List<Cartridge> l in incomplete)
                        {
                            l.Add(needed[0]);
                        }
                    }
                }

                for (int i = 0; i < incomplete.Count; i++)
                {
                    List<Cartridge> l = incomplete[i];
                    // A list is complete only when every cartridge row contributed one cartridge.
                    // A break leaves the lists shorter, so that technique produces nothing.
                    if (l.Count == carts.Length)
                    {
                        // A two-cartridge set whose main cartridge is not built in must have
                        // matching serial numbers on both cartridges: main 123 with dependent 456
                        // is skipped.
                        if (l.Count == 2 && !l[0].IsBuiltIn && (l[0].SerialNr != l[1].SerialNr))
                        {
                            continue;
                        }

                        MethodProvider mp = new MethodProvider(t, l.ToArray(), l[0], filterSets[i].ToArray());
                        ret.Add(mp);
                        // Records the technique on the pool's main cartridge once, creating the
                        // list on first use. Pool cartridges are therefore modified as a side
                        // effect.
                        if (l[0].MeasTech == null)
                        {
                            l[0].MeasTech = new List<MeasureTech>();
                        }

                        if (!l[0].MeasTech.Contains(mp.Technique))
                        {
                            l[0].MeasTech.Add(mp.Technique);
                        }
                    }
                }
            }

            return ret.ToArray();
        }

        private static bool IsNeededCartridgeInstalled(int startSlot, Cartridge[] installed,
            DSMethodBuilder.CartridgeRow c, out Cartridge cartNeeded)
        {
            cartNeeded = null;
            if (startSlot > 6)
            {
                return false;
            }

            foreach (Cartridge cat in installed)
            {
                if ((cat.Slot >= startSlot) &&
                    ((int) cat.Type == (int) c.Type) &&
                    (cat.Version == c.Version))
                {
                    if ((c.Position > 0) && (c.Position != cat.Slot))
                    {
                        return false;
                    }

                    cartNeeded = cat;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects every pool cartridge with the row's type and version, in pool order, and
        /// reports whether there was at least one.
        /// </summary>
        private static bool IsNeededCartridgeInPool(Cartridge[] pool, DSMethodBuilder.CartridgeRow c,
            out Cartridge[] cartNeeded)
        {
            List<Cartridge> lc = new List<Cartridge>();
            foreach (Cartridge p in pool)
            {
                if (((int) p.Type == (int) c.Type) &&
                    (p.Version == c.Version))
                {
                    lc.Add(p);
                }
            }

            cartNeeded = lc.ToArray();
            if (lc.Count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Uses ==, so a cartridge with the same type and version and a matching or empty serial
        /// counts as used, even when it is a different object.
        /// </summary>
        public bool IsUsing(Cartridge car)
        {
            foreach (Cartridge c in Cartridges)
            {
                if (c == car)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive; null or empty names return false.
        /// </summary>
        public static bool IsCustomFilterSet(string fsName)
        {
            if (string.IsNullOrEmpty(fsName))
            {
                return false;
            }

            //Note. We are doing only the English version for now.
            if (fsName != "Selectable Wavelength")
            {
                return false;
            }

            return true;
        }
    }
}
