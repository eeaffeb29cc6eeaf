/*
 * Immutable value holding a title with a minimum and maximum intensity. Equals compares all three
 * fields, and both operators route through Equals, so the operators and Equals give the same
 * answer.
 */
namespace Pellalin.NX.ViewModels
{
    public struct AnalysisOutputPair
    {
        private readonly string _title;
        private readonly double _minIntensityValue;
        private readonly double _maxIntensityValue;

        public AnalysisOutputPair(string title, double minIntensityValue, double maxIntensityValue)
        {
            _title = title;
            _minIntensityValue = minIntensityValue;
            _maxIntensityValue = maxIntensityValue;
        }

        public double MinIntensityValue
        {
            get { return _minIntensityValue; }
        }

        public double MaxIntensityValue
        {
            get { return _maxIntensityValue; }
        }

        public string Title
        {
            get { return _title; }
        }

        public static bool operator ==(AnalysisOutputPair first, AnalysisOutputPair second)
        {
            return first.Equals(second);
        }

        public static bool operator !=(AnalysisOutputPair first, AnalysisOutputPair second)
        {
            // Defined as the negation of ==, so the two operators always agree.
            return !(first == second);
        }

        /// <summary>
        /// Returns false for null or for any object whose runtime type is not exactly this struct.
        /// Otherwise it unboxes and requires all three fields to match: Title by string equality
        /// and both intensities by exact double comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj.GetType() != typeof(AnalysisOutputPair))
            {
                return false;
            }

            var out2 = (AnalysisOutputPair) obj;

            return (out2.Title == Title &&
                    out2.MinIntensityValue == MinIntensityValue &&
                    out2.MaxIntensityValue == MaxIntensityValue);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
