/*
 * Holds one luminescence wavelength choice: an IsAll flag and a numeric Wavelength. Clone, Equals
 * and GetHashCode all use exactly these two properties. Serialize writes them in the same order
 * that Deserialize reads them back, IsAll first and then Wavelength.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using System;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class LuminescenceWavelength : ICloneable, ISerializableObject
    {

        public LuminescenceWavelength()
        {
        }

        public bool IsAll { get; set; }
        public double Wavelength { get; set; }

        public int Version
        {
            get { return SerializationUtilities.VersionNumber(GetType().Assembly); }
        }

        #region ICloneable Members

        /// <summary>
        /// Both properties are value types, so the new instance shares no state with this one.
        /// </summary>
        public object Clone()
        {
            return new LuminescenceWavelength()
            {
                IsAll = this.IsAll,
                Wavelength = this.Wavelength
            };
        }

        #endregion


        public override bool Equals(object obj)
        {
            LuminescenceWavelength lumWave = obj as LuminescenceWavelength;
            // A null argument or one of another type fails the cast and gives false; otherwise
            // both properties must match exactly.
            if (lumWave == null
                || IsAll != lumWave.IsAll
                || Wavelength != lumWave.Wavelength)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // XOR with the constant 1 does not change which objects collide. Equal objects have
            // equal IsAll and Wavelength, so they get equal hash codes.
            return 1 ^ IsAll.GetHashCode() ^ Wavelength.GetHashCode();
        }

        #region Implementation of ISerializableObject


        // ***********************************************
        // Serialize the non-serializable members of class
        // ***********************************************
        public virtual void Serialize(ISectionWriter sectionWriter)
        {
            SerializableObjectUtilities.WriteItem(sectionWriter, IsAll, "IsAll");
            SerializableObjectUtilities.WriteItem(sectionWriter, Wavelength, "Wavelength");
        }

        // ***************************************************
        // Deserialize the non-serializable members of class
        // ***************************************************
        public virtual bool Deserialize(ISectionReader sectionReader)
        {
            // Elements are read in write order: the first is IsAll and the next is Wavelength.
            // Reordering either method breaks round trips.
            IsAll = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetFirst());
            Wavelength = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            return true;
        }
        #endregion

    }
}
