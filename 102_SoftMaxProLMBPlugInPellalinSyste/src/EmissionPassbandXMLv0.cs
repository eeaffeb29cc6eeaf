/*
 * Holds one passband of an emission filter, made of a centre wavelength, a width, a focus offset
 * and its temperature, all as doubles. It gives the passband value equality for use in the
 * filter's list comparison.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    public class EmissionPassbandXMLv0
    {
        public double CenterWavelengthNM { get; set; }

        public double PassbandNM { get; set; }

        public double FocusOffsetUM { get; set; }

        public double FocusOffsetTemperatureC { get; set; }

        #region IEquatable
        public bool Equals(EmissionPassbandXMLv0 other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Each double goes through double.Equals, so values must match exactly: 535.0 and
            // 535.0000001 differ, while NaN equals NaN, unlike with ==.
            return other.CenterWavelengthNM.Equals(CenterWavelengthNM) &&
                   other.PassbandNM.Equals(PassbandNM) &&
                   other.FocusOffsetUM.Equals(FocusOffsetUM) &&
                   other.FocusOffsetTemperatureC.Equals(FocusOffsetTemperatureC);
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
            if (obj.GetType() != typeof (EmissionPassbandXMLv0))
            {
                return false;
            }
            return Equals((EmissionPassbandXMLv0) obj);
        }

        public override int GetHashCode()
        {
            unchecked // allows arithmetic operations and conversions to overflow without errors
            {
                // The hash mixes the same four fields in the same order as Equals, multiplying by
                // 397 before each XOR so that field order affects the result.
                int result = CenterWavelengthNM.GetHashCode();
                result = (result*397) ^ PassbandNM.GetHashCode();
                result = (result*397) ^ FocusOffsetUM.GetHashCode();
                result = (result*397) ^ FocusOffsetTemperatureC.GetHashCode();
                return result;
            }
        }
        #endregion
    }
}
