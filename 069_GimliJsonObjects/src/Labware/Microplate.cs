/*
 * Models microplates and a library of them that answers lookups by name, group, well count and
 * manufacturer. A MicroplateLibrary holds its own plates and may hold a second, internal
 * MicroplateLibrary. List queries ask the internal one first and then append their own plates that
 * aren't already present, while the GetFirstPlateInfo lookups try their own plates first and then
 * fall back to the internal one. Plate matching relies on Microplate.BelongsToMicroplateGroup,
 * which accepts the primary group or any extra group regardless of case, and on Microplate.Equals
 * to remove duplicates. Names passed to lookups go through MapToNewMicroplateName, and name lists
 * are ordered by CompareMicroplateName.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Gimli.JsonObjects.Parameter;
using Gimli.JsonObjects.Settings;

namespace Gimli.JsonObjects.Labware
{

    /// <summary>
    /// A plate description made of identity strings, a primary group with optional extra groups,
    /// and a MicroplateSpecification for the geometry; its Equals override is what the library's
    /// Contains checks use.
    /// </summary>
    [Serializable]
    public class Microplate : SettingsBase
    {
        /// <summary>
        /// Sets Name, which GetSummary uses as the summary title; PlateSpecification and
        /// OtherSupportedMicroplateGroups stay null until assigned.
        /// </summary>
        public Microplate()
        {
            UserInformation = string.Empty;
            Name = "Microplate";

        }

        /// <summary>
        /// ID of microplate
        /// </summary>
        public string MicroplateID { get; set; }

        public string MicroplateName { get; set; }

        /// <summary>
        /// Primary group; it must be non-null for BelongsToMicroplateGroup to run and non-empty for
        /// Equals to return true.
        /// </summary>
        public string MicroplateGroup { get; set; }

        public string Manufacturer { get; set; }

        /// <summary>
        /// Microplate specification.
        /// </summary>
        public MicroplateSpecification PlateSpecification { get; set; }

        /// <summary>
        /// Equals ignores it, GetHashCode leaves it out and CopyFrom does not copy it.
        /// </summary>
        public string UserInformation { get; set; }
        

        /// <summary>
        /// Copies the values of another microplate.
        /// </summary>
        /// <param name="inPlate">Microplate to copy.</param>
        public void CopyFrom(Microplate inPlate)
        {
            MicroplateName = inPlate.MicroplateName;
            MicroplateGroup = inPlate.MicroplateGroup;
            MicroplateID = inPlate.MicroplateID;
            Manufacturer = inPlate.Manufacturer;
            // Assigns the same collection instance, so afterwards the two plates share one
            // extra-group list.
            OtherSupportedMicroplateGroups = inPlate.OtherSupportedMicroplateGroups;
            // A new specification is filled field by field, so later edits to this plate's
            // geometry leave the source untouched; the source must have a non-null specification.
            PlateSpecification = new MicroplateSpecification();
            PlateSpecification.CopyFrom(inPlate.PlateSpecification);
        }

        /// <summary>
        /// Extra groups beyond MicroplateGroup; null or empty means the plate belongs only to its
        /// primary group.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public Collection<string> OtherSupportedMicroplateGroups { get; set; }

        /// <summary>
        /// Checks membership ignoring case, trying the primary group first and then the extra
        /// groups. For example, MicroplateGroup "Assay" with extras ["Imaging"] matches both
        /// "ASSAY" and "imaging".
        /// </summary>
        internal bool BelongsToMicroplateGroup(string microplateGroup)
        {
            var belongsToGroup = MicroplateGroup.Equals(microplateGroup, StringComparison.OrdinalIgnoreCase);

            if (!belongsToGroup && OtherSupportedMicroplateGroups!=null && OtherSupportedMicroplateGroups.Count>0)
            {
                belongsToGroup = OtherSupportedMicroplateGroups.Contains(microplateGroup, new IgnoreCaseStringComparer());
            }
            return belongsToGroup;
        }
        /// <summary>
        /// Uses only ID, name, manufacturer and the specification, so plates equal under Equals
        /// can still differ here when their manufacturer differs.
        /// </summary>
        public override int GetHashCode()
        {
            // The starting value of 1 is overwritten, so the hash begins from the specification's
            // hash; null strings add nothing to it.
            var hash = 1;
            hash = PlateSpecification.GetHashCode();

            if (MicroplateID != null) hash ^= MicroplateID.GetHashCode();
            if (MicroplateName != null) hash ^= MicroplateName.GetHashCode();
            // The extra groups are left out, since Equals matches them loosely: plates whose
            // extra groups differ can still be equal.
            if (Manufacturer != null) hash ^= Manufacturer.GetHashCode();
            
            return hash;
        }

        /// <summary>
        /// Two plates are equal only with the same runtime type, equal specifications, the same ID
        /// and name compared case-sensitively, the same manufacturer unless the argument's is
        /// "Unknown", and non-empty groups where one plate belongs to the other's primary group.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // Requires an exact type match, so a derived plate never equals a plain Microplate.
            if (GetType().UnderlyingSystemType != obj.GetType().UnderlyingSystemType)
            {
                return false;
            }
            var plate = obj as Microplate;
            if (!PlateSpecification.Equals(plate.PlateSpecification))
            {
                return false;
            }
            // Only the argument's manufacturer can switch off this check: a plate made by X equals
            // an otherwise identical argument whose manufacturer is "Unknown", but not one made by
            // Y.
            if (MicroplateID != plate.MicroplateID || MicroplateName != plate.MicroplateName || (plate.Manufacturer !="Unknown" && Manufacturer != plate.Manufacturer))
            {
                return false;
            }
            // Groups are tested in both directions: if this plate's group is "A" and the
            // argument's group is "B" with extra group "a", the argument belongs to "A" and the
            // plates are equal.
            if (string.IsNullOrEmpty(MicroplateGroup) || string.IsNullOrEmpty(plate.MicroplateGroup) ||
                (!plate.BelongsToMicroplateGroup(MicroplateGroup) && !BelongsToMicroplateGroup(plate.MicroplateGroup)))
            {
                return false;
            }

           

            return true;
        }

        /// <summary>
        /// Reports only differences in the specification, one line per differing field; a null
        /// comparison plate gives an empty string.
        /// </summary>
        public string GetChanges(Microplate compObj)
        {
            if (compObj == null)
                return string.Empty;

            return PlateSpecification.GetChanges(compObj.PlateSpecification);
        }



        /// <summary>
        /// Builds one summary titled by Name with two items; the format reads, for example, "384
        /// Wells", or " Wells" when no specification is set, because the null-conditional operator
        /// yields null.
        /// </summary>
        public override List<SettingsSummary> GetSummary
        {
            get 
            { 
            
            var settingSummary = new SettingsSummary(Name);
            settingSummary.Items.Add(new ItemClass("Name", MicroplateName ?? "Microplate"));
            settingSummary.Items.Add(new ItemClass("Format", PlateSpecification?.NumberOfWells + " Wells"));
            return new List<SettingsSummary> { settingSummary };
            }
        }

        /// <summary>
        /// The plate exposes no editable parameters.
        /// </summary>
        public override IEnumerable<GimliParameter> GetProperties()
        {
            return new List<GimliParameter>();
        }
    }

    /// <summary>
    /// A list of plates plus an optional internal library; since the internal one is also a
    /// MicroplateLibrary, list queries recurse into its own internal library when it has one.
    /// </summary>
    public class MicroplateLibrary
    {
        /// <summary>
        /// Takes the first 96-well plate in GetAllPlates order, so a plate from the internal
        /// library wins; returns null when there is none.
        /// </summary>
        public Microplate GenerateDefaultPlate()
        {
            return GetPlates(96).FirstOrDefault();
        }

        /// <summary>
        /// Secondary library, loaded from a file or set through SetInternalPlateLibrary;
        /// SaveMicroplate and RemoveMicroplate never change it.
        /// </summary>
        MicroplateLibrary mInternalPlateLibrary;

        /// <summary>
        /// This library's own plates; SaveMicroplate and RemoveMicroplate change only this list.
        /// </summary>
        Collection<Microplate> mMicroPlates = new Collection<Microplate>();

        /// <summary>
        /// Starts with no plates and no internal library.
        /// </summary>
        public MicroplateLibrary()
        {
            
        }

               /// <summary>
               /// Loads plates from embedded resources first and keeps the empty list if that load
               /// returns nothing. Then, for a non-empty file name that exists under
               /// DataSetHelper.RootPath, it loads that file as the internal library; the path is a
               /// plain concatenation, so fileName must carry any separator it needs.
               /// </summary>
               public MicroplateLibrary(string fileName)
        {
            var plateSerializer = new PlateLibrarySerializer();
            var platesInResource = plateSerializer.LoadPlateLibraryFromResources();
            if (platesInResource != null && platesInResource.Plates.Count > 0)
                mMicroPlates = platesInResource.Plates;

            if (string.IsNullOrEmpty(fileName)) return;
            if(System.IO.File.Exists(Utils.DataSetHelper.RootPath + fileName))
            mInternalPlateLibrary = plateSerializer.LoadXmlPlateLibrary(Utils.DataSetHelper.RootPath + fileName);
        }

        public MicroplateLibrary InternaLibrary { get { return mInternalPlateLibrary; } }

        /// <summary>
        /// Shared by every library instance; GetPlates replaces values below 1 with 22 and
        /// multiplies by 1000 before comparing with PlateHeight, so 22 admits plates up to 22000.
        /// </summary>
        public static double MaxHeightAllowed { get; set; }

        /// <summary>
        /// The setter stores the caller's collection itself, and later saves and removals then
        /// change that collection.
        /// </summary>
        public Collection<Microplate> Plates { get { return mMicroPlates; } set { mMicroPlates = value; } }

        public void SetInternalPlateLibrary(MicroplateLibrary library)
        {
            mInternalPlateLibrary = library;
        }

        /// <summary>
        /// Returns the first own plate, in list order, that satisfies the predicate, or null; it
        /// never searches the internal library.
        /// </summary>
        private Microplate GetMicroplate(Func<Microplate, bool> whereClause)
        {
            var microplates = Plates.Where(whereClause);
            return microplates.Any()
                ? microplates.ToList()[0]
                : null;
        }
        /// <summary>
        /// Plates from the internal library come first, followed by own plates with the given well
        /// count that equal none already listed. At the bottom of the recursion the list starts as
        /// a new collection, so callers never receive a library's stored list.
        /// </summary>
        public Collection<Microplate> GetAllPlates(int wellNumber)
        {
            Collection<Microplate> _MicroPlates = mInternalPlateLibrary == null
                ? new Collection<Microplate>()
                : mInternalPlateLibrary.GetAllPlates(wellNumber);

            var thisMicroPlates = mMicroPlates.Where(microPlate => microPlate.PlateSpecification.NumberOfWells == wellNumber);

            foreach (var microPlate in thisMicroPlates)
            {
                if (!_MicroPlates.Contains(microPlate))
                    _MicroPlates.Add(microPlate);
            }
            return _MicroPlates;
        }

        /// <summary>
        /// Same as GetAllPlates; unlike the two-argument overload it filters by neither group nor
        /// height.
        /// </summary>
        public Collection<Microplate> GetPlates(int wellNumber)
        {
            return GetAllPlates(wellNumber);
        }

        /// <summary>
        /// Collects primary groups only, internal ones first, and adds an own group only when no
        /// entry already matches it ignoring case, so the first spelling seen is kept.
        /// </summary>
        public Collection<string> GetMicroplateGroups()
        {
            Collection<string> microGroupList = mInternalPlateLibrary == null
                ? new Collection<string>()
                : mInternalPlateLibrary.GetMicroplateGroups();

            var ignoreCaseStringComparer = new IgnoreCaseStringComparer();
            foreach (Microplate microPlate in mMicroPlates)
            {
                    if (!microGroupList.Contains(microPlate.MicroplateGroup, ignoreCaseStringComparer))
                        microGroupList.Add(microPlate.MicroplateGroup);
            }
            return microGroupList;
        }

        /// <summary>
        /// Only the requested name goes through MapToNewMicroplateName, while stored names are
        /// compared as they are, ignoring case; only own plates are searched.
        /// </summary>
        public Microplate GetMicroplateByNameAndSize(int size, string plateName)
        {
            Func<Microplate, bool> whereClause = m => m.MicroplateName.Equals(MapToNewMicroplateName(plateName), StringComparison.OrdinalIgnoreCase) &&
                                    m.PlateSpecification.NumberOfWells == size;
            return GetMicroplate(whereClause);
        }

        /// <summary>
        /// Merges like GetAllPlates, filtering by manufacturer equality that ignores case.
        /// </summary>
        public Collection<Microplate> GetPlatesFilteredByManufacturer(string manufacturerName)
        {
            Collection<Microplate> _MicroPlates = mInternalPlateLibrary == null
                ? new Collection<Microplate>()
                : mInternalPlateLibrary.GetPlatesFilteredByManufacturer(manufacturerName);

            var thisMicroPlates = mMicroPlates.Where(microPlate => microPlate.Manufacturer.Equals(manufacturerName, StringComparison.OrdinalIgnoreCase));

            foreach (var microPlate in thisMicroPlates)
            {
                if (!_MicroPlates.Contains(microPlate))
                    _MicroPlates.Add(microPlate);
            }
            return _MicroPlates;
        }

        public Collection<int> GetAllWellType()
        {
            Collection<int> wellTypeList = mInternalPlateLibrary == null
                ? new Collection<int>()
                : mInternalPlateLibrary.GetAllWellType();

            // Own well counts are sorted and distinct but are appended after the internal list, so
            // the result as a whole is not sorted: internal [96, 384] and own [24, 96] give [96,
            // 384, 24].
            var distinctWellType = mMicroPlates.OrderBy(microplate => microplate.PlateSpecification.NumberOfWells).Select(microplate => microplate.PlateSpecification.NumberOfWells).Distinct();

            foreach (var wellType in distinctWellType)
            {
                if (!wellTypeList.Contains(wellType))
                    wellTypeList.Add(wellType);
            }
            return wellTypeList;
        }

        /// <summary>
        ///     Add microplate to library.
        /// </summary>
        /// <param name="inPlate">Microplate to add.</param>
        public bool SaveMicroplate(Microplate inPlate)
        {
            // Returns false for null input or for plates with more than 1536 wells, and stores
            // nothing in either case.
            if (inPlate == null)
                return false;

            if (inPlate.PlateSpecification.NumberOfWells > 1536)
            {
                return false;
            }



            // Stores a copy, so later changes to the caller's plate don't reach the library.
            var copiedPlate = new Microplate();
            copiedPlate.CopyFrom(inPlate);
            // A match (same name ignoring case, with the stored plate in the new plate's primary
            // group) is replaced at its index, which keeps the list order; otherwise the copy is
            // appended.
            Microplate matchingPlate = FindMicroplate(inPlate);
            if (matchingPlate != null)
            {
                int id = mMicroPlates.IndexOf(matchingPlate);
                mMicroPlates[id] = copiedPlate;
            }
            else
            {
                mMicroPlates.Add(copiedPlate);
            }
            return true;
        }

        /// <summary>
        ///     Remove microplate from library.
        /// </summary>
        /// <param name="inPlate">Microplate to remove.</param>
        public bool RemoveMicroplate(Microplate inPlate)
        {
            // Removes only the first plate that FindMicroplate matches and returns false when
            // nothing matches.
            if (inPlate == null)
                return false;
            Microplate existingCartridge = FindMicroplate(inPlate);
            if (existingCartridge != null)
            {
                mMicroPlates.Remove(existingCartridge);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches the name ignoring case but without MapToNewMicroplateName, and requires the
        /// stored plate to belong to the given plate's primary group; returns the first such plate
        /// or null.
        /// </summary>
        private Microplate FindMicroplate(Microplate inPlate)
        {
            var matchingMicroplates = mMicroPlates.Where(
                microPlate => microPlate.MicroplateName.Equals(inPlate.MicroplateName, StringComparison.OrdinalIgnoreCase)
                && microPlate.BelongsToMicroplateGroup(inPlate.MicroplateGroup));

            return matchingMicroplates.Any()
                ? matchingMicroplates.ToList()[0]
                : null;
        }

        /// <summary>
        /// Asks only the internal library, which must be set; its private name lookup scans that
        /// library's own plates using the mapped name, not its nested internal library.
        /// </summary>
        public bool IsPlateWithNameAlreadyInLibrary(string plateName)
        {
            var plate = mInternalPlateLibrary.GetMicroplateByName(plateName);
            return plate != null;
        }

        /// <summary>
        /// returns the plate specifications for specified plate type
        /// </summary>
        /// <param name="plateName"></param>
        /// <param name="microplateGroup"></param>
        /// <returns></returns>
        public Microplate GetFirstPlateInfo(string plateName, string microplateGroup)
        {

            // Own plates are searched first; the fallback looks only at the internal library's own
            // plates, one level deep.
            Microplate microPlate = GetMicroplateByNameAndGroup(plateName, microplateGroup);

            if (microPlate == null && mInternalPlateLibrary != null)
                microPlate = mInternalPlateLibrary.GetMicroplateByNameAndGroup(plateName, microplateGroup);

            return microPlate;
        }

        private Microplate GetFirstPlateInfo(string plateName)
        {

            Microplate microPlate = GetMicroplateByName(plateName);

            if (microPlate == null && mInternalPlateLibrary != null)
                microPlate = mInternalPlateLibrary.GetMicroplateByName(plateName);

            return microPlate;
        }

        /// <summary>
        /// Gets the microplate for number of well and plate group. 
        /// </summary>
        /// <param name="wellNumber"></param>
        /// <param name="microplateGroup"></param>
        /// <returns></returns>
        public Microplate GetBestMatchedMicroplateForGroup(int wellNumber, string microplateGroup)
        {
            // Prefers a plate that matches both well count and group and otherwise takes any plate
            // in the group; each step checks own plates before the internal library's.
            var microPlate = GetFirstPlateInfo(wellNumber, microplateGroup) ?? GetFirstPlateInfoForGroup(microplateGroup);
            return microPlate;
        }

        /// <summary>
        /// Tries name and group among own plates, then name and group with the internal library as
        /// fallback, then the name alone; returns null if all three fail.
        /// </summary>
        public Microplate GetOptimizedOrFirstPlate(string plateName, string groupName)
        {
            Microplate microPlate;
            microPlate = GetOptimizedMicroplate(plateName, groupName);
            if (microPlate == null)
            {
                microPlate = GetFirstPlateInfo(plateName, groupName);
            }
            if (microPlate == null)
            {
                microPlate = GetFirstPlateInfo(plateName);
            }
            return microPlate;
        }

        /// <summary>
        /// Searches own plates only, with the name mapped.
        /// </summary>
        public Microplate GetOptimizedMicroplate(string plateName, string microplateGroup)
        {
            Microplate microPlate = GetMicroplateByNameAndGroup(plateName, microplateGroup);

            return microPlate;
         }

        /// <summary>
        /// Searches own plates only.
        /// </summary>
        public Microplate GetOptimizedMicroplate(int wellNumber, string microplateGroup)
        {
            Microplate microPlate = GetMicroplateByWellsAndGroup(wellNumber, microplateGroup);

            return microPlate;
        }
        /// <summary>
        /// returns the plate specifications for specified well type
        /// </summary>
        /// <param name="wellNumber"></param>
        /// <param name="microplateGroup"></param>
        /// <returns></returns>
        public Microplate GetFirstPlateInfo(int wellNumber, string microplateGroup)
        {

            Microplate microPlate = GetMicroplateByWellsAndGroup(wellNumber, microplateGroup);

            if (microPlate == null && mInternalPlateLibrary != null)
                microPlate = mInternalPlateLibrary.GetMicroplateByWellsAndGroup(wellNumber, microplateGroup);

            return microPlate;
        }

        private Microplate GetFirstPlateInfoForGroup(string microplateGroup)
        {

            Microplate microPlate = GetMicroplateByGroup(microplateGroup);

            if (microPlate == null && mInternalPlateLibrary != null)
                microPlate = mInternalPlateLibrary.GetMicroplateByGroup(microplateGroup);

            return microPlate;
        }

        private Microplate GetMicroplateByNameAndGroup(string plateName, string microplateGroup)
        {
            Func<Microplate, bool> whereClause = m => m.MicroplateName.Equals(MapToNewMicroplateName(plateName), StringComparison.OrdinalIgnoreCase) &&
                                    m.BelongsToMicroplateGroup(microplateGroup);
            return GetMicroplate(whereClause);
        }

        private Microplate GetMicroplateByWellsAndGroup(int wellNumber, string microplateGroup)
        {
            Func<Microplate, bool> whereClause = m => m.PlateSpecification.NumberOfWells == wellNumber &&
                              m.BelongsToMicroplateGroup(microplateGroup);
            return GetMicroplate(whereClause);
        }

        private Microplate GetMicroplateByGroup(string microplateGroup)
        {
            Func<Microplate, bool> whereClause = m => m.BelongsToMicroplateGroup(microplateGroup);
            return GetMicroplate(whereClause);
        }

        private Microplate GetMicroplateByName(string microplateName)
        {
            Func<Microplate, bool> whereClause = m => m.MicroplateName.Equals(MapToNewMicroplateName(microplateName), StringComparison.OrdinalIgnoreCase);
            return GetMicroplate(whereClause);
        }

        /// <summary>
        /// Compares microplate in library to make sure it has not changed.
        /// </summary>
        /// <param name="plate"></param>
        /// <param name="microplateGroup"></param>
        /// <returns></returns>
        public Microplate GetUpdatedPlateIfChanged(Microplate plate, string microplateGroup)
        {
            if (plate == null)
                return null;

            // Looks up the plate's name within the given group, not within the plate's own group.
            Microplate updatedPlate = GetFirstPlateInfo(
                plate.MicroplateName, microplateGroup);

            // Equals decides whether the plate is unchanged, so fields that Equals ignores, such
            // as WellVolume or UserInformation, never trigger a replacement; a replacement is the
            // instance the library itself holds.
            if (updatedPlate != null && !plate.Equals(updatedPlate))
            {
                return updatedPlate;
            }

            return plate;
        }

        /// <summary>
        /// Some microplate names have new names, this method replaces the existing names by new names..
        /// </summary>
        /// <param name="microplateName"></param>
        /// <returns></returns>
        public static string MapToNewMicroplateName(string microplateName)
        {
            // Replacements run in this order as case-sensitive substring swaps, so an old fragment
            // is rewritten wherever it occurs in the name; a null name throws.
            var newMicroplateName = microplateName.Replace("Blak", "Blok");
            newMicroplateName = newMicroplateName.Replace("Well MDC HE", "Well MD HE");
            newMicroplateName = newMicroplateName.Replace("µMax 24 Well Low Volume", "SpectraDrop 24 Well Low Volume");
            newMicroplateName = newMicroplateName.Replace("µMax 64 Well Low Volume", "SpectraDrop 64 Well Low Volume");
            newMicroplateName = newMicroplateName.Replace("96 Well Corning Half Area flat btm", "96 Well Corning Half Area opaque");
            return newMicroplateName;
        }

        public Collection<int> GetAllWellType(string microplateGroup)
        {
            Collection<int> wellTypeList = mInternalPlateLibrary == null
                ? new Collection<int>()
                : mInternalPlateLibrary.GetAllWellType(microplateGroup);

            // Works like GetAllWellType but keeps only own plates in the group; sorting happens
            // before filtering, and the results are still appended after the internal list.
            var distinctWellType = mMicroPlates.OrderBy(microplate => microplate.PlateSpecification.NumberOfWells)
                .Where(microplate => microplate.BelongsToMicroplateGroup(microplateGroup))
                .Select(microplate => microplate.PlateSpecification.NumberOfWells)
                .Distinct();

            foreach (var wellType in distinctWellType)
            {
                if (!wellTypeList.Contains(wellType))
                    wellTypeList.Add(wellType);
            }
            return wellTypeList;
        }

        public Collection<string> GetPlateNames(int wellNumber, string microplateGroup)
        {
            Collection<string> microPlateNames = mInternalPlateLibrary == null
                ? new Collection<string>()
                : mInternalPlateLibrary.GetPlateNames(wellNumber, microplateGroup);



            IEnumerable<string> thisMicroplateList = mMicroPlates
                .Where(microPlate => microPlate.PlateSpecification.NumberOfWells == wellNumber
                          && microPlate.BelongsToMicroplateGroup(microplateGroup))
                .Select(microPlate => microPlate.MicroplateName);

            foreach (var microplateName in thisMicroplateList)
            {

                // Names are de-duplicated ignoring case, and the first spelling wins.
                if (!microPlateNames.Contains(microplateName, new IgnoreCaseStringComparer()))
                    microPlateNames.Add(microplateName);
            }
            // Sorts the whole merged list, so "Standard CLR 96", "STANDARD 384" and "Basic 96"
            // come out in that order; unlike GetPlates, no height filter applies here.
            IOrderedEnumerable<string> sortedPlateNames = microPlateNames.OrderBy(a => a, new CompareMicroplateName());
            Collection<string> returnList = new Collection<string>(sortedPlateNames.ToList());
            return returnList;
        }

        public IEnumerable<Microplate> GetPlate(int wellNumber, string microplateGroup, string name)
        {
            // Matches names by case-sensitive substring among the GetPlates results, so the height
            // limit applies too.
            return GetPlates(wellNumber, microplateGroup).Where(p => p.MicroplateName.Contains(name));
        }

        public Collection<Microplate> GetPlates(int wellNumber, string microplateGroup)
        {
            // Sets the shared limit for every library whenever it has not been set to at least 1.
            if (MaxHeightAllowed < 1)
                MaxHeightAllowed = 22;

            // The internal library applies the same well, group and height filter through its own
            // call.
            Collection<Microplate> microPlatesForGroup = mInternalPlateLibrary == null
                ? new Collection<Microplate>()
                : mInternalPlateLibrary.GetPlates(wellNumber, microplateGroup);

            IEnumerable<Microplate> thisMicroplateList = mMicroPlates
                .Where(microPlate => microPlate.PlateSpecification.NumberOfWells == wellNumber
                                     && microPlate.BelongsToMicroplateGroup(microplateGroup)
                                     && microPlate.PlateSpecification.PlateHeight <= MaxHeightAllowed*1000); // Convert MaxHeightAllowed to microns

            foreach (var microPlate in thisMicroplateList)
            {
                // An own plate is skipped when it equals a listed plate or shares a name with one
                // ignoring case; the list grows as plates are added, so of two own plates with the
                // same name only the first is kept.
                if (microPlatesForGroup.Contains(microPlate))
                    continue;

                var matchFound = false;
                foreach (var plate in microPlatesForGroup)
                {
                    if (plate.MicroplateName.ToLowerInvariant() ==
                        microPlate.MicroplateName.ToLowerInvariant())
                    {
                        matchFound = true;
                        break;
                    }
                }
                if (!matchFound)
                    microPlatesForGroup.Add(microPlate);
            }
            return microPlatesForGroup;
        }
    }

    /// <summary>
    /// Ordinal equality that ignores case, with a hash that agrees with it; x must not be null.
    /// </summary>
    public class IgnoreCaseStringComparer : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            return x.Equals(y, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(string obj)
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(obj);
        }
    }

    /// <summary>
    /// "STANDARD CLR" names come before other "STANDARD" names, which come before the rest;
    /// within a tier, names sort case-insensitively.
    /// </summary>
    public class CompareMicroplateName : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            // Equal strings, including two nulls, return 0 before Tier runs.
            if (x == y)
                return 0;

            int tier = Tier(x).CompareTo(Tier(y));
            if (tier != 0)
            {
                return tier;
            }

            // Ties within a tier use a case-insensitive comparison in the current culture, so the
            // order can vary with the thread's culture.
            return string.Compare(x, y, true, CultureInfo.CurrentCulture);
        }

        // 0 for "STANDARD CLR" names, 1 for other "STANDARD" names, 2 for the rest.
        private static int Tier(string name)
        {
            // For example, "Standard Clr 96" upper-cases to contain "STANDARD CLR" and gets tier
            // 0, so it sorts before "Standard 384" in tier 1.
            var upper = name.ToUpperInvariant();
            return upper.Contains("STANDARD CLR") ? 0 : upper.Contains("STANDARD") ? 1 : 2;
        }
    }
}
