/*
 * Value object for one excitation or emission wavelength: an ID string plus center and passband
 * values, fixed at construction. Equality requires an exact ID match and both numbers within
 * 0.0001. The hash code combines the ID hash with the integer parts of both numbers.
 */
using System;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    internal class SmmWavelength : ISmmWavelength
    {
        internal SmmWavelength(string id, double centerWavelengthPM, double passbandPM)
        {
            ID = id;
            CenterWavelengthNM = centerWavelengthPM;
            PassbandNM = passbandPM;
        }

        private SmmWavelength()
        {
        }

        /*========================================================
		* Properties
		* ======================================================*/
        #region Properties

        public string ID { get; private set; }

        public double CenterWavelengthNM { get; private set; }


        public double PassbandNM { get; private set; }

        #endregion Properties

        /*========================================================
         * Comparison
		* ======================================================*/
        #region Comparison

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Only SmmWavelength instances can be equal; another ISmmWavelength implementation
            // with the same values compares unequal.
            var other = obj as SmmWavelength;
            if (other == null)
            {
                return false;
            }

            if (!other.ID.Equals(ID))
            {
                return false;
            }

            // With a tolerance of 0.0001, a center of 470.00004 equals 470.
            if (Math.Abs(other.CenterWavelengthNM - CenterWavelengthNM) > 0.0001)
            {
                return false;
            }
            if (Math.Abs(other.PassbandNM - PassbandNM) > 0.0001)
            {
                return false;
            }
            return true;
        }

        public bool Equals(SmmWavelength other)
        {
            // check if input object is null
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            // check if the same object
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Falls through to the object overload for the field comparison.
            return Equals((object)other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = (ID != null ? ID.GetHashCode() : 0);
                // The cast truncates, so 470.9 contributes 470. Unchecked makes the multiply by
                // 397 wrap on overflow instead of throwing.
                hashCode = (hashCode * 397) ^ (int)CenterWavelengthNM;
                hashCode = (hashCode * 397) ^ (int)PassbandNM;
                return hashCode;
            }
        }

        #endregion Comparison
    }
}
