/*
 * Keeps a three-level registry of read modes, the cartridges under each mode and the read types
 * under each cartridge, and answers lookups over it. AddReadMode, AddCartridge and
 * AddCartridgeWithType build on one another. Each reuses an entry it finds by Equals instead of
 * adding a duplicate, so the same combination can be registered repeatedly. Every lookup goes
 * through GetMode: the list lookups return an empty list for an unknown mode, and the
 * single-cartridge lookups return null when no alias matches. Reading Cartridges re-sorts the
 * list, so every enumeration sees "MONO" first and the other aliases in ordinal order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Apex.Extensibility.Interfaces;
using AcquisitionPlanLib;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ReaderInterface;

namespace LmbAcquisitionPlanManager
{
    /// <summary>
    /// this class store the TReadMode's list with their corresspondent cardridgeType and READTYPES
    /// </summary>
    internal class ModeCartridgeTypeClass
    {

        #region Constructors

        /// <summary>
        /// Starting with an empty list lets lookups on a fresh instance return empty results
        /// instead of failing.
        /// </summary>
        internal ModeCartridgeTypeClass()
        {
            ReadModes = new List<MeasureTechObject>();
        }

        #endregion

        /// <summary>
        /// Get-or-create: returns the entry GetMode finds for readMode, otherwise appends a new
        /// one. Calling it twice with the same mode gives the same object and a single list entry.
        /// </summary>
        internal MeasureTechObject AddReadMode(MeasureTech readMode)
        {
            var measureTechObject = GetMode(readMode);
            if (measureTechObject == null)
            {
                measureTechObject = new MeasureTechObject(readMode);
                ReadModes.Add(measureTechObject);
            }

            return measureTechObject;
        }

        /// <summary>
        /// Makes sure the mode exists, then returns the cartridge entry whose Cartridge equals the
        /// given one, creating and appending it if none matches. The appended position is not kept,
        /// because the next read of Cartridges sorts the list again.
        /// </summary>
        internal MeasureTechObject.CartridgeObject AddCartridge(MeasureTech readMode, CartridgeTypeObject cartridge)
        {
            var measureTechObject = AddReadMode(readMode);

            // Reading Cartridges here sorts the list in place before the search.
            foreach (var cartObject in measureTechObject.Cartridges)
            {
                if (cartObject.Cartridge.Equals(cartridge))
                {
                    return cartObject;
                }
            }
            var cartridgeObject = new MeasureTechObject.CartridgeObject() { Cartridge = cartridge };
            measureTechObject.Cartridges.Add(cartridgeObject);

            return cartridgeObject;
        }

        /// <summary>
        /// Merges readTypeList into the cartridge's read types, skipping values already present.
        /// For example, existing {A, B} merged with {B, C} gives {A, B, C}. Repeats inside
        /// readTypeList are also dropped, because the inner check sees the values added earlier in
        /// the loop.
        /// </summary>
        internal void AddCartridgeWithType(MeasureTech readMode, CartridgeTypeObject cartridge, List<ReadType> readTypeList)
        {
            var cartridgeObject = AddCartridge(readMode, cartridge);
            foreach (var readType in readTypeList)
            {
                var exist = false;
                foreach (var listReadType in cartridgeObject.ReadTypeList)
                {
                    if (listReadType.Equals(readType))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    cartridgeObject.ReadTypeList.Add(readType);
                }
            }

        }



        /// <summary>
        /// Linear search by Equals on the stored mode. Callers treat the null result for an
        /// unregistered mode as "no cartridges".
        /// </summary>
        private MeasureTechObject GetMode(MeasureTech readMode)
        {
            foreach (var listObject in ReadModes)
            {
                if (listObject.GetReadMode.Equals(readMode))
                {
                    return listObject;
                }
            }
            return null;
        }

        /// <summary>
        /// The setter is private, but callers get the list itself and can still change its
        /// contents.
        /// </summary>
        internal List<MeasureTechObject> ReadModes { get; private set; }

        /// <summary>
        /// Narrows to the cartridges of readMode that list readType, then returns the first whose
        /// Alias equals hardware by ordinal ==, or null if none does.
        /// </summary>
        internal CartridgeTypeObject GetCartridgeByModeAndTypeAndHardware(MeasureTech readMode, ReadType readType, string hardware)
        {
            var cartridgeObjectList = GetCartridgesByModeAndType(readMode, readType);
            foreach (var cartridge in cartridgeObjectList)
            {
                if (cartridge.Alias == hardware)
                {
                    return cartridge;
                }
            }
            return null;
        }

        /// <summary>
        /// Same alias match as above, but over every cartridge of the mode regardless of read type.
        /// </summary>
        internal CartridgeTypeObject GetCartridgeByModeAndHardware(MeasureTech readMode, string hardware)
        {
            var cartridgeObjectList = GetCartridgeTypeObjects(readMode);
            foreach (var cartridge in cartridgeObjectList)
            {
                if (cartridge.Alias == hardware)
                {
                    return cartridge;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses Contains, so a cartridge qualifies if readType appears anywhere in its
        /// ReadTypeList.
        /// </summary>
        internal IEnumerable<CartridgeTypeObject> GetCartridgesByModeAndType(MeasureTech readMode, ReadType readType)
        {
            var cartridgeTypeObjectList = new List<CartridgeTypeObject>();

            var measureTechObject = GetMode(readMode);
            if (measureTechObject == null)
            {
                return cartridgeTypeObjectList;
            }

            foreach (var cartridgeObject in measureTechObject.Cartridges)
            {
                if (cartridgeObject.ReadTypeList.Contains(readType))
                {
                    cartridgeTypeObjectList.Add(cartridgeObject.Cartridge);
                }
            }

            return cartridgeTypeObjectList;
        }

        /// <summary>
        /// Collects cartridges for every mode whose mapped value in
        /// StepUtility.ReadModeResourceKeyMapPlugIn equals acronym, ignoring case. Several modes
        /// can map to one acronym, so their results are concatenated and a cartridge registered
        /// under more than one of them appears more than once.
        /// </summary>
        internal IEnumerable<CartridgeTypeObject> GetCartridgesByAcronym(string acronym)
        {
            var cartridgeTypeObjectList = new List<CartridgeTypeObject>();
            foreach (var item in StepUtility.ReadModeResourceKeyMapPlugIn)
            {
                if ((item.Value).Equals(acronym, StringComparison.OrdinalIgnoreCase))
                {
                    cartridgeTypeObjectList.AddRange(GetCartridgeTypeObjects(item.Key));
                }
            }

            return cartridgeTypeObjectList;
        }

        internal IEnumerable<CartridgeTypeObject> GetCartridgeTypeObjects(MeasureTech readMode)
        {
            var cartridgeTypeObjectList = new List<CartridgeTypeObject>();
            var measureTechObject = GetMode(readMode);
            if (measureTechObject == null)
            {
                return cartridgeTypeObjectList;
            }
            foreach (var cartridgeObject in measureTechObject.Cartridges)
            {
                cartridgeTypeObjectList.Add(cartridgeObject.Cartridge);
            }

            return cartridgeTypeObjectList;
        }

        /// <summary>
        /// Returns only the aliases, in the sorted order of Cartridges, so "MONO" comes first when
        /// present.
        /// </summary>
        internal List<string> GetCartridges(MeasureTech readMode)
        {
            var cartridgeTypeList = new List<string>();
            var cartridgeObjectList = GetCartridgeTypeObjects(readMode);

            foreach (var cartridge in cartridgeObjectList)
            {
                cartridgeTypeList.Add(cartridge.Alias);
            }

            return cartridgeTypeList;
        }

        /// <summary>
        /// Concatenates the read types of every cartridge whose alias matches.
        /// MeasureTechObject.GetReadTypeOfCartridge differs: it stops at the first match.
        /// </summary>
        internal List<ReadType> GetReadTypeOfModeAndCartridge(MeasureTech readMode, string aliasCartridge)
        {
            var list = new List<ReadType>();
            var measureTechObject = GetMode(readMode);
            if (measureTechObject == null)
            {
                return list;
            }

            foreach (var cartridgeObject in measureTechObject.Cartridges)
            {
                if (cartridgeObject.Cartridge.Alias == aliasCartridge)
                {
                    list.AddRange(cartridgeObject.ReadTypeList);
                }
            }

            return list;
        }

        /// <summary>
        /// Holds one read mode together with its cartridge entries.
        /// </summary>
        internal class MeasureTechObject
        {
            #region Private Fields and Constructors

            private readonly MeasureTech mReadMode;

            private List<CartridgeObject> mCartridges;

            internal MeasureTechObject(MeasureTech readMode)
            {
                mReadMode = readMode;
                Cartridges = new List<CartridgeObject>();
            }

            #endregion

            #region Public

            internal MeasureTech GetReadMode
            {
                get { return mReadMode; }
            }

            /// <summary>
            /// Each get sorts the live list in place with an unstable List.Sort and returns that
            /// same list. Entries with equal aliases can therefore change order from one read to
            /// the next.
            /// </summary>
            internal List<CartridgeObject> Cartridges
            {
                get
                {
                    mCartridges.Sort(CompareCartridgesMonoAndAscending);
                    return mCartridges;
                }

                private set
                {
                    mCartridges = value;
                }
            }

            /// <summary>
            /// Entries that are null or have a null Cartridge sort after the others. Equal aliases
            /// compare as 0, "MONO" precedes any other alias, and the rest use ordinal comparison.
            /// For example, {"RED", "MONO", "BLUE"} becomes {"MONO", "BLUE", "RED"}.
            /// </summary>
            private static int CompareCartridgesMonoAndAscending(CartridgeObject c1, CartridgeObject c2)
            {
                //Mono is always first
                if (c1 == null || c1.Cartridge == null)
                {
                    return 1;
                }
                if (c2 == null || c2.Cartridge == null)
                {
                    return -1;
                }

                if (c1.Cartridge.Alias.Equals(c2.Cartridge.Alias))
                {
                    return 0;
                }
                if (c1.Cartridge.Alias == "MONO")
                {
                    return -1;
                }
                if (c2.Cartridge.Alias == "MONO")
                {
                    return 1;
                }
                return string.Compare(c1.Cartridge.Alias, c2.Cartridge.Alias, StringComparison.Ordinal);
            }

            #endregion

            /// <summary>
            /// Returns the read types of the first cartridge, in sorted order, whose alias matches;
            /// the result is empty if none matches.
            /// </summary>
            internal List<ReadType> GetReadTypeOfCartridge(string cartridgeAlias)
            {
                var list = new List<ReadType>();

                foreach (var cartridge in Cartridges)
                {
                    if (cartridge.Cartridge.Alias == cartridgeAlias)
                    {
                        list.AddRange(cartridge.ReadTypeList);
                        break;
                    }
                }

                return list;
            }

            /// <summary>
            /// One cartridge together with the read types it supports under its parent mode.
            /// </summary>
            internal class CartridgeObject
            {
                internal CartridgeObject()
                {
                    ReadTypeList = new List<ReadType>();
                }

                internal CartridgeTypeObject Cartridge { get; set; }
                internal List<ReadType> ReadTypeList { get; private set; }

                /// <summary>
                /// Merges without duplicates, like AddCartridgeWithType, using List.Contains.
                /// </summary>
                internal void AddReadTypeList(List<ReadType> readTypeList)
                {
                    foreach (var readType in readTypeList)
                    {
                        if (!ReadTypeList.Contains(readType))
                        {
                            ReadTypeList.Add(readType);
                        }
                    }
                }
            }
        }
    }
}
