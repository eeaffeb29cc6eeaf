using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using SoftMaxPro.Utilities;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;

namespace SoftMaxPro.PlateLibrary
{
    /// <summary>
    /// Class to describe microplate information and specification
    /// </summary>
    public class Microplate : ISerializableObject
    {
        #region Constructor
        /// <summary>
        /// Microplate class constructor.
        /// </summary>
        public Microplate()
        {
            // Starts empty rather than null so membership checks and serialization can walk the
            // list without a null check first.
            OtherSupportedMicroplateGroups = new Collection<string>();
            UserInformation = string.Empty;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Microplate ID
        /// </summary>
        public string MicroplateID { get; set; }

        /// <summary>
        /// Microplate name
        /// </summary>
        private string mName;
        public string MicroplateName
        {
            get { return mName; }
            // The stored name is always the result of MicroplateLibrary.MapToNewMicroplateName, so
            // reading the property back may not return the value just assigned.
            set { mName = MicroplateLibrary.MapToNewMicroplateName(value); }
        }

        /// <summary>
        /// Microplate group
        /// </summary>
        public string MicroplateGroup { get; set; }

        /// <summary>
        /// Other supported microplate groups
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public Collection<string> OtherSupportedMicroplateGroups { get; set; }

        /// <summary>
        /// Manufacturer's name
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// Microplate specification
        /// </summary>
        public MicroplateSpecification PlateSpecification { get; set; }

        /// <summary>
        /// User information
        /// </summary>
        public string UserInformation { get; set; }

        #endregion

        #region Public get only properties

        /// <summary>
        /// Get current version number
        /// </summary>
        public int Version
        {
            get { return SerializationUtilities.VersionNumber(GetType().Assembly); }
        }
        #endregion
        #region Public methods

        /// <summary>
        /// Copy from the existing instance
        /// </summary>
        /// <param name="inPlate">Microplate instance to be copied from</param>
        public void CopyFrom(Microplate inPlate)
        {
            MicroplateName = inPlate.MicroplateName;
            MicroplateGroup = inPlate.MicroplateGroup;
            MicroplateID = inPlate.MicroplateID;
            Manufacturer = inPlate.Manufacturer;
            // This shares the same collection instance with the source, so adding or removing a
            // group on either plate changes both. UserInformation is not copied at all.
            OtherSupportedMicroplateGroups = inPlate.OtherSupportedMicroplateGroups;
            // A fresh specification is built so the two plates never share one; the source's
            // PlateSpecification must not be null, or CopyFrom throws.
            PlateSpecification = new MicroplateSpecification();
            PlateSpecification.CopyFrom(inPlate.PlateSpecification);
        }

        /// <summary>
        /// This method check if the specified microplate group name can be served by the calling Microplate if there is a match
        /// in either the primary group or other supported group list
        /// </summary>
        /// <param name="microplateGroup">Microplate group name to be compared</param>
        /// <returns>True if found a match. False otherwise</returns>
        internal bool BelongsToMicroplateGroup(string microplateGroup)
        {
            // MicroplateGroup must not be null here, or this throws; Equals only calls this method
            // after ruling out null or empty groups.
            bool result = MicroplateGroup.Equals(microplateGroup, StringComparison.OrdinalIgnoreCase);

            if (!result //if not in primary group, find the microplate in the other supported list
                && OtherSupportedMicroplateGroups != null
                && OtherSupportedMicroplateGroups.Count > 0)
            {
                // Matching ignores case, the same as the primary group check, so "96 Well" matches
                // "96 well".
                result = OtherSupportedMicroplateGroups.Contains<string>(microplateGroup, new IgnoreCaseStringComparer());
            }

            return result;
        }

        /// <summary>
        /// Get hash code
        /// </summary>
        /// <returns>hashcode</returns>
        public override int GetHashCode()
        {
            int hash = 1;

            // this hash is deterministic since we key off of the contents
            hash = PlateSpecification.GetHashCode();
            
            if (MicroplateID != null)
            {
                hash ^= MicroplateID.GetHashCode();
            }

            if (MicroplateName != null)
            {
                hash ^= MicroplateName.GetHashCode();
            }

            // The groups are left out, since Equals matches them loosely: plates whose other
            // supported groups differ can still be equal.

            if (Manufacturer != null)
            {
                hash ^= Manufacturer.GetHashCode();
            }

            return hash;
        }

        /// <summary>
        /// Compare the Microplate to another instance
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>True if equal. False otherwise</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // Returns false unless both objects pass the shared same-type test, so the cast below
            // is expected to give a non-null Microplate.
            if (!BasicEquality.AreSameTypeCompare(this, obj))
            {
                return false;
            }
            Microplate castObj = obj as Microplate;
            

            //comparing PlateSpecification
            if (!PlateSpecification.Equals(castObj.PlateSpecification))
            {
                return false;
            }

            //comparing ID, name, manufacturer
            if ((MicroplateID != castObj.MicroplateID)
                || (MicroplateName != castObj.MicroplateName)
                || ((castObj.Manufacturer != "Unknown") && (Manufacturer != castObj.Manufacturer)))
            {
                return false;
            }

            //comparing group and asymmetrically checking other supported groups
            if (string.IsNullOrEmpty(MicroplateGroup)
                || string.IsNullOrEmpty(castObj.MicroplateGroup)
                || (!castObj.BelongsToMicroplateGroup(this.MicroplateGroup)
                    && !this.BelongsToMicroplateGroup(castObj.MicroplateGroup)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Retrieve and concatenate change messages of the plate specification.
        /// </summary>
        /// <param name="compObj">specifications to be compared</param>
        /// <returns>A string containing all change messages</returns>
        public string GetChanges(Microplate compObj)
        {
            if (compObj == null)
            {
                return string.Empty;
            }


            // Only specification fields are reported; changes to ID, name, group or manufacturer
            // produce no message. This plate's PlateSpecification must be non-null.
            string changeMsg = PlateSpecification.GetChanges(compObj.PlateSpecification);
            return changeMsg;
        }




        #endregion

        #region ISerializableObject Members

        /// <summary>
        /// Method that the object will use to serialize itself onto the stream
        /// </summary>
        /// <param name="sectionWriter">Section to use to serialize the object</param>
        public void Serialize(ISectionWriter sectionWriter)
        {
            SerializableObjectUtilities.WriteItem(sectionWriter, MicroplateID, "MicroplateID");
            SerializableObjectUtilities.WriteItem(sectionWriter, MicroplateName, "MicroplateName");
            SerializableObjectUtilities.WriteItem(sectionWriter, MicroplateGroup, "MicroplateGroup");

            // A null list is replaced with an empty one, so serializing can change the object, and
            // the reader always finds a count it can trust.
            if (OtherSupportedMicroplateGroups == null)
            {
                OtherSupportedMicroplateGroups = new Collection<string>();
            }

            // The count goes before the group names so the reader knows how many "OtherGroup"
            // items follow. The field order here must match Deserialize exactly.
            SerializableObjectUtilities.WriteItem(sectionWriter, OtherSupportedMicroplateGroups.Count, "NumberOfOtherGroups");
            for (int i = 0; i < OtherSupportedMicroplateGroups.Count; i++)
            {
                SerializableObjectUtilities.WriteItem(sectionWriter, OtherSupportedMicroplateGroups[i], "OtherGroup");
            }

            SerializableObjectUtilities.WriteItem(sectionWriter, Manufacturer, "Manufacturer");
            SerializableObjectUtilities.WriteItem(sectionWriter, PlateSpecification, "PlateSpecification");
            SerializableObjectUtilities.WriteItem(sectionWriter, UserInformation, "UserInformation");
        }

        /// <summary>
        /// Method that the object will use to deserialize itself from the stream
        /// </summary>
        /// <param name="sectionReader">Section to use to deserialize the object</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool Deserialize(ISectionReader sectionReader)
        {
            long size;
            // This probes for the element by name to tell whether the stream has the group list at
            // all. Older streams without it skip the count, and the current list is left as it
            // was.
            var element = sectionReader.GetElement("NumberOfOtherGroups", 0, out size);
            // Every field after the probe is read in position order with GetFirst and GetNext, so
            // it must follow the same order that Serialize writes.
            MicroplateID = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetFirst());
            // Passing through the setter maps a stored name to its current form while loading.
            MicroplateName = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            MicroplateGroup = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            if (element != null)
            {
                int count = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
                OtherSupportedMicroplateGroups = new Collection<string>();
                for (int i = 0; i < count; i++)
                {
                    string otherGroup = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
                    OtherSupportedMicroplateGroups.Add(otherGroup);
                }
            }
            Manufacturer = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            PlateSpecification = SerializableObjectUtilities.ReadItem<MicroplateSpecification>(sectionReader.GetNext());
            UserInformation = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            return true;
        }

        #endregion
    }
}
