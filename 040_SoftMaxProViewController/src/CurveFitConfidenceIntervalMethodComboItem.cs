/*
 * Wraps a confidence interval method enum value as a combo box item. DisplayText and ToString both
 * resolve to a localized resource string. Equality and hashing depend only on the wrapped method,
 * so a newly built item matches any existing item that holds the same method.
 */
namespace SoftMaxPro.ViewController
{
    public class CurveFitConfidenceIntervalMethodComboItem
    {
        private DocumentModelWrapper.ConfidenceIntervalMethod mConfidenceIntervalMethod;

        public DocumentModelWrapper.ConfidenceIntervalMethod IntervalMethod
        {
            get { return mConfidenceIntervalMethod; }
            set { mConfidenceIntervalMethod = value; }
        }

        public string DisplayText
        {
            get { return GetDisplayString(mConfidenceIntervalMethod); }
        }

        /// <summary>
        /// Maps each of the four listed methods to its resource string. Any other value yields an
        /// empty string rather than throwing.
        /// </summary>
        public static string GetDisplayString(DocumentModelWrapper.ConfidenceIntervalMethod confidenceIntervalMethod)
        {
            switch (confidenceIntervalMethod)
            {
                case DocumentModelWrapper.ConfidenceIntervalMethod.Asymptotic:
                    return Properties.Resources.AsymptoticComboItem;
                case DocumentModelWrapper.ConfidenceIntervalMethod.ProfileF:
                    return Properties.Resources.ProfileFComboItem;
                    case DocumentModelWrapper.ConfidenceIntervalMethod.ProfileChiSqd:
                    return Properties.Resources.ProfileChiSqdComboItem;
                    case DocumentModelWrapper.ConfidenceIntervalMethod.ProfileT:
                    return Properties.Resources.ProfileTComboItem;
                default:
                    return string.Empty;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type check, so an instance of a derived class never compares equal to this
            // one.
            if (obj.GetType() != typeof (CurveFitConfidenceIntervalMethodComboItem)) return false;
            return Equals((CurveFitConfidenceIntervalMethodComboItem) obj);
        }

        public bool Equals(CurveFitConfidenceIntervalMethodComboItem other)
        {
            return Equals(other.mConfidenceIntervalMethod, mConfidenceIntervalMethod);
        }

        /// <summary>
        /// The hash comes from the same single value that Equals compares, so equal items produce
        /// equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return mConfidenceIntervalMethod.GetHashCode();
        }

        public override string ToString()
        {
            return DisplayText;
        }
    }
}
