/*
 * Holds four settable double values with no checks and no enforced ordering between them.
 */
namespace SoftMaxPro.Reduction.ViewModel {
    public class LimitsPair {

        public double MinValueMin { get; set; }

        public double MinValueMax { get; set; }

        public double MaxValueMin { get; set; }

        public double MaxValueMax { get; set; }

    }
}
