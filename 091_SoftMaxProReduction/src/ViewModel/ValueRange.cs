namespace SoftMaxPro.Reduction.ViewModel {
    /// <summary>
    /// Used to store range of values: Min,Max
    /// </summary>
    public struct ValueRange {

        /// <summary>
        /// Equals 
        /// </summary>
        public override bool Equals(object obj) {
            if (obj is ValueRange) {
                ValueRange range = (ValueRange) obj;
                // Exact double comparison, so a NaN range never equals anything, itself included,
                // and 0.0 equals -0.0.
                return range.Max == Max && range.Min == Min;
            }
            return false;
        }

        /// <summary>
        /// == operator
        /// </summary>
        public static bool operator ==(ValueRange range1, ValueRange range2) {
            return range1.Equals(range2);
        }

        /// <summary>
        /// != operator
        /// </summary>
        public static bool operator !=(ValueRange range1, ValueRange range2) {
            return !range1.Equals(range2);
        }

        /// <summary>
        /// get Hash code
        /// </summary>
        public override int GetHashCode() {
            // Fractions are truncated, so Min 1.2 and Max 3.9 hash as 1 ^ 3 = 2, as does 1.7 and
            // 3.1.
            return (int) Min ^ (int) Max;
        }

        /// <summary>
        /// Min value
        /// </summary>
        public double Min { get; set; }

        /// <summary>
        /// Max value
        /// </summary>
        public double Max { get; set; }
    }
}
