using GALRARIX.Utilities;
using SoftMaxPro.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using SoftMaxPro.Logger;
using SoftMaxPro.Constants;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.PlateLibrary
{
	/// <summary> Plate Library </summary>
	public class MicroplateLibrary : ISerializableObject
	{
		/// <summary>
		///     The mInternalPlateLibrary
		/// </summary>
		private MicroplateLibrary mInternalPlateLibrary = null;

		/// <summary> Microplate Collection </summary>
		private Collection<Microplate> mMicroPlates = new Collection<Microplate>();

		/// <summary>
		///     Initializes a new instance of the <see cref="SoftMaxPro.PlateLibrary.MicroplateLibrary" /> class.
		/// </summary>
		public MicroplateLibrary()
		{
		}

		/// <summary>
		///     Initializes a new instance of the <see cref="SoftMaxPro.PlateLibrary.MicroplateLibrary" /> class.
		/// </summary>
		/// <param name="loadInternal">If <c>True </c>[load the internal]</param>
		public MicroplateLibrary(bool loadInternal)
		{
			if (loadInternal)
			{
				var serializer = new PlateLibrarySerializer();
				mInternalPlateLibrary = serializer.LoadPlateLibraryFromResources();
			}
		}

		/// <summary>     Gets or sets the plates. </summary>
		/// <value>The plates collection.</value>
		public Collection<Microplate> Plates
		{
			get
			{
				return (mMicroPlates);
			}
			set
			{
				mMicroPlates = value;
			}
		}

		/// <summary> SerializationVersionNumber. </summary>
		/// <value>The version.</value>
		public int Version
		{
			get
			{
				return (SerializationUtilities.VersionNumber(GetType().Assembly));
			}
		}

		/// <summary>
		///     Sets the internal plate library.
		/// </summary>
		/// <param name="library">The library.</param>
		public void SetInternalPlateLibrary(MicroplateLibrary library)
		{
			mInternalPlateLibrary = library;
		}

		#region Manage User Plates

		/// <summary>
		///     Saves the microplate.
		/// </summary>
		/// <param name="inPlate">Microplate to Save</param>
		/// <returns><c>True</c> if microplate is saved, <c>False</c> otherwise.</returns>
		public bool SaveMicroplate(Microplate inPlate)
		{
			if (inPlate == null)
			{
				return false;
			}
            // Plates above 1536 wells are refused unless the "AllowLargePlates" setting is
            // enabled; the user is told why and nothing is stored.
            if (inPlate.PlateSpecification.NumberOfWells > 1536 && !SettingsUtility.IsPropertyEnabled("AllowLargePlates"))
            {
                MessageBox.Show(Properties.Resources.PlateLibrary_MessageBox);
                return false;
            }
			// A copy is stored rather than the caller's object, so later edits to inPlate do not
			// change the library until it is saved again.
			var plate = new Microplate();
			plate.CopyFrom(inPlate);
			// An existing plate with the same name (ignoring case) that belongs to the same group
			// is replaced in place, so its position in the list is kept and no duplicate is added.
			var plateToUpdate = FindMicroplate(inPlate);
			if (plateToUpdate != null)
			{
				var index = mMicroPlates.IndexOf(plateToUpdate);
				mMicroPlates[index] = plate;
			}
			else
			{
				mMicroPlates.Add(plate);
			}
            return true;
		}

		/// <summary>
		///     Removes the microplate.
		/// </summary>
		/// <param name="inPlate">Microplate to Remove.</param>
		/// <returns><c>True</c> if microplate is removed, <c>False</c> otherwise.</returns>
		public bool RemoveMicroplate(Microplate inPlate)
		{
			if (inPlate == null)
			{
				return false;
			}
			var foundPlate = FindMicroplate(inPlate);
			if (foundPlate != null)
			{
				mMicroPlates.Remove(foundPlate);
				return true;
			}
			return (false);
		}

		/// <summary>
		/// Matches only the user plates in this library, never the internal set, by
		/// case-insensitive name plus group membership; the name is compared as given, without
		/// MapToNewMicroplateName.
		/// </summary>
		private Microplate FindMicroplate(Microplate inPlate)
		{
			var plates = from microPlate in mMicroPlates
						 where microPlate.MicroplateName.Equals(inPlate.MicroplateName,
								StringComparison.OrdinalIgnoreCase)
							&& microPlate.BelongsToMicroplateGroup(inPlate.MicroplateGroup)
						 select microPlate;
			if (plates.Count() > 0)
			{
				return plates.ToList()[0];
			}
			return (null);
		}

		#endregion Manage User Plates

		#region OptimizedPlates

		//CR12941 Start =================================================
		/// <summary>
		/// Check whether the plate name is in existing PlateLibrary
		/// </summary>
		/// <param name="plateName">plate name</param>
		/// <returns>true, if existing</returns>
		public bool IsPlateWithNameAlreadyInLibrary(string plateName)
		{
			// Only the internal (built-in) library is checked, not user plates; this throws if no
			// internal library was loaded or set.
			return this.mInternalPlateLibrary.GetMicroplateByName(plateName) != null;
		}

        /// <summary>
        /// Get First Microplate info based on Microplate Name and Group, search user plates, first then app plates.
        /// </summary>
        /// <param name="plateName">plateName</param>
        /// <param name="microplateGroup">microplateGroup</param>
        /// <returns>microplate</returns>
        public Microplate GetFirstPlateInfo(string plateName, string microplateGroup)
        {
            Microplate microPlate = null;

            //search user plates first
            microPlate = this.GetMicroplateByNameAndGroup(plateName, microplateGroup);

            //if not found, search in app plates
            if (microPlate == null && this.mInternalPlateLibrary != null)
            {
                microPlate = this.mInternalPlateLibrary.GetMicroplateByNameAndGroup(plateName, microplateGroup);
            }

            return microPlate;
        }

        /// <summary>
        /// Get First Microplate info based on Microplate Name, search user plates, first then app plates.
        /// </summary>
        /// <param name="plateName">plateName</param>                
        /// <returns>microplate</returns>
        private Microplate GetFirstPlateInfo(string plateName)
        {
            Microplate microPlate = null;

            //search user plates first
            microPlate = this.GetMicroplateByName(plateName);

            //if not found, search in app plates
            if (microPlate == null && this.mInternalPlateLibrary != null)
            {
                microPlate = this.mInternalPlateLibrary.GetMicroplateByName(plateName);
            }

            return microPlate;
        }

        /// <summary>
        /// Get microplte by number of wells AND group, search user plates first, than app plates.
        /// </summary>
        /// <param name="wellNumber">well count</param>
        /// <param name="microplateGroup">microplate group</param>
        /// <returns>microplate</returns>
        public Microplate GetBestMatchedMicroplateForGroup(int wellNumber, string microplateGroup)
        {
            //get by wellNumber and microplateGroup
            Microplate microPlate = this.GetFirstPlateInfo(wellNumber, microplateGroup);

            //get by well group
            if (microPlate == null)
            {
                // Falls back to the first plate of the group with any well count, user plates
                // first; the result may have a different number of wells than requested.
                microPlate = this.GetFirstPlateInfoForGroup(microplateGroup); //first found 
            }

            return microPlate;
        }

        /// <summary>
        /// Get Optimized or First Microplate Info, with specific microplatename and microplategroup, search user plates, first then app plates.
        /// </summary>
        /// <param name="plateName">plateName</param>   
        /// <param name="groupName">groupName</param>   
        /// <returns>microplate</returns>
        public Microplate GetOptimizedOrFirstPlate(string plateName, string groupName)
        {
            // Lookup order is name plus group in user plates, then name plus group in the internal
            // plates, then name alone in user plates and then internal plates, so a plate from
            // another group can be returned as a last resort.
            Microplate microPlate = (this.GetOptimizedMicroplate(plateName, groupName)) ?? GetFirstPlateInfo(plateName, groupName);

            if (microPlate == null)
            {
                microPlate = GetFirstPlateInfo(plateName);
            }

            return microPlate;
        }

        /// <summary>
        /// Get Optimized Microplate. This method is used when creating a new protocol to select default plate, that is only one plate should have the optimization flag set to true per MicroplateGroup . 
        /// </summary>
        /// <param name="plateName">microplate Name</param>
        /// <param name="microplateGroup">microplate group</param>
        /// <returns>microplate</returns>
        public Microplate GetOptimizedMicroplate(string plateName, string microplateGroup)
        {
            //search user plates only, because user plates doesn not have the optimized flag, so this method will always serarch microplate
            return this.GetMicroplateByNameAndGroup(plateName, microplateGroup);
        }

        /// <summary>
        /// Get Optimized Microplate. This method is used when creating a new protocol to select default plate, that is only one plate should have the optimization flag set to true per MicroplateGroup . 
        /// </summary>
        /// <param name="wellNumber">well count</param>
        /// <param name="microplateGroup">microplate group</param>
        /// <returns>microplate</returns>
        public Microplate GetOptimizedMicroplate(int wellNumber, string microplateGroup)
        {
            //search user plates only, because user plates doesn not have the optimized flag, so this method will always serarch microplate
            return this.GetMicroplateByWellsAndGroup(wellNumber, microplateGroup);
        }

        /// <summary>
        /// Get microplate by number of wells AND group, search user plates first		
        /// </summary>
        /// <param name="wellNumber">well count</param>
        /// <param name="microplateGroup">microplateGroup</param>
        /// <returns>microplate</returns>
        public Microplate GetFirstPlateInfo(int wellNumber, string microplateGroup)
        {
            Microplate microPlate = null;

            //search user plates first
            microPlate = this.GetMicroplateByWellsAndGroup(wellNumber, microplateGroup);

            //if not found, search in app plates
            if (microPlate == null && this.mInternalPlateLibrary != null)
            {
                microPlate = this.mInternalPlateLibrary.GetMicroplateByWellsAndGroup(wellNumber, microplateGroup);
            }

            return microPlate;
        }

        /// <summary>
        /// Get first microplate based on microplateGroup.		
        /// </summary>
        /// <param name="microplateGroup">microplateGroup</param>
        /// <returns>microplate</returns>
        private Microplate GetFirstPlateInfoForGroup(string microplateGroup)
        {
            Microplate microPlate = null;

            //search user plates first
            microPlate = this.GetMicroplateByGroup(microplateGroup);

            //if not found, search in app plates
            if (microPlate == null && this.mInternalPlateLibrary != null)
            {
                microPlate = this.mInternalPlateLibrary.GetMicroplateByGroup(microplateGroup);
            }

            return microPlate;
        }

        /// <summary>
        /// Get plate by Name and Group.
        /// </summary>
        /// <param name="plateName">plate name</param>
        /// <param name="microplateGroup">group</param>
        /// <returns>microplate</returns>
        private Microplate GetMicroplateByNameAndGroup(string plateName, string microplateGroup)
        {
            // The requested name is passed through MapToNewMicroplateName, so an old plate name
            // still finds the renamed plate; stored names are compared as they are.
            Func<Microplate, bool> whereClause = m => m.MicroplateName.Equals(MicroplateLibrary.MapToNewMicroplateName(plateName), StringComparison.OrdinalIgnoreCase)
                && m.BelongsToMicroplateGroup(microplateGroup);

            return this.GetMicroplate(whereClause);
        }

        /// <summary>
        /// Get Microplate by number of wells and microplate group.		
        /// </summary>
        /// <param name="wellNumber">well count</param>
        /// <param name="microplateGroup">microplate group</param>
        /// <returns>microplate</returns>
        private Microplate GetMicroplateByWellsAndGroup(int wellNumber, string microplateGroup)
        {
            Func<Microplate, bool> whereClause = m => m.PlateSpecification.NumberOfWells == wellNumber
                && m.BelongsToMicroplateGroup(microplateGroup);

            return this.GetMicroplate(whereClause);
        }

        /// <summary>
        /// Get Microplate By group.		
        /// </summary>
        /// <param name="microplateGroup">microplate group</param>
        /// <returns>microplate</returns>
        private Microplate GetMicroplateByGroup(string microplateGroup)
        {
            Func<Microplate, bool> whereClause = m => m.BelongsToMicroplateGroup(microplateGroup);

            return this.GetMicroplate(whereClause);
        }

        /// <summary>
        /// Get Microplate By microplate name.		
        /// </summary>
        /// <param name="microplateName">microplate Name</param>
        /// <returns>microplate</returns>
        private Microplate GetMicroplateByName(string microplateName)
        {
            Func<Microplate, bool> whereClause = m => m.MicroplateName.Equals(MicroplateLibrary.MapToNewMicroplateName(microplateName), StringComparison.OrdinalIgnoreCase);

            return this.GetMicroplate(whereClause);
        }
        /// <summary>
        /// Search microplte in Microplates
        /// </summary>
        /// <param name="plate">plate</param>
        /// <param name="microplateGroup">microplate group</param>
        /// <returns>microplate</returns>
        public Microplate GetUpdatedPlateIfChanged(Microplate plate, string microplateGroup)
        {
            if (plate == null)
                return null;

            // The lookup uses the plate's name with the given group, not the plate's own group, so
            // a same-named plate from the user or internal set may replace it.
            Microplate pl = GetFirstPlateInfo(plate.MicroplateName, microplateGroup);
            // When the library copy differs, the library version wins and the differences are
            // logged; a plate that is not found, or is equal, is returned unchanged.
            if (pl != null && !plate.Equals(pl))
            {
                SmpLogger.Trace(TraceEventId.PlateLibraryChanged,"Protocol Plate and Plate from Library are not equal. Plate settings updated", plate.PlateSpecification.GetChanges(pl.PlateSpecification));
                return pl;
            }
            return plate;
        }
        /// <summary>
        ///  Maps to new microplate name.
        /// </summary>
        /// <param name="microplateName">Name of the microplate.</param>
        /// <returns>Microplate Name</returns>
        public static string MapToNewMicroplateName(string microplateName)
        {
            // Replacements run in order on substrings, so any name containing an old fragment is
            // rewritten, not only exact old names. Throws on a null name.
            return microplateName.Replace("Blak", "Blok")
                .Replace("Well MDC HE", "Well GALRARIX HE")
                .Replace("µMax 24 Well Low Volume", "SpectraDrop 24 Well Low Volume")
                .Replace("µMax 64 Well Low Volume", "SpectraDrop 64 Well Low Volume")
                .Replace("96 Well Corning Half Area flat btm", "96 Well Corning Half Area opaque");
        }

        /// <summary>Gets the first microplate matching the where clause.</summary>
        /// <param name="whereClause">The where clause.</param>
        /// <returns>Microplate.</returns>
        private Microplate GetMicroplate(Func<Microplate, bool> whereClause)
        {
            // Returns the first match in list order, so the order of Plates decides which plate
            // wins when several match; null when none match.
            var plates = from microPlate in this.Plates
                         where whereClause(microPlate)
                         select microPlate;
            if (plates.Count() > 0)
            {
                return plates.ToList()[0];
            }

            return (null);
        }

        #endregion OptimizedPlates

        #region protocol plates
        /// <summary>Gets all well type.</summary>
        /// <returns>Integer Collection.</returns>
        public Collection<int> GetAllWellType(string microplateGroup)
        {
            //Get all the wells from the internal plate library for the selected microplate group.
            var wellTypes = (mInternalPlateLibrary == null) ? new Collection<int>() : mInternalPlateLibrary.GetAllWellType(microplateGroup);

            //
            //  Get all well types from user plates.
            //
            var allWellTypes = from microPlate in mMicroPlates.OrderBy(microplate => microplate.PlateSpecification.NumberOfWells)
                               where microPlate.BelongsToMicroplateGroup(microplateGroup)
                               select microPlate.PlateSpecification.NumberOfWells;
            foreach (var wellType in allWellTypes.Distinct())
            {
                if (!wellTypes.Contains(wellType))
                {
                    wellTypes.Add(wellType);
                }
            }
            return (wellTypes);
        }

        /// <summary>Get Plate Names with Specific Well and for specific Microplate Group.</summary>
        /// <param name="wellNumber">Well Number</param>
        /// <param name="microplateGroup">Microplate Group.</param>
        /// <returns>Plate Names with unique ignoring case.</returns>
        public Collection<string> GetPlateNames(int wellNumber, string microplateGroup)
        {
            // get microplates from internal plate library
            var plateNames = (mInternalPlateLibrary == null) ? new Collection<string>() : mInternalPlateLibrary.GetPlateNames(wellNumber, microplateGroup);

            var allPlateNames = from microPlate in mMicroPlates
                                where microPlate.PlateSpecification.NumberOfWells == wellNumber  && microPlate.BelongsToMicroplateGroup(microplateGroup)
                                select microPlate.MicroplateName;

            foreach (var plateName in allPlateNames)
            {
                // Case-insensitive check: a user plate whose name differs from a built-in plate
                // only by case is not listed twice.
                if (!plateNames.Contains(plateName, new IgnoreCaseStringComparer()))
                {
                    plateNames.Add(plateName);
                }
            }

            // Final order puts names containing "STANDARD CLR" first, then other "STANDARD" names,
            // then the rest alphabetically.
            return new Collection<string>(plateNames.OrderBy(x => x, new CompareMicroplateName()).ToList());
        }

        /// <summary>Get All Plates with Specific Well.</summary>
        /// <param name="wellNumber">Well Number.</param>
        /// <returns>Plate with Specific Well.</returns>
        public Collection<Microplate> GetAllPlates(int wellNumber)
        {
            //Get all the wells from the internal plate library for the selected microplate group.
            var wellTypes = (mInternalPlateLibrary == null) ? new Collection<Microplate>()
                                                            : mInternalPlateLibrary.GetAllPlates(wellNumber);

            var allWellTypes = mMicroPlates.Where(microPlate => microPlate.PlateSpecification.NumberOfWells == wellNumber);
            foreach (var wellType in allWellTypes)
            {
                // Contains uses Microplate equality, so a user plate that equals a built-in plate
                // is listed once; same-named plates with other settings are both kept.
                if (!wellTypes.Contains(wellType))
                {
                    wellTypes.Add(wellType);
                }
            }
            return (wellTypes);
        }

        /// <summary>Get Plates with Specific Well Number.</summary>
        /// <param name="wellNumber">Well Number.</param>
        /// <returns>Plate with Specific Well Number.</returns>
        public Collection<Microplate> GetPlates(int wellNumber)
        {
            //Get all the wells from the internal plate library for the selected microplate group.
            var wellTypes = (mInternalPlateLibrary == null) ? new Collection<Microplate>()
                                                            : mInternalPlateLibrary.GetPlates(wellNumber);

            var allWellTypes = mMicroPlates.Where(microPlate => microPlate.PlateSpecification.NumberOfWells == wellNumber);
            foreach (var wellType in allWellTypes)
            {
                if (!wellTypes.Contains(wellType))
                {
                    wellTypes.Add(wellType);
                }
            }
            return (wellTypes);
        }

        /// <summary>Get Plates with Specific Well Number and Microplate Group.</summary>
        /// <param name="wellNumber">Well Number.</param>
        /// <param name="microplateGroup">Microplate Group.</param>
        /// <returns>Plate with Specific Well Number and Microplate Group.</returns>
        public Collection<Microplate> GetPlates(int wellNumber, string microplateGroup)
        {
            //Get all the wells from the internal plate library for the selected microplate group.
            var wellTypes = (mInternalPlateLibrary == null) ? new Collection<Microplate>()
                                                            : mInternalPlateLibrary.GetPlates(wellNumber, microplateGroup);

            var allWellTypes = mMicroPlates.Where(microPlate => microPlate.PlateSpecification.NumberOfWells == wellNumber && microPlate.BelongsToMicroplateGroup(microplateGroup));
            foreach (var wellType in allWellTypes)
            {
                // Besides the equality check, a user plate is skipped when a plate with the same
                // name, ignoring case, is already listed, so the built-in plate wins on a name
                // clash.
                if (!wellTypes.Contains(wellType))
                {
                    var isMicroPlateInWellTypes = false;
                    foreach (var wellTypeSmall in wellTypes)
                    {
                        if (wellTypeSmall.MicroplateName.ToLowerInvariant() == wellType.MicroplateName.ToLowerInvariant())
                        {
                            isMicroPlateInWellTypes = true;
                            break;
                        }
                    }
                    if (!isMicroPlateInWellTypes)
                    {
                        wellTypes.Add(wellType);
                    }
                }
            }

            return (wellTypes);
        }
        //CR12941 End =================================================


        /// <summary>Gets all microplate groups.</summary>
        /// <returns>Microplate groups.</returns>
        public Collection<string> GetMicroplateGroups()
        {
            var microplateGroups = (mInternalPlateLibrary == null) ? new Collection<string>() : mInternalPlateLibrary.GetMicroplateGroups();
            var stringComparer = new IgnoreCaseStringComparer();
            foreach (var microplate in mMicroPlates)
            {
                // Groups are merged ignoring case; the first spelling seen, internal first, is the
                // one kept.
                if (!microplateGroups.Contains(microplate.MicroplateGroup, stringComparer))
                {
                    microplateGroups.Add(microplate.MicroplateGroup);
                }
                // A null OtherSupportedMicroplateGroups means the plate belongs only to its main
                // group.
                if (microplate.OtherSupportedMicroplateGroups == null)
                {
                    continue;
                }
                foreach (var supportedgroup in microplate.OtherSupportedMicroplateGroups)
                {
                    if (!microplateGroups.Contains(supportedgroup, stringComparer))
                    {
                        microplateGroups.Add(supportedgroup);
                    }
                }
            }
            return (microplateGroups);
        }

        /// <summary>Gets the plates filtered by manufacturer.</summary>
        /// <param name="manufacturerName">Name of the manufacturer.</param>
        /// <returns>Microplate Collection.</returns>
        public Collection<Microplate> GetPlatesFilteredByManufacturer(string manufacturerName)
        {
            //Get all the wells from the internal plate library for the selected microplate group.
            var plates = (mInternalPlateLibrary == null) ? new Collection<Microplate>()
                                                            : mInternalPlateLibrary.GetPlatesFilteredByManufacturer(manufacturerName);

            // Throws if a user plate has a null Manufacturer.
            var allPlates = mMicroPlates.Where(microPlate => microPlate.Manufacturer.Equals(manufacturerName, StringComparison.OrdinalIgnoreCase));
            foreach (var plate in allPlates)
            {
                if (!plates.Contains(plate))
                {
                    plates.Add(plate);
                }
            }
            return (plates);
        }

        /// <summary>Gets all well type irrespective of microplate group.</summary>
        /// <returns>Integer Collection.</returns>
        public Collection<int> GetAllWellType()
        {
            //Get all the wells from the internal plate library for the selected microplate group.
            var wellTypes = (mInternalPlateLibrary == null) ? new Collection<int>() : mInternalPlateLibrary.GetAllWellType();

            //
            //  Get all well types from user plates.
            //
            var allWellTypes = from microPlate in mMicroPlates.OrderBy(microplate => microplate.PlateSpecification.NumberOfWells)
                               select microPlate.PlateSpecification.NumberOfWells;
            foreach (var wellType in allWellTypes.Distinct())
            {
                if (!wellTypes.Contains(wellType))
                {
                    wellTypes.Add(wellType);
                }
            }
            return (wellTypes);
        }

        public void Serialize(ISectionWriter sectionWriter)
        {
            // Field order is Version then the plate list; Deserialize reads in that same order, so
            // both must change together.
            SerializableObjectUtilities.WriteItem(sectionWriter, Version.ToString(CultureInfo.InvariantCulture), "Version");
            SerializableObjectUtilities.WriteList(sectionWriter, Plates, "MicroPlate");
        }

        public bool Deserialize(ISectionReader sectionReader)
        {
            // The stored version is read only to advance the reader; its value is not used.
            SerializableObjectUtilities.ReadItem<string>(sectionReader.GetFirst());
            // Read plates are appended to the existing Plates collection, not swapped in.
            SerializableObjectUtilities.ReadList(sectionReader.GetNext(), Plates);
            return (true);
        }

        #endregion protocol plates
    }
}
