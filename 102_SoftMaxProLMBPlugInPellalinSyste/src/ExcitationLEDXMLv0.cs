/*
 * Holds one excitation light-source entry of the calibration XML: part number, power, centre
 * wavelength text, shading correction file name and excitation filter band. It gives the entry
 * field-by-field value equality and a matching hash.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    public class ExcitationLEDXMLv0
    {
        public string PartNumber { get; set; }

        public int Power { get; set; }

        /// <summary>
        /// Kept as text; the transmitted-light entry uses "0", which HasTransmittedLightLED and
        /// ExcitationChannel.GetChannel match as a string.
        /// </summary>
        public string CenterWavelengthNM { get; set; }

        public string ShadingCorrectionFileName { get; set; }

        public double FilterCenterWavelengthNM { get; set; }

        public double FilterPassbandNM { get; set; }

        #region IEquatable
        public bool Equals(ExcitationLEDXMLv0 other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // CenterWavelengthNM is compared through its own Equals on other's value, so
            // other.CenterWavelengthNM has to be non-null here. PartNumber and
            // ShadingCorrectionFileName go through the static Equals, which accepts nulls on
            // either side.
            return Equals(other.PartNumber, PartNumber) &&
                   (other.Power == Power) &&
                   other.CenterWavelengthNM.Equals(CenterWavelengthNM) &&
                   Equals(other.ShadingCorrectionFileName, ShadingCorrectionFileName) &&
                   other.FilterCenterWavelengthNM.Equals(FilterCenterWavelengthNM) &&
                   other.FilterPassbandNM.Equals(FilterPassbandNM);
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
            if (obj.GetType() != typeof (ExcitationLEDXMLv0))
            {
                return false;
            }
            return Equals((ExcitationLEDXMLv0) obj);
        }

        public override int GetHashCode()
        {
            unchecked // allows arithmetic operations and conversions to overflow without errors
            {
                int result = PartNumber != null ? PartNumber.GetHashCode() : 0;
                result = (result*397) ^ Power.GetHashCode();
                // CenterWavelengthNM is likewise hashed without a null check, so it must be set
                // before the object is hashed, for example when it is placed in a hash set.
                result = (result*397) ^ CenterWavelengthNM.GetHashCode();
                result = (result*397) ^ (ShadingCorrectionFileName != null ? ShadingCorrectionFileName.GetHashCode() : 0);
                result = (result*397) ^ FilterCenterWavelengthNM.GetHashCode();
                result = (result*397) ^ FilterPassbandNM.GetHashCode();
                return result;
            }
        }
        #endregion
    }
}
