using System.Collections.Generic;
using System.Xml.Serialization;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    /// <summary>
    /// XML-serialized emission filter entry of a v0 calibration file; value equality covers every
    /// serialized field.
    /// </summary>
    public class EmissionFilterXMLv0
    {
        public string PartNumber { get; set; }

        public string Position { get; set; }

        public int PixelShiftX { get; set; }

        public int PixelShiftY { get; set; }

        /// <summary>
        /// Each passband is written as a "Passband" element inside the list element.
        /// </summary>
        [XmlArrayItem("Passband")]
        public List<EmissionPassbandXMLv0> Passbands { get; set; }

        #region IEquatable
        public bool Equals(EmissionFilterXMLv0 other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Passbands is compared by reference through object.Equals, so two filters with equal
            // but separate passband lists are not equal.
            return Equals(other.PartNumber, PartNumber) &&
                   Equals(other.Position, Position) &&
                   (other.PixelShiftX == PixelShiftX) &&
                   (other.PixelShiftY == PixelShiftY) &&
                   Equals(other.Passbands, Passbands);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != typeof (EmissionFilterXMLv0))
            {
                return false;
            }
            return Equals((EmissionFilterXMLv0) obj);
        }

        public override int GetHashCode()
        {
            unchecked // allows arithmetic operations and conversions to overflow without errors
            {
                int result = PartNumber != null ? PartNumber.GetHashCode() : 0;
                result = (result*397) ^ (Position != null ? Position.GetHashCode() : 0);
                result = (result*397) ^ PixelShiftX;
                result = (result*397) ^ PixelShiftY;
                // Uses the list's reference hash, matching the reference comparison in Equals.
                result = (result*397) ^ (Passbands != null ? Passbands.GetHashCode() : 0);
                return result;
            }
        }
        #endregion
    }
}
