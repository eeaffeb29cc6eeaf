/*
 * Absorbance wavelength settings that keep the base list of WavelengthObject entries and expose
 * the supported absorbance range as MinWavelength and MaxWavelength. The range is read and written
 * through SupportedWavelengthRanges rather than held in fields of this class. Copy and
 * compatibility checks reject any argument that is not this type before handing off to the base.
 * Equals, GetHashCode and serialization add the two range values on top of the base data.
 */
using System;
using GALRARIX.CommonComponents.ReaderWriter;
using System.Collections.Generic;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class MaxlineAbsorbanceWavelengthSettings : AbsorbanceWavelengthSettings
    {
        public MaxlineAbsorbanceWavelengthSettings(): this(0) {}
        /// <summary>
        /// With exactly one wavelength, the list the base built is replaced by a single non-filter
        /// entry at the default value. Any other count keeps the base list. The parameterless
        /// constructor passes 0, so it keeps the base result.
        /// </summary>
        public MaxlineAbsorbanceWavelengthSettings(int numberOfWavelengths): base(numberOfWavelengths)
        {
            if(numberOfWavelengths == 1)
            {
                mWavelengths.Clear();
                mWavelengths.Add(new WavelengthObject()
                {
                    Wavelength = sDefaultWavelengthValue,
                    IsFilter = false
                });
            }
        }

        public MaxlineAbsorbanceWavelengthSettings(MaxlineAbsorbanceWavelengthSettings originalObject)
            : base(originalObject)
        {
        }

        public double MinWavelength
        {
            get { return SupportedWavelengthRanges.AbsorbanceMinimum; }
            // The int cast truncates, so setting 190.9 stores 190, and the getter then returns
            // 190.0. MaxWavelength behaves the same way.
            set { SupportedWavelengthRanges.AbsorbanceMinimum = (int)value; }
        }
        public double MaxWavelength
        {
            get { return SupportedWavelengthRanges.AbsorbanceMaximum; }
            set { SupportedWavelengthRanges.AbsorbanceMaximum = (int)value; }
        }

        #region Copy/Modify

        /// <summary>
        /// Only another MaxlineAbsorbanceWavelengthSettings can be compatible; any other type is
        /// rejected before the base checks run.
        /// </summary>
        public override bool IsCompatibleWith(object inSettings)
        {
            if (!(inSettings is MaxlineAbsorbanceWavelengthSettings))
            {
                return false;
            }

            return base.IsCompatibleWith(inSettings);
        }
 
        /// <summary>
        /// A non-matching argument is ignored silently and this object stays unchanged.
        /// </summary>
        public override void CopyFrom(object inSettings)
        {
            if (!(inSettings is MaxlineAbsorbanceWavelengthSettings))
            {
                return;
            }
            base.CopyFrom(inSettings);
        }

        /// <summary>
        /// A null argument is ignored. Otherwise only the wavelength list is copied; the range
        /// values and anything base.CopyFrom would copy are left as they were.
        /// </summary>
        public virtual void CopyMaxlineAbsorbanceWavelengthSettings(MaxlineAbsorbanceWavelengthSettings originalObject)
        {
            if (originalObject == null)
            {
                return;
            }

            CopySettings(originalObject);
        }

        #endregion


        #region Helper methods

        private void CopySettings(MaxlineAbsorbanceWavelengthSettings originalObject)
        {
            // Builds a new list of new WavelengthObject entries holding Wavelength and IsFilter,
            // so later edits to the original's entries do not reach this object.
            mWavelengths = new List<WavelengthObject>();
            foreach (WavelengthObject wle in originalObject.WavelengthList)
            {
                mWavelengths.Add(new WavelengthObject()
                {
                    Wavelength = wle.Wavelength,
                    IsFilter = wle.IsFilter
                });
            }
        }

        #endregion

        #region Equals/GetHashCode
        public override bool Equals(object obj)
        {
            // Base equality must hold first, and then both range values must match.
            if (!base.Equals(obj))
            {
                return false;
            }

            MaxlineAbsorbanceWavelengthSettings maxlinewaveSettings = obj as MaxlineAbsorbanceWavelengthSettings;
            if (maxlinewaveSettings == null
                || MinWavelength != maxlinewaveSettings.MinWavelength
                || MaxWavelength != maxlinewaveSettings.MaxWavelength)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // The ranges are cast to int before the XOR, which matches how the setters store them.
            return base.GetHashCode() ^ ((int)MinWavelength ^ (int)MaxWavelength);
        }
        #endregion

        #region Implementation of Serialization

        /// <summary>
        /// Used only by the one-wavelength case in the constructor.
        /// </summary>
        private const double sDefaultWavelengthValue = 426;

        // ***********************************************
        // Serialize the non-serializable members of class
        // ***********************************************
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, MinWavelength, "MinWavelength");
            SerializableObjectUtilities.WriteItem(sectionWriter, MaxWavelength, "MaxWavelength");
        }

        // ***************************************************
        // Deserialize the non-serializable members of class
        // ***************************************************
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // If the base reports success, its elements have been consumed and MinWavelength is
            // the next element. If it returns false, reading restarts at the section's first
            // element.
            IElement inElement = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();

            MinWavelength = SerializableObjectUtilities.ReadItem<double>(inElement);
            // MaxWavelength always follows MinWavelength, matching the order in Serialize.
            MaxWavelength = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());

            return true;
        }

        #endregion
    }
}
