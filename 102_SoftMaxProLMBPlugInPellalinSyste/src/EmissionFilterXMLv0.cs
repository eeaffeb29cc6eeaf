/*
 * Holds one emission filter entry of the calibration XML and gives it value equality, with its
 * passbands serialized as repeated Passband elements. Equals compares the part number, position,
 * pixel shifts and passband list by content. GetHashCode folds the same fields together, so two
 * filters read from identical XML compare equal and hash alike.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    public class EmissionFilterXMLv0
    {
        public string PartNumber { get; set; }

        public string Position { get; set; }

        public int PixelShiftX { get; set; }

        public int PixelShiftY { get; set; }

        /// <summary>
        /// XmlArrayItem names each list entry "Passband" inside the Passbands element; the list may
        /// be null, and Equals and GetHashCode both handle that case.
        /// </summary>
        [XmlArrayItem("Passband")]
        public List<EmissionPassbandXMLv0> Passbands { get; set; }

        #region IEquatable
        /// <summary>
        /// When both Passbands lists are null, the ReferenceEquals check makes them equal; when
        /// only one is null, the filters are not equal.
        /// </summary>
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
            // Passbands is compared element by element, so two filters with equal but separate
            // passband lists are equal.
            return Equals(other.PartNumber, PartNumber) &&
                   Equals(other.Position, Position) &&
                   (other.PixelShiftX == PixelShiftX) &&
                   (other.PixelShiftY == PixelShiftY) &&
                   (ReferenceEquals(other.Passbands, Passbands) ||
                    (other.Passbands != null && Passbands != null && other.Passbands.SequenceEqual(Passbands)));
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
            // The exact type test means an instance of a derived class never equals a base-class
            // instance, even when the field values match.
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
                // Combines the element hashes, matching the element comparison in Equals.
                result = (result*397) ^ (Passbands != null ? Passbands.Aggregate(0, (h, p) => (h*397) ^ (p != null ? p.GetHashCode() : 0)) : 0);
                return result;
            }
        }
        #endregion
    }
}
