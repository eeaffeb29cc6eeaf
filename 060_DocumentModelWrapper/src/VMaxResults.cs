namespace DocumentModelWrapper
{
    /// <summary>
    /// The Vmax line of a well: slope, y-intercept and r² of the fit over the kinetic points.
    /// A plate or cuvette set section fills it in GetVMaxResults.
    /// </summary>
    public class VMaxResults
    {
        public double Slope { get; set; }

        public double YIntercept { get; set; }

        public double RSquared { get; set; }

        /// <summary>
        /// The native results keep the slope, the intercept and r² as the doubles at byte offsets
        /// 48, 56 and 64.
        /// </summary>
        internal unsafe void CopyFrom(CVMaxResults* results)
        {
            Slope = Module1.GetMaxResultAt48(results);
            YIntercept = Module1.GetMaxResultAt56(results);
            RSquared = Module1.GetMaxResultAt64(results);
        }
    }
}
